/*
 * Base window entity keyed by a string Id of up to 50 characters. PFenetre_Detail, PFenetre_Liste
 * and PFenetre_Unique derive from it and keep their own columns in separate tables.
 */
namespace EvbeRel.Param
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PFenetre")]
    public class PFenetre
    {
        public PFenetre()
        {
            PMenuTabBouton = new HashSet<PMenuTabBouton>();
        }
        [StringLength(50)]
        public string Id { get; set; }

        public virtual ICollection<PMenuTabBouton> PMenuTabBouton { get; set; }
    }
}
