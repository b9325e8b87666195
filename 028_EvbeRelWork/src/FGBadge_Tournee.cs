/*
 * Maps the FGBadge_Tournee table, whose Guid-keyed rows each link one FGTournee to one FGBadge;
 * unlike the SQLite-aware entities, its constructor never assigns Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FGBadge_Tournee")]
    public class FGBadge_Tournee
    {
        public System.Guid Id { get; set; }

        public virtual FGTournee FGTournee { get; set; }
        public virtual FGBadge FGBadge { get; set; }

        public FGBadge_Tournee()
        {
        }
    }
}
