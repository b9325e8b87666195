/*
 * Subtype of POnglet that adds no members; a row in POnglet_POnglet_Detail only marks which tabs
 * are of this kind.
 */
namespace EvbeRel.Param
{
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("POnglet_POnglet_Detail")]
    public class POnglet_Detail : POnglet
    {
    }
}
