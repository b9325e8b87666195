/*
 * Builds a doubly linked chain of CoupleNavigation nodes from a root object and a dotted property
 * path, with one node per path segment holding the reflected value of that property on the
 * previous node's object. The constructor splits the path, wraps the root as node 1, and
 * NavigationConstructor recurses to build each child. Navigation is a cursor that Next, Previus
 * and the setTo methods move along the chain. Writes act on the parent of the cursor node, setting
 * or adding to the property named by its CurrentPosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeRel.ReflectionApi
{
    /// <summary>
    /// One link of the chain: Object is the value reached, Path the segments still to follow below
    /// it, CurrentPosition the segment that produced it (the type name on the root), and Id its
    /// depth starting at 1.
    /// </summary>
    public class CoupleNavigation
    {
        private CoupleNavigation _Parent;
        /// <summary>
        /// Objet parent
        /// </summary>
        public CoupleNavigation Parent
        {
            get
            {
                return _Parent;
            }
            set
            {
                _Parent = value;
            }
        }

        private CoupleNavigation _Child;
        /// <summary>
        /// Objet Fils
        /// </summary>
        public CoupleNavigation Child
        {
            get
            {
                return _Child;
            }
            set
            {
                _Child = value;
            }
        }


        private string[] _Path;
        /// <summary>
        /// Position courante sur le path
        /// </summary>
        public string[] Path
        {
            get
            {
                return _Path;
            }
            set
            {
                _Path = value;
            }
        }

        private ReflectedClass _Object;
        /// <summary>
        /// Objet courant
        /// </summary>
        public ReflectedClass Object
        {
            get
            {
                return _Object;
            }
            set
            {
                _Object = value;
            }
        }

        private int _Id;
        /// <summary>
        /// Id du couple navigation
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        private string _CurrentPosition;
        /// <summary>
        /// Position courrant dans l'arbre
        /// </summary>
        public string CurrentPosition
        {
            get
            {
                return _CurrentPosition;
            }
            set
            {
                _CurrentPosition = value;
            }
        }
    }

    public class NavigationObject
    {
        /// <summary>
        /// Cursor into the chain; it starts on the root and is moved by the navigation methods.
        /// </summary>
        private CoupleNavigation _Navigation;
        /// <summary>
        /// Couple de navigation courante
        /// </summary>
        public CoupleNavigation Navigation
        {
            get
            {
                return _Navigation;
            }
            set
            {
                _Navigation = value;
            }
        }

        /// <summary>
        /// Chaine originelle a parcourir
        /// </summary>
        private string OriginalString
        {
            get;
            set;
        }

        /// <summary>
        /// Objet originel à parcourir
        /// </summary>
        private ReflectedClass OriginalObject
        {
            get;
            set;
        }

        /// <summary>
        /// Constructeur de la navigation
        /// </summary>
        /// <param name="initialObject">Objet d'entré</param>
        /// <param name="initialPath">Position d'entré</param>
        public NavigationObject(object initialObject, string initialPath, bool isAType = false)
        {
            OriginalString = initialPath;
            // For "A.B" the root gets Path ["A","B"], and the recursion below adds node 2 for "A"
            // and node 3 for "B".
            string[] path = OriginalString.Split('.');
            OriginalObject = ReflectionAPI.getReflectedObject(initialObject);
            Navigation = new CoupleNavigation()
            {
                Object = OriginalObject,
                Path = path,
                Parent = null,
                Id = 1,
                CurrentPosition = OriginalObject.getObject().GetType().Name,
            };
            NavigationConstructor(Navigation, isAType);
        }

        /// <summary>
        /// Builds Child from Path[0] with the remaining segments, then recurses on that child until
        /// its Path is empty, so only the last node keeps a null Child.
        /// </summary>
        public void NavigationConstructor(CoupleNavigation currentNavigation, bool isAType = false)
        {
            ReflectedClass currentObject = ReflectionAPI.getReflectedObject(currentNavigation.Object.getObject());
            currentNavigation.Child = new CoupleNavigation();
            currentNavigation.Child.Id = currentNavigation.Id + 1;
            currentNavigation.Child.CurrentPosition = currentNavigation.Path[0];
            object currentRawObject = currentObject.getPropertyValue(currentNavigation.Path[0]);
            // A null property value is replaced by an object built from the property's declared
            // type only when isAType is set.
            if (currentRawObject == null && isAType == true)
            {
                Type currentType = currentNavigation.Object.Properties.FirstOrDefault(w => w.Name == currentNavigation.Path[0]).PropertyType;
                currentNavigation.Child.Object = ReflectionAPI.getReflectedClass(currentType, true);
            }
            else
            {
                currentNavigation.Child.Object = ReflectionAPI.getReflectedObject(currentRawObject);
            }
            currentNavigation.Child.Path =
                   currentNavigation
                    .Path
                    .Skip(1)
                    .ToArray();
            currentNavigation.Child.Parent = currentNavigation;
            // The flag is passed on only while more than one segment remains below the child, so
            // the final segment always keeps its actual value, even when null.
            if (currentNavigation.Child.Path.Length != 0)
                NavigationConstructor(currentNavigation.Child, isAType && currentNavigation.Child.Path.Length > 1);
        }

        /// <summary>
        /// Moves the cursor one node deeper; at the last node it returns false and leaves the
        /// cursor where it is.
        /// </summary>
        public bool Next()
        {
            if (Navigation.Child != null)
            {
                Navigation = Navigation.Child;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Moves the cursor one node up; at the root it returns false and leaves the cursor where
        /// it is.
        /// </summary>
        public bool Previus()
        {
            if (Navigation.Parent != null)
            {
                Navigation = Navigation.Parent;
                return true;
            }
            else
                return false;
        }

        public void setToFirstElement()
        {
            while (Navigation.Parent != null)
            {
                Navigation = Navigation.Parent;
            }
        }

        public void setToLastElement()
        {
            while (Navigation.Child != null)
            {
                Navigation = Navigation.Child;
            }
        }

        /// <summary>
        /// Rewinds to the root, then stops on the node whose child's segment contains elementName.
        /// The cursor ends one step above the match: for "A.B", setToElement("B") leaves it on node
        /// 2. Matching is by substring, so "Id" also matches "ParentId".
        /// </summary>
        public void setToElement(string elementName)
        {
            setToFirstElement();
            if (OriginalString.Contains(elementName))
                while (!Navigation.Child.CurrentPosition.Contains(elementName))
                {
                    Navigation = Navigation.Child;
                }
        }

        /// <summary>
        /// Writes to the property named by the cursor's segment on the parent's object, so the
        /// cursor must not be on the root. String and decimal values are not primitive in .NET and
        /// take the complex branch.
        /// </summary>
        public void setCurrentSimpleElement(object value)
        {
            string currentString = Navigation.CurrentPosition;
            if (value.GetType().IsPrimitive)
                Navigation.Parent.Object.setPropertyValue(currentString, value);
            else
                Navigation.Parent.Object.setComplexPropertyValue(currentString, value);
        }
        /// <summary>
        /// Reads the collection held by the parent's property named by the cursor's segment, then
        /// adds a new instance of the type found under that same name.
        /// </summary>
        public void addElement(object value)
        {
            bool isHash = Navigation.Parent.Object.getPropertyValue(Navigation.CurrentPosition).GetType().Name.Contains("HashSet");
            dynamic collection = Navigation.Parent.Object.getPropertyValue(Navigation.CurrentPosition);

            object targetElement = ReflectionAPI.getReflectedClass(ReflectionAPI.getTypeFromAssembly(Navigation.CurrentPosition, true), true).getObject();

            collection.Add(targetElement);
        }

        public object getCurrentElement()
        {
            return Navigation.Object.getObject();
        }

    }
}
