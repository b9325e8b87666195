namespace EvbeRel.ReflectionApi {
    using System;
    using System.Collections;
using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// Wraps an object together with its public members, which are looked up by name. When built
    /// from a null object, every member stays null.
    /// </summary>
    public class ReflectedClass {
        internal Type TypeOfObject { get; set; }
        internal Object Object { get; set; }
        internal IEnumerable<MethodInfo> Methods { get; set; }
        internal IEnumerable<PropertyInfo> Properties { get; set; }
        internal IEnumerable<FieldInfo> Fields { get; set; }

        public ReflectedClass() { }

        /// <summary>
        /// charger element
        /// </summary>
        /// <param name="objectValue"></param>
        public ReflectedClass(Object objectValue) {
            if (objectValue != null) {
                this.Object = objectValue;
                this.TypeOfObject = this.Object.GetType();
                this.Properties = this.TypeOfObject.GetProperties().AsQueryable();
                this.Fields = this.TypeOfObject.GetFields().AsQueryable();
                this.Methods = this.TypeOfObject.GetMethods().AsQueryable();
            }
        }

        /// <summary>
        /// charger element depuis un objet et creer un nouveau element avec les champs similaires
        /// </summary>
        /// <param name="objectValue"></param>
        /// <param name="IsNew">defaut = false</param>
        public ReflectedClass(Object objectValue, bool IsNew = false) {
            // Fields are not loaded here; setFieldValue reads them from the type when needed.
            if (objectValue != null) {
                this.TypeOfObject = objectValue.GetType();
                this.Properties = this.TypeOfObject.GetProperties().AsQueryable();
                this.Methods = this.TypeOfObject.GetMethods().AsQueryable();

                if (IsNew) {
                    // This needs a public parameterless constructor on the source type.
                    this.Object = Activator.CreateInstance(this.TypeOfObject);
                    foreach (var p in this.Properties) {
                        // Read-only and indexed properties are skipped because SetValue cannot
                        // write them without an index. Reference values are shared with the
                        // source, not duplicated.
                        if (!p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                        var value = objectValue.GetType().GetProperty(p.Name).GetValue(objectValue);
                        p.SetValue(this.Object, value);
                    }
                } else this.Object = objectValue;
            }
        }

        /// <summary>
        /// charger element depuis un type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="withInstance"></param>
        public ReflectedClass(Type type, bool withInstance = false) {
            this.TypeOfObject = type;
            this.Properties = this.TypeOfObject.GetProperties().AsQueryable();
            this.Methods = this.TypeOfObject.GetMethods().AsQueryable();
            if (withInstance) this.Object = Activator.CreateInstance(this.TypeOfObject);
        }

        /// <summary>
        /// charger element
        /// </summary>
        /// <param name="objectValue"></param>
        public static ReflectedClass ReflectedPocoClass(Object objectValue) {
            if (objectValue != null) {
                // Only Properties is filled here; Methods and Fields stay null.
                return new ReflectedClass() {
                    Object = objectValue,
                    TypeOfObject = objectValue.GetType(),
                    Properties = objectValue.GetType().GetProperties().AsQueryable()
                };
            } else return null;
        }

        /// <summary>
        /// obtenir la classe
        /// </summary>
        public Type getClass() { return this.TypeOfObject; }

        /// <summary>
        /// affecter une nouvelle valeur à une propriété
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        /// <returns>operation status</returns>
        public bool setPropertyValue(string propertyName, Object value) {
            // Unlike setFieldValue, the value is not converted. A type mismatch throws inside
            // SetValue and returns false.
            bool save = false;
            var property = Properties.FirstOrDefault(w => w.Name == propertyName);
            if (property != null) {
                try {
                    if (property.PropertyType.UnderlyingSystemType != null) {
                        property.SetValue(this.Object, value);
                    } else {
                        property.SetValue(this.Object, value, null);
                    }
                    save = true;
                } catch (Exception er) {
                    Console.WriteLine(er.Message);
                }
            }

            return save;
        }

        /// <summary>
        /// affecter une nouvelle valeur à une propriété
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        /// <returns>operation status</returns>
        public bool setFieldValue(string propertyName, Object value) {
            bool save = false;
            // Fields is only loaded by the single-argument constructor; otherwise the type's
            // public fields are read on each call.
            var field = (Fields ?? this.TypeOfObject.GetFields()).FirstOrDefault(w => w.Name == propertyName);
            if (field != null) {
                try {
                    if (value.GetType() == field.FieldType)
                        field.SetValue(this.Object, value);
                    else {
                        // Nullable<T> is unwrapped because ChangeType cannot target it. For
                        // example, "5" on an int? field is stored as 5. A null value throws on
                        // GetType and ends with false.
                        Type t = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
                        field.SetValue(this.Object, Convert.ChangeType(value, t));
                    }
                    save = true;
                } catch (Exception er) {
                    Console.WriteLine(er.Message);
                }
            }

            return save;
        }

        /// <summary>
        /// definir la valeur d'une propriété complexe
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public bool setComplexPropertyValue(string propertyName, Object value) {
            try {
                // An unknown name throws here and ends with false.
                var property = Properties.FirstOrDefault(w => w.Name == propertyName);
                property.SetValue(this.Object, value);
                return true;
            } catch (Exception er) {
                Console.WriteLine(er.Message);
                return false;
            }            
        }

        /// <summary>
        /// pour savoir si une propriété existe
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public bool isPropertyExist(string property) {
            // Names match exactly and are case-sensitive.
            return Properties.Where(w => w.Name == property).Count() > 0;
        }

        /// <summary>
        /// obtenir une valeur
        /// </summary>
        /// <param name="propertyName"></param>
        public Object getPropertyValue(string propertyName) {
            try {
                if (this.Object == null) return null;
                // An unknown name throws on the null lookup and returns null, the same as a
                // property whose value is null.
                return this.Properties.FirstOrDefault(w => w.Name == propertyName).GetValue(this.Object);
            } catch (Exception er) {
                Console.WriteLine(er.Message);
                return null;
            }
        }

        /// <summary>
        /// obtenir une valeur
        /// </summary>
        /// <param name="propertyName"></param>
        public PropertyInfo getPropertyType(string propertyName) {
            return this.Properties.FirstOrDefault(w => w.Name == propertyName);
        }

        /// <summary>
        /// obtenir l'element actuel
        /// </summary>
        public Object getObject() { return this.Object; }

        /// <summary>
        /// obtenir la liste des proprietes
        /// </summary>
        public List<PropertyInfo> getProperties() { return this.Properties.ToList(); }

        /// <summary>
        /// definir la liste des objet d'une collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listObject"></param>
        /// <param name="valueId"></param>
        /// <param name="value"></param>
        /// <param name="targetProperty"></param>
        /// <param name="visibleProperty"></param>
        /// <param name="hiddenProperty"></param>
        public void setChildPropertyListElement<T>(Object listObject, Object valueId, Object value, string targetProperty, string visibleProperty, string hiddenProperty)
            where T : class {
            // listObject must be a HashSet<T>. With any other type, d is null and the query below
            // throws.
            var d = listObject as HashSet<T>;

            var queryable = d.AsQueryable();
            var selector = ReflectionAPI.selectorObjectByT<T>(new List<ReflectionSelector> {
                new ReflectionSelector{
                    Key = hiddenProperty,
                    Value = valueId,
                    TypeOfExpression = "Equal"
                }
            });
            var obj = queryable.FirstOrDefault(selector);
            var reflectedObj = ReflectionAPI.getReflectedObjectClone(obj);
            reflectedObj.setPropertyValue(targetProperty, value);
        }
    }

    /// <summary>
    /// Keeps a second instance of the same type next to Object. Each setter or getter chooses which
    /// of the two it targets.
    /// </summary>
    public class ReflectedClassDual : ReflectedClass {
        private Object ClonedObject { get; set; }

        /// <summary>
        /// charger element
        /// </summary>
        /// <param name="objectValue"></param>
        public ReflectedClassDual(Object objectValue) {
            if (objectValue != null) {
                this.Object = objectValue;
                this.TypeOfObject = this.Object.GetType();
                this.Properties = this.TypeOfObject.GetProperties().AsQueryable();
                this.Methods = this.TypeOfObject.GetMethods().AsQueryable();

                // Both objects must be of the same runtime type, so the type needs a public
                // parameterless constructor.
                this.ClonedObject = Activator.CreateInstance(this.TypeOfObject);
                foreach (var p in this.Properties) {
                    if (!p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                    // Reads from Object (clone defaults to false) and, through the PropertyInfo
                    // overload, writes to ClonedObject. Reference-typed values end up shared
                    // between the two.
                    this.setPropertyValue(p, this.getPropertyValue(p.Name));
                }
            }
        }

        /// <summary>
        /// charger element
        /// </summary>
        /// <param name="objectValue"></param>
        public ReflectedClassDual(Object objectValue, bool withoutCollections = false) {
            if (objectValue != null) {
                this.Object = objectValue;
                this.TypeOfObject = this.Object.GetType();
                this.Properties = this.TypeOfObject.GetProperties().AsQueryable();
                this.Methods = this.TypeOfObject.GetMethods().AsQueryable();

                this.ClonedObject = Activator.CreateInstance(this.TypeOfObject);
                foreach (var item in Properties) {
                    var isClonable = true;
                    try {
                        // A property marked DatabaseGenerated with Identity or None is not copied
                        // to the clone at all. If reading the attributes fails, the property is
                        // still treated as copyable.
                        var databaseGeneratedTypes = System.Attribute.GetCustomAttributes(item, typeof(DatabaseGeneratedAttribute));
                        if (databaseGeneratedTypes.Length > 0) {
                            for (int i = 0; i < databaseGeneratedTypes.Length; i++) {
                                if (((DatabaseGeneratedAttribute)(databaseGeneratedTypes[i])).DatabaseGeneratedOption == DatabaseGeneratedOption.Identity ||
                                        ((DatabaseGeneratedAttribute)(databaseGeneratedTypes[i])).DatabaseGeneratedOption == DatabaseGeneratedOption.None) {
                                    isClonable = false;
                                    break;
                                }
                            }
                        }                        
                    } catch (Exception) { }

                    if (isClonable) {
                        // Collections are detected by type name only. ICollection`1 and HashSet`1
                        // match, but List`1 does not, and a list falls to the scalar branch, where
                        // its reference is shared with the original.
                        if (item.PropertyType.Name.Contains("Collection") || item.PropertyType.Name.Contains("HashSet")) {
                            var property = Properties.FirstOrDefault(w => w.Name == item.Name);
                            var value = this.getPropertyValue(item.Name) as IEnumerable;
                            if (property != null) {
                                try {
                                    if (value == null) property.SetValue(ClonedObject, value, null);
                                    else {


                                        // Any exception while copying an element abandons the
                                        // whole collection, leaving the clone's property at its
                                        // default.
                                        try {

                                            Boolean keptKeys = false;
                                            // The element type is the first generic argument of
                                            // the runtime collection type, e.g. HashSet<Order>
                                            // gives Order. A non-generic collection throws here,
                                            // and the property is skipped.
                                            Type typeOfField = value.GetType().GetGenericArguments().First();
                                            // The copy is always a HashSet<T>, whatever the source
                                            // type was. Assigning it works only if the property
                                            // type accepts a HashSet<T>; otherwise the exception
                                            // is caught and the property keeps its default.
                                            Type setType = typeof(HashSet<>).MakeGenericType(typeOfField);
                                            Object dynamicInstance = Activator.CreateInstance(setType);

                                            foreach (var unit in value) {
                                                // Each element type needs a public parameterless
                                                // constructor.
                                                Object rowValue = Activator.CreateInstance(typeOfField);
                                                PropertyInfo[] rowProperties = typeOfField.GetProperties();
                                                foreach (var rowProperty in rowProperties) {
                                                    var rowIsClonable = true;
                                                    try {
                                                        var databaseGeneratedTypes = System.Attribute.GetCustomAttributes(rowProperty, typeof(DatabaseGeneratedAttribute));
                                                        if (databaseGeneratedTypes.Length > 0) {
                                                            for (int i = 0; i < databaseGeneratedTypes.Length; i++) {
                                                                // An Identity property is not copied but flags the
                                                                // keys as kept. There is no break here, so later
                                                                // attributes on the same property are still checked.
                                                                if (((DatabaseGeneratedAttribute)(databaseGeneratedTypes[i])).DatabaseGeneratedOption == DatabaseGeneratedOption.Identity) {
                                                                    keptKeys = true;
                                                                    rowIsClonable = false;
                                                                } else if (((DatabaseGeneratedAttribute)(databaseGeneratedTypes[i])).DatabaseGeneratedOption == DatabaseGeneratedOption.None ||
                                                                    ((DatabaseGeneratedAttribute)(databaseGeneratedTypes[i])).DatabaseGeneratedOption == DatabaseGeneratedOption.Computed) {
                                                                        rowIsClonable = false;
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        // A Guid property named "Id" counts as a key in the
                                                        // same way as an Identity one.
                                                        if (rowProperty.PropertyType == typeof(Guid) && rowProperty.Name == "Id") {
                                                            keptKeys = true;
                                                            rowIsClonable = false;
                                                        }
                                                    } catch (Exception er) {
                                                        Console.WriteLine(er.Message);
                                                    }

                                                    // A property typed as the object being cloned, or as
                                                    // its base type, is a back-reference to the parent
                                                    // and is left unset. This keeps the new elements
                                                    // from pointing at the original parent.
                                                    if (rowProperty.PropertyType == TypeOfObject.BaseType || rowProperty.PropertyType == TypeOfObject)
                                                        rowIsClonable = false;

                                                    if (rowIsClonable) {
                                                        rowProperty.SetValue(rowValue, rowProperty.GetValue(unit));
                                                    }
                                                }

                                                if (dynamicInstance != null) {
                                                    MethodInfo methodAdd = dynamicInstance.GetType().GetMethod("Add");
                                                    methodAdd.Invoke(dynamicInstance, new object[] { rowValue });
                                                }

                                            }

                                            // The rebuilt set is assigned only when some element
                                            // property was an Identity key or a Guid "Id".
                                            // Otherwise, including when the source collection is
                                            // empty, the clone keeps whatever its parameterless
                                            // constructor left in this property.
                                            if (keptKeys) property.SetValue(ClonedObject, dynamicInstance, null);
                                        } catch (Exception er) {
                                            Console.WriteLine(er.Message);
                                        }
                                    }
                                } catch (Exception er) {
                                    Console.WriteLine(er.Message);
                                }
                            }
                        } else {
                            // Scalars are written only to the clone (isClonedObject), and a Guid
                            // "Id" is skipped. A read-only property makes setPropertyValue return
                            // false, and the loop goes on.
                            if (!(item.PropertyType == typeof(Guid) && item.Name == "Id"))
                                this.setPropertyValue(item.Name, this.getPropertyValue(item.Name), false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// charger element depuis un type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="withInstance"></param>
        public ReflectedClassDual(Type type, bool withInstance = false) {
            this.TypeOfObject = type;
            this.Properties = this.TypeOfObject.GetProperties().AsQueryable();
            this.Methods = this.TypeOfObject.GetMethods().AsQueryable();
            // Without an instance, Object and ClonedObject stay null. With one, each property of
            // the fresh Object is written to both objects.
            if (withInstance) {
                this.Object = Activator.CreateInstance(this.TypeOfObject);
                this.ClonedObject = Activator.CreateInstance(this.TypeOfObject);
                foreach (var p in this.Properties) {
                    this.setPropertyValue(p.Name, this.getPropertyValue(p.Name), true);
                }
            }
        }

        /// <summary>
        /// obtenir l'element actuel
        /// </summary>
        public Object getClonedObject() { return this.ClonedObject; }

        /// <summary>
        /// affecter une nouvelle valeur à une propriété
        /// </summary>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <param name="save"></param>
        private void setPropertyValue(PropertyInfo property, Object value, bool save = false) {
            // A false save writes to the clone and a true save writes to Object.
            if (!save) property.SetValue(ClonedObject, value);
            else property.SetValue(this.Object, value);
        }

        /// <summary>
        /// affecter une nouvelle valeur à une propriété
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        /// <returns>operation status</returns>
        public bool setPropertyValue(string propertyName, Object value, bool forBoth = false, bool isClonedObject = false) {
            bool save = false;
            var property = Properties.FirstOrDefault(w => w.Name == propertyName);
            if (property != null) {
                try {
                    if (value == null) {
                        if (!forBoth) property.SetValue(isClonedObject ? this.ClonedObject : this.Object, value, null);
                        else {
                            property.SetValue(this.ClonedObject, value, null);
                            property.SetValue(this.Object, value, null);
                        }
                    } else if (value.GetType() == property.PropertyType) {
                        if (!forBoth) property.SetValue(isClonedObject ? this.ClonedObject : this.Object, value, null);
                        else {
                            property.SetValue(this.ClonedObject, value, null);
                            property.SetValue(this.Object, value, null);
                        }
                    } else if (value.GetType().BaseType == property.PropertyType) {
                        if (!forBoth) property.SetValue(isClonedObject ? this.ClonedObject : this.Object, value, null);
                        else {
                            property.SetValue(this.ClonedObject, value, null);
                            property.SetValue(this.Object, value, null);
                        }
                    } else {
                        // ChangeType cannot target Nullable<T>, so the underlying type is used:
                        // "12" on an int? property becomes 12.
                        Type t = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        if (!forBoth) property.SetValue(isClonedObject ? this.ClonedObject : this.Object, Convert.ChangeType(value, t), null);
                        else {
                            property.SetValue(this.ClonedObject, Convert.ChangeType(value, t), null);
                            property.SetValue(this.Object, Convert.ChangeType(value, t), null);
                        }
                    }                    
                    save = true;
                } catch (Exception er) {
                    Console.WriteLine(er.Message);
                }
            }

            return save;
        }

        /// <summary>
        /// definir la valeur d'une propriété complexe
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        /// <param name="isClonedObject"></param>
        public bool setComplexPropertyValue(string propertyName, Object value, bool isClonedObject) {
            try {
                var property = Properties.FirstOrDefault(w => w.Name == propertyName);
                property.SetValue(isClonedObject ? this.ClonedObject : this.Object, value);
                return true;
            } catch (Exception er) {
                Console.WriteLine(er.Message);
                return false;
            }            
        }

        /// <summary>
        /// re affecter l'element actuel avec un clone
        /// </summary>
        public void reaffectObject(bool andSave = false) {
            // Copies every property of the clone onto Object, including reference-typed values,
            // which become shared.
            foreach (PropertyInfo p in Properties) {
                var pclon = p.GetValue(this.ClonedObject);
                this.setPropertyValue(p, pclon, true);
            }
        }

        /// <summary>
        /// re affecter l'element actuel avec un nouvel element
        /// </summary>
        public void reaffectObjectForBoth(Object ob) {
            // After this, both references point at one instance, so a change through either is
            // seen by both.
            this.Object = ob;
            this.ClonedObject = ob;
        }

        /// <summary>
        /// release object
        /// </summary>
        public void releaseObject(bool andSave = false) {
            try {
                // The first property that fails stops the loop; the properties after it keep their
                // previous values in the clone.
                foreach (PropertyInfo p in Properties) {
                    var pclon = p.GetValue(this.Object);
                    this.setPropertyValue(p, pclon, false);
                }
            } catch (Exception er) {
                Console.WriteLine(er.Message);
            }
        }

        /// <summary>
        /// executer la methode
        /// </summary>
        public void doMethod(string methodeName, params Object[] values) {
            // Takes the first method with this name, so overloads cannot be chosen. An unknown
            // name is ignored. The call runs on the clone, not on Object.
            var myMethod = Methods.FirstOrDefault(w => w.Name == methodeName);
            if (myMethod != null) {
                myMethod.Invoke(this.ClonedObject, values);
            }
        }

        /// <summary>
        /// obtenir une valeur
        /// </summary>
        /// <param name="propertyName"></param>
        public Object getPropertyValue(string propertyName, bool clone = false) {
            try {
                Object val = null;
                var property = Properties.FirstOrDefault(w => w.Name == propertyName);
                // A missing property and a property holding null both return null.
                if (property != null) val = property.GetValue(clone ? this.ClonedObject : this.Object);
                return val;
            } catch (Exception er) {
                Console.WriteLine(er.Message);
                return null;
            }
        }
    }

    public class PropertySet {
        public string Name { get; set; }
        public string SortMemberPath { get; set; }
        public PropertyInfo Property { get; set; }


        public PropertySet() { }
    }
}
