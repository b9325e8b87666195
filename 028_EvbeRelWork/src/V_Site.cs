/*
 * Plain site record with a 20-character Id, a 50-character Designation, a 71-character
 * CalcReference and a non-nullable integer ServerType.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeRel.Work
{
    public partial class V_Site
    {
        [StringLength(20)]
        public string Id { get; set; }

        [StringLength(50)]
        public string Designation { get; set; }

        [StringLength(71)]
        public string CalcReference { get; set; }

        public int ServerType { get; set; }
    }
}
