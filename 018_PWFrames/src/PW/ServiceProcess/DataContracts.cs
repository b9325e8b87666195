/*
 * Data contracts exchanged with the service process over WCF: device groups, prints and actions,
 * indicator, terminal, LAPI camera and radioactivity detector readings, and weighing results. Each
 * contract's Name and Namespace is fixed, and a DataMember with no Name is serialized under its
 * field name. Renaming a class, field or enum member therefore breaks matching with the other
 * side. The types hold plain public fields and no logic.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace PW.ServiceProcess
{
    #region groupes de périphériques

    /// <summary>
    /// Base of bridges and access points. DataContractSerializer doesn't run field initializers, so
    /// the empty-string defaults hold only for instances built in code; a member missing from a
    /// message arrives as null.
    /// </summary>
    [DataContract(Name = "DataGroupePeripherique", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public abstract class DataGroupePeripherique
    {
        [DataMember]
        public int Id;
        [DataMember]
        public bool Actif;
        [DataMember]
        public string Designation = "";
        [DataMember]
        public string EtapeEnCours = "";
    }

    /// <summary>
    /// DataPont and DataPointAcces add no members; only their contract names tell the two kinds
    /// apart on the wire.
    /// </summary>
    [DataContract(Name = "DataPont", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataPont : DataGroupePeripherique
    {
    }

    [DataContract(Name = "DataPointAcces", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataPointAcces : DataGroupePeripherique
    {
    }

    #endregion

    #region impressions et actions

    /// <summary>
    /// The type fields are plain integers rather than enums, so any value deserializes unchecked; a
    /// missing Guid arrives as Guid.Empty.
    /// </summary>
    [DataContract(Name = "DataImpression", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataImpression
    {
        [DataMember]
        public int Type;
        [DataMember]
        public int TypeImprimante;
        [DataMember]
        public int TypeImpression;
        [DataMember]
        public string Imprimante;
        [DataMember]
        public bool EditionParametrable;
        [DataMember]
        public int NbEdition;
        [DataMember]
        public int PMBorne_Id;
        [DataMember]
        public Guid pAActiviteImpression_Id;
    }

    /// <summary>
    /// Only the action's type code travels.
    /// </summary>
    [DataContract(Name = "DataAction", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataAction
    {
        [DataMember]
        public int Type;
    }

    #endregion

    #region indicateur

    /// <summary>
    /// Unlike the other contracts, this enum is in the ElroVex namespace. Members are serialized by
    /// name, so a value the receiving side doesn't declare fails deserialization.
    /// </summary>
    [DataContract(Name = "Indicateur.UnitePoids", Namespace = "http://schemas.datacontract.org/2004/07/ElroVex")]
    public enum IndicateurUnitePoids
    {
        [EnumMember]
        gramme = 0,
        [EnumMember]
        kilogramme = 1,
        [EnumMember]
        tonne = 2
    }

    /// <summary>
    /// Two weight triples travel side by side, Brut/Tare/Net and PeseeBrut/PeseeTare/PeseeNet;
    /// PeseeDateHeure and PeseeNoDSD go with the second.
    /// </summary>
    [DataContract(Name = "DataIndicateur", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataIndicateur
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public int NbDecimal;
        [DataMember]
        public decimal Brut;
        [DataMember]
        public decimal Tare;
        [DataMember]
        public decimal Net;
        [DataMember]
        public bool Immobilite;
        [DataMember]
        public bool Surcharge;
        [DataMember]
        public bool Detarage;
        [DataMember]
        public bool ZeroCorrect;
        [DataMember]
        public bool AffichageBrut;
        [DataMember]
        public bool ErreurReference;
        [DataMember]
        public decimal PeseeBrut;
        [DataMember]
        public decimal PeseeTare;
        [DataMember]
        public decimal PeseeNet;
        /// <summary>
        /// The kilogramme default holds only for objects built in code; a message without this
        /// member leaves gramme, value 0.
        /// </summary>
        [DataMember]
        public IndicateurUnitePoids UnitePoids = IndicateurUnitePoids.kilogramme;
        [DataMember]
        public DateTime PeseeDateHeure;
        /// <summary>
        /// Likewise, -1 holds only when built in code; a missing member deserializes as 0.
        /// </summary>
        [DataMember]
        public int PeseeNoDSD = -1;
        /// <summary>
        /// Null when the member is absent from the message.
        /// </summary>
        [DataMember]
        public DataEssieux[] Essieux;
    }

    [DataContract(Name = "DataEssieux", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataEssieux
    {
        [DataMember]
        public int Numero;
        [DataMember]
        public decimal Pourcentage;
        [DataMember]
        public decimal Poids;
        [DataMember]
        public decimal PoidsTotal;
    }

    #endregion

    #region borne, caméra LAPI, détecteur de radioactivité

    /// <summary>
    /// Touche is a single byte; the length of MessageAffiche isn't tied by this type to
    /// NbLignesAfficheur.
    /// </summary>
    [DataContract(Name = "DataBorne", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataBorne
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public bool LecteurBadge;
        [DataMember]
        public bool Clavier;
        [DataMember]
        public bool Imprimante;
        [DataMember]
        public byte Touche;
        [DataMember]
        public bool HorsService;
        [DataMember]
        public bool DefautImprimante;
        [DataMember]
        public int NbLignesAfficheur;
        [DataMember]
        public int NbCaracteresLigneAfficheur;
        [DataMember]
        public int NbRelaisEntrees;
        [DataMember]
        public int NbRelaisSorties;
        [DataMember]
        public string[] MessageAffiche;
        /// <summary>
        /// The empty default holds only for instances built in code.
        /// </summary>
        [DataMember]
        public string CodeBadge = "";
    }

    /// <summary>
    /// DernieresPlaques carries a list of recent readings, each with plate, time and photo stream.
    /// </summary>
    [DataContract(Name = "DataCameraLAPI", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataCameraLAPI
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public bool HorsService;
        [DataMember]
        public string ImmatriculationEnAttente = "";
        [DataMember]
        public DataDernieresLecturesLAPI[] DernieresPlaques;
    }

    [DataContract(Name = "DataDernieresLecturesLAPI", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataDernieresLecturesLAPI
    {
        [DataMember]
        public string Plaque;
        [DataMember]
        public DateTime DateHeure;
        [DataMember]
        public MemoryStream Photo;
    }

    /// <summary>
    /// Each measure comes three times, for channel 1, channel 2 and the sum channel: background
    /// noise, threshold and maximum measured.
    /// </summary>
    [DataContract(Name = "DataDetecteurRadioactivite", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
    public class DataDetecteurRadioactivite
    {
        [DataMember]
        public string Type;
        [DataMember]
        public bool ErreurCommunication;
        [DataMember]
        public bool Alarme;
        [DataMember]
        public bool AlarmeVoie1;
        [DataMember]
        public bool AlarmeVoie2;
        [DataMember]
        public bool AlarmeVoieSomme;
        [DataMember]
        public bool AlarmeAcquittee;
        [DataMember]
        public decimal BruitFondVoie1;
        [DataMember]
        public decimal BruitFondVoie2;
        [DataMember]
        public decimal BruitFondVoieSomme;
        [DataMember]
        public decimal SeuilVoie1;
        [DataMember]
        public decimal SeuilVoie2;
        [DataMember]
        public decimal SeuilVoieSomme;
        [DataMember]
        public decimal MesureMaxVoie1;
        [DataMember]
        public decimal MesureMaxVoie2;
        [DataMember]
        public decimal MesureMaxVoieSomme;
    }

    #endregion

    #region résultats

    /// <summary>
    /// One boolean per condition the request reports; NoDSD and Poids are nullable and arrive null
    /// when the service leaves them unset.
    /// </summary>
    [DataContract(Name = "ResultatPrisePoidsImmobilite", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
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
        [DataMember]
        public int? NoDSD;
        [DataMember]
        public decimal? Poids;
    }

    /// <summary>
    /// Starts with the same flags as ResultatPrisePoidsImmobilite, then flags for later stages; the
    /// movement Id and number stay null when not set.
    /// </summary>
    [DataContract(Name = "ResultatPesage", Namespace = "http://schemas.datacontract.org/2004/07/VelvaVo.WCF")]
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
        [DataMember]
        public Guid? FHMouvement_Id;
        [DataMember]
        public int? FHMouvement_Numero;
    }

    #endregion
}
