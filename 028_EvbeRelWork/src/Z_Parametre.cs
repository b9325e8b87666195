/*
 * Holds application settings: language, a confirmation flag, a totals decimal count and a version
 * string of at most 8 characters.
 */
namespace EvbeRel.Work {
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;

    public class Z_Parametre  {
      /// <summary>
      /// Assigns a new Guid only for SQLite; otherwise Id is left unset here.
      /// </summary>
      public Z_Parametre() {
         if (workEntities.IsSQLiteDataBase)
            Id = Guid.NewGuid();
      }
      public Guid Id { get; set; }
      [StringLength(2)]
      public string Langue_Id { get; set; }
      public Nullable<bool> MessageConfirmationModification { get; set; }
      public Nullable<int> NombreDecimalTotalisation { get; set; }
      [StringLength(8)]
      public string VersionApplication { get; set; }
   }
}
