/*
 * Maps PTypeChamp rows, each with a string Id of up to 20 characters (the same limit as
 * PDicoChamp.PTypeChamp_Id) and a PDicoChamp collection that starts empty.
 */
using System.Collections.Generic;

namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("PTypeChamp")]
    public class PTypeChamp
    {
        public PTypeChamp()
        {
            PDicoChamp = new HashSet<PDicoChamp>();
        }
        [StringLength(20)]
        public string Id { get; set; }

        public virtual ICollection<PDicoChamp> PDicoChamp { get; set; }
    }
}
