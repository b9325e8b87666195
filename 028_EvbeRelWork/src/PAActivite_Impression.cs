/*
 * Print setup attached to an activity, mapped to PAActivite_Impression. It holds the printer name
 * and kind, ticket type and format, copy count, QR code text and ticket reference. It also records
 * whether the setup applies to operator weighings, Borne weighings or both.
 */
namespace EvbeRel.Work
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using WorkEntities.Attributes;

    [Table("PAActivite_Impression")]
    [CalcRef(typeof(PAActivite_Impression), "Id")]
    public class PAActivite_Impression
    {
        public PAActivite_Impression()
        {
            /* editionDefaut */this.NbEdition = 1;
            /* 0 : PLANCHE*/this.Type = 0;
            /* 0 : ticket standard windows*/this.TypeImpression = 0;
            /* 2 : ticket */this.TypePesee = 2;
            // A new setup applies to both operator and Borne weighings until one of them is
            // switched off.
            this.PeseeOperateur = true;
            this.PeseeBorne = true;

            this.TypeFormat = 0;

            // Only SQLite gets a client-side Guid; elsewhere Id stays Guid.Empty after
            // construction.
            if (workEntities.IsSQLiteDataBase)
                this.Id = Guid.NewGuid();
        }

        #region propriétés override
        
        public Guid Id { get; set; }
        #endregion propriétés override

        public int Type { get; set; }

        public int TypePesee { get; set; }

        /// <summary>
        /// TypeImprimante has no constructor default, so new setups start at 0.
        /// </summary>
        public int TypeImprimante { get; set; }

        public int TypeImpression { get; set; }

        [StringLength(200)]
        public string Imprimante { get; set; }

        public int NbEdition { get; set; }

        public bool EditionParametrable { get; set; }
        
        /// <summary>
        /// Computed by the database and only read back by EF.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public string CalcReference { get; set; }

        public bool? PeseeOperateur { get; set; }

        public bool? PeseeBorne { get; set; }

        [StringLength(200)]
        public string QRCode { get; set; }

        public int TypeFormat { get; set; }

        public bool? ApercuTicketPeseeOperateur { get; set; }

        [StringLength(128)]
        public string TKTicket_Id { get; set; }

        public bool? Dematerialise { get; set; }

        public virtual PAActivite PAActivite { get; set; }
        

    }
}
