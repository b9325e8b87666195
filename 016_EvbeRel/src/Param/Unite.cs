/*
 * Maps Unite rows, each with a string Id of up to 6 characters (the same limit as
 * PDicoChamp.Unite_Id) and a PDicoChamp collection that starts empty.
 */
using System.Collections.Generic;

namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("Unite")]
    public class Unite
    {
        public Unite()
        {
            PDicoChamp = new HashSet<PDicoChamp>();
        }
        [StringLength(6)]
        public string Id { get; set; }

        public virtual ICollection<PDicoChamp> PDicoChamp { get; set; }
    }
}
