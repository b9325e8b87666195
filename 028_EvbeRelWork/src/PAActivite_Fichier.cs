/*
 * Per-activity settings for one PGFichier, mapped to PAActivite_Fichier. They cover display order,
 * entry flags for the Borne side, and mandatory and validity flags for the Operateur side, each
 * split between entry, exit and tare weighings, plus printing options.
 */
namespace EvbeRel.Work
{
    using System;


    using System.ComponentModel.DataAnnotations;

    using System.ComponentModel.DataAnnotations.Schema;

    using System.Data.Entity;


    using WorkEntities.Attributes;

    [Table("PAActivite_Fichier")]
    [CalcRef(typeof(PAActivite_Fichier), "Id")]
    public class PAActivite_Fichier
    {
        /// <summary>
        /// Printing is on by default. On SQLite the Guid key is also created here; elsewhere it
        /// stays empty.
        /// </summary>
        public PAActivite_Fichier()
        {
            this.Impression = true;

            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();
        }

        #region propriétés override
        
        public Guid Id { get; set; }
        #endregion propriétés override

        /// <summary>
        /// Computed by the database with a 73-character limit; EF never writes it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed), StringLength(73)]
        public string CalcReference { get; set; }

        /// <summary>
        /// Nullable, so a row may have no position.
        /// </summary>
        public int? Ordre { get; set; }

        public bool SaisiePeseeEntreeBorne { get; set; }

        public bool SaisiePeseeSortieBorne { get; set; }

        public bool SaisiePeseeAvecTareBorne { get; set; }

        public bool SaisieBorneFacultative { get; set; }

        public bool SaisieBorneAvecDonneePreRenseignee { get; set; }

        public bool SaisieBorneLibre { get; set; }

        public bool ObligatoirePeseeEntreeOperateur { get; set; }

        public bool ObligatoirePeseeSortieOperateur { get; set; }

        public bool ObligatoirePeseeAvecTareOperateur { get; set; }

        public bool DonneeValidePeseeEntreeOperateur { get; set; }

        public bool DonneeValidePeseeSortieOperateur { get; set; }

        public bool DonneeValidePeseeAvecTareOperateur { get; set; }

        /// <summary>
        /// Nullable, but the constructor sets it to true for new rows.
        /// </summary>
        public bool? Impression { get; set; } 

        public bool? Impression2Lignes { get; set; }

        public virtual PAActivite PAActivite { get; set; }

        public virtual PGFichier PGFichier { get; set; }

        public bool? SaisieDetailPeseeOperateur { get; set; }

        public string FGType_Id { get; set; }
    }
}
