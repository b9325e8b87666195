/*
 * Keeps a static registry of reference descriptions, one per target type name, filled as the
 * constructors of this attribute run. Each public constructor checks RefExist against the type's
 * simple name and, when no entry exists, builds a private instance holding the keys, separator and
 * type, then registers it through init. The first registration for a name is kept, and later
 * attributes for the same name add nothing. GetCalcRef and RefExist both search the list by simple
 * type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WorkEntities.Attributes {
   [AttributeUsage(AttributeTargets.Class)]
   public class CalcRefAttribute : System.Attribute {
      /// <summary>
      /// Shared by every attribute instance; the shown code only ever adds to it.
      /// </summary>
      private static List<CalcRefAttribute> Types = new List<CalcRefAttribute>();


      #region Méthodes publiques
      /// <summary>
      /// Returns the live list, so callers see later registrations and can change it.
      /// </summary>
      public static List<CalcRefAttribute> GetTypes() {
         return Types;
      }

      /// <summary>
      /// Gives the first entry whose type's simple name equals name, or null when none matches.
      /// </summary>
      public static CalcRefAttribute GetCalcRef(Type provider, string name) {
         return Types.FirstOrDefault(w => w.Type.Name == name);
      }       

      public static bool RefExist(string name) {
         return Types.FirstOrDefault(w => w.Type.Name == name) != null;
      }
      #endregion
                
      #region Accesseurs
      private string[] _Keys;
      private string[] Keys {
         get {
            return _Keys;
         }
         set {
            _Keys = value;
         }
      }

      private string _Separator;
      private string Separator {
         get {
            return _Separator;
         }
         set {
            _Separator = value;
         }
      }

      private Type _Type;
      private Type Type {
         get {
            return _Type;
         }
         set {
            _Type = value;
         }
      }
      #endregion

      #region Constructeurs
      /// <summary>
      /// Multi-key form; Z_PersoTable passes separator " - " with keys Id and Libelle.
      /// </summary>
      public CalcRefAttribute(Type type, string separator , params string[] keys) {
         if (!RefExist(type.Name)) {
            var coder = new CalcRefAttribute() {
               Keys = keys,
               Separator = separator,
               Type = type,
            };

            init(coder);
         }
      }
      /// <summary>
      /// Single-key form with an empty separator, as Z_EvenementUtilisateur uses with key Id.
      /// </summary>
      public CalcRefAttribute(Type type, string key) {
         if (!RefExist(type.Name)) {
            var coder = new CalcRefAttribute() {
               Keys = new string[] { key },
               Separator = "",
               Type = type,
            };

            init(coder);
         }

      }

      private CalcRefAttribute(){
      }

      /// <summary>
      /// Registers the description, then copies its keys onto this instance.
      /// </summary>
      private void init(CalcRefAttribute calcRefAttribute) {
         Types.Add(calcRefAttribute);
                  
         Keys = calcRefAttribute.Keys;
         Separator = Separator;
         Type = Type;
      }
      #endregion
    
   }
}
