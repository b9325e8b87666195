/*
 * Row of table PGCodeSiteBadge, keyed by a string Id of at most 20 characters and tied to one
 * PGParametre, whose PGCodeSiteBadge collection lists these rows.
 */
namespace EvbeRel.Work
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using WorkEntities.Attributes;

    [Table("PGCodeSiteBadge")]
    [CalcRef(typeof(PGCodeSiteBadge), "Id")]
    public class PGCodeSiteBadge
    {
        [StringLength(20)]
        public string Id { get; set; }

        public virtual PGParametre PGParametre { get; set; }
        
    }
}
