/*
 * Loads a single Z_Parametre record through Repo when the type is first used and wraps it with
 * ReflectionAPI. Settings can then be read by property name. Both fields are filled only at type
 * initialization.
 */
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System;

namespace EvbeRel.API
{
    public static class ParametreApi
    {
        public static Z_Parametre Parametre
        {
            get
            {
                return _Parametre;
            }
            private set
            {
                _Parametre = value;
            }
        }

        private static Z_Parametre _Parametre = Repo<workEntities, Z_Parametre>.findElement(null);
        private static ReflectedClass ReflectedParametre
        {
            get
            {
                return _ReflectedParametre;
            }
            set
            {
                _ReflectedParametre = value;
            }
        }
        /// <summary>
        /// Relies on _Parametre being initialized first, which holds because it is declared above.
        /// </summary>
        private static ReflectedClass _ReflectedParametre = ReflectionAPI.getReflectedObject(Parametre);
        //Méthode génériques d'accès aux paramètres
        public static object getValueFromParametre(string fieldName)
        {
            // Any failure, such as an unknown field name, is printed and turned into null, so
            // callers cannot tell it apart from a property whose value is null.
            try { return ReflectedParametre.getPropertyValue(fieldName); }
            catch (Exception except) { Console.WriteLine(except.Message); return null; }
        }
    }
}
