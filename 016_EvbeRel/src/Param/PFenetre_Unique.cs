/*
 * Derived window adding only an optional message id and an icon, stored in
 * PFenetre_PFenetre_Unique.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Param
{
    [Table("PFenetre_PFenetre_Unique")]
    public class PFenetre_Unique : PFenetre
    {
        public int? PMessage_Id { get; set; }

 
        public byte[] Icone { get; set; }
    }
}
