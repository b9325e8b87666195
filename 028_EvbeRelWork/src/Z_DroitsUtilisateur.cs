/*
 * One user right, keyed by the user, window and action ids in that column order, with display
 * positions and links to its action and user.
 */
namespace EvbeRel.Work {
   using System;
   using System.ComponentModel.DataAnnotations;
   using System.ComponentModel.DataAnnotations.Schema;

   public class Z_DroitsUtilisateur {
      [Key]
      [Column(Order = 0)]
      [StringLength(20)]
      public string Z_Utilisateur_Id { get; set; }

      [Key]
      [Column(Order = 1)]
      [StringLength(50)]
      public string PFenetre_Id { get; set; }

      [Key]
      [Column(Order = 2)]
      [DatabaseGenerated(DatabaseGeneratedOption.None)]
      public int Z_Action_Id { get; set; }

      /// <summary>
      /// Not stored; built by joining the three key parts with no separator, so user "U1", window
      /// "F2" and action 3 give "U1F23". A null string part adds nothing, and values given to the
      /// setter are discarded.
      /// </summary>
      [NotMapped]
      [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
      public string cleUnique {
         get {
            try {
               return (Z_Utilisateur_Id) + (PFenetre_Id) + (Z_Action_Id).ToString();
            }
            catch (Exception) {
               return "";
            }
         }
         set {

         }
      }

      public bool Actif { get; set; }
      public Nullable<int> Onglet { get; set; }
      public Nullable<int> PositionNiveau1 { get; set; }
      public Nullable<int> PositionNiveau2 { get; set; }

      public virtual Z_Action Z_Action { get; set; }
      public virtual Z_Utilisateur Z_Utilisateur { get; set; }
   }
}
