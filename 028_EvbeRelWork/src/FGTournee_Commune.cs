/*
 * Maps the FGTournee_Commune table, where each Guid-keyed row links one FGTournee to one
 * FGCommune; the empty constructor leaves Id as Guid.Empty until it is set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WorkEntities.Attributes;

namespace EvbeRel.Work
{
    [Table("FGTournee_Commune")]
    public class FGTournee_Commune
    {
        public System.Guid Id { get; set; }

        public virtual FGTournee FGTournee { get; set; }
        public virtual FGCommune FGCommune { get; set; }

        public FGTournee_Commune()
        {
        }
    }
}
