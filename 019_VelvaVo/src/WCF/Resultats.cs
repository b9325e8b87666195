/*
 * Reports the outcome of a weighing request as one flag per check plus the values produced. These
 * are a weight taken at stillness with its DSD number, or a full weighing with its movement
 * identifier and number. The types hold no logic, and a new instance has every flag false and
 * every nullable value null until set.
 */
using System;
using System.Runtime.Serialization;

namespace VelvaVo.WCF
{
    [DataContract]
    public class ResultatPrisePoidsImmobilite
    {
        [DataMember]
        public bool Authentification;
        [DataMember]
        public bool PontExiste;
        [DataMember]
        public bool PontActif;
        [DataMember]
        public bool PontDisponible;
        [DataMember]
        public bool ReservationRessourcePont;
        [DataMember]
        public bool IndicateurDisponible;
        [DataMember]
        public bool PesageImmobilite;
        [DataMember]
        public bool Exception;
        /// <summary>
        /// Null means no weighing number or weight was obtained.
        /// </summary>
        [DataMember]
        public int? NoDSD;
        [DataMember]
        public decimal? Poids;

        public ResultatPrisePoidsImmobilite()
        {
        }
    }

    [DataContract]
    public class ResultatPesage
    {
        [DataMember]
        public bool Authentification;
        [DataMember]
        public bool PontExiste;
        [DataMember]
        public bool PontActif;
        [DataMember]
        public bool PontDisponible;
        [DataMember]
        public bool ReservationRessourcePont;
        [DataMember]
        public bool IndicateurDisponible;
        [DataMember]
        public bool PesageImmobilite;
        [DataMember]
        public bool Surcharge;
        [DataMember]
        public bool PremierePeseeInexistante;
        [DataMember]
        public bool DeuxiemePeseeDejaEffectuee;
        [DataMember]
        public bool EnregistrementEnBaseDeDonnees;
        [DataMember]
        public bool Impressions;
        [DataMember]
        public bool Actions;
        [DataMember]
        public bool Exception;
        /// <summary>
        /// Both stay null when no movement was recorded.
        /// </summary>
        [DataMember]
        public Guid? FHMouvement_Id;
        [DataMember]
        public int? FHMouvement_Numero;

        public ResultatPesage()
        {
        }
    }
}
