using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GartaVia.Trackdechets
{

    /// <summary>
    /// Template des entités
    /// </summary>
    /// <typeparam name="T">class de l'entité</typeparam>
    public abstract class InputObj<T> where T : class
    {
        /// <summary>
        /// Interroger la liste relliste des propriétés de l'objet en Json en appelant la méthode getPropertiesList
        /// à l'aide d'un appel de type réflexion pour ne pas pas obliger à passer par des instances
        /// </summary>
        /// <param name=niv>Niveau courant de l'appel,0=object principal, 1=sous-object</param> 
        public static string getPropertiesList(int niv = 0)
        {
            string retour = "";
            if (niv <= 1)
            {
                foreach (PropertyInfo f in typeof(T).GetProperties())
                {
                    string ligneRedultat = "";
                    if (f.GetCustomAttributes(typeof(ObsoleteAttribute), false).Length == 0) // propriété non abandonnée
                    {
                        if (!string.IsNullOrEmpty(retour)) { ligneRedultat += ", "; }
                        ligneRedultat += f.Name;
                        if (f.PropertyType.BaseType.Name.Contains("Obj`")) // Il faut descendre au niveau au dessus
                        {
                            // Appel du sous-niveau
                            var methodinfo = f.PropertyType.GetMethod("getPropertiesList", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                            if (methodinfo != null)
                            {
                                string subRetour = methodinfo.Invoke(null, new object[] { niv + 1 }).ToString();
                                if(string.IsNullOrEmpty(subRetour)) { ligneRedultat = "";  } // Il n'y a pas de sous-nivaeau identifié, on ne va pas le prendre en compte
                                else { ligneRedultat += " { " + subRetour + " } "; }
                            }
                            else { ligneRedultat = ""; } // On abandonne le sous-niveau qu'on aurait voulu prendre
                        }
                        else if (f.PropertyType.IsGenericType && f.PropertyType.Name.Contains("List`"))  // Il faut descendre dans une liste d'objets
                        {
                            // Appel du sous-niveau
                            var typeargs = f.PropertyType.GetGenericArguments().FirstOrDefault();
                            if (typeargs != null && typeargs.BaseType.Name.Contains("Obj`"))
                            {
                                var methodinfo = typeargs.GetMethod("getPropertiesList", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                                if (methodinfo != null)
                                {
                                    string subRetour = methodinfo.Invoke(null, new object[] { niv + 1 }).ToString();
                                    if (string.IsNullOrEmpty(subRetour)) { ligneRedultat = ""; } // Il n'y a pas de sous-nivaeau identifié, on ne va pas le prendre en compte
                                    else { ligneRedultat += " { " + subRetour + " } "; }
                                }
                                else { ligneRedultat = ""; } // On abandonne le sous-niveau qu'on aurait voulu prendre
                            }
                            else { ligneRedultat = ""; } // On abandonne le sous-niveau qu'on aurait voulu prendre
                        }
                    }
                    // Ajout au résultat final
                    retour += ligneRedultat;
                }
            }
            return retour;
        }
    }
}
