/*
 * Plain settable property classes that describe the input tree for creating a form. FormInput
 * gathers the emitter, recipient, transporter, waste details, trader, broker, grouping,
 * eco-organisme and temporary storage blocks, and these share CompanyInput and other leaf classes.
 * No logic lives here: each class derives from InputObj of itself, so InputObj.getPropertiesList
 * can walk any of them by reflection. That walk skips Obsolete properties, expands only two
 * levels, and drops lists whose element type is not an entity.
 */
using System;
using System.Collections.Generic;

namespace GartaVia.Trackdechets
{
    /// <summary>
    ///  Création d'un bordereau par mutation
    /// </summary>
    public class FormInput : InputObj<FormInput>
    {
        public string id { get; set;} //ID du BSD
        public string customId { get; set; }
        public EmitterInput emitter { get; set; }
        public RecipientInput recipient { get; set; }
        public TransporterInput transporter { get; set; }
        public WasteDetailsInput wasteDetails { get; set; }
        public TraderInput trader { get; set; }
        public BrokerInput broker { get; set; }
        /// <summary>
        /// Marked Obsolete, so InputObj.getPropertiesList leaves this property out of the generated
        /// field list.
        /// </summary>
        [Obsolete("utiliser grouping")]
        public List<AppendixFormInput> appendix2Forms { get; set; }
        /// <summary>
        /// A list of entities, so the walk recurses into InitialFormFractionInput. When FormInput
        /// is listed at level 0, the nested form property would sit at level 2, gets an empty
        /// result and is dropped, which yields grouping { quantity }.
        /// </summary>
        public List<InitialFormFractionInput> grouping { get; set; }
        public EcoOrganismeInput ecoOrganisme { get; set; }
        public TemporaryStorageDetailInput temporaryStorageDetail { get; set; }
    }

    public class DestinationInput : InputObj<DestinationInput>
    {
        public CompanyInput company { get; set; }
        public string cap { get; set; }
        public string processingOperation { get; set; }
        public bool isFilledByEmitter { get; set; }
    }
    public class TemporaryStorageDetailInput : InputObj<TemporaryStorageDetailInput>
    {
        public DestinationInput destination { get; set; }
    }
    public class EcoOrganismeInput : InputObj<EcoOrganismeInput>
    {
        public string name { get; set; }
        public string siret { get; set; }
    }
    public class InitialFormFractionInput : InputObj<InitialFormFractionInput>
    {
        public AppendixFormInput form { get; set; }
        public decimal quantity { get; set; }
    }
    public class AppendixFormInput : InputObj<AppendixFormInput>
    {
        public string id { get; set; } //Id du BSD regroupé
    }
    public class BrokerInput : InputObj<BrokerInput>
    {
        public string receipt { get; set; }
        public string department { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset value stays at DateTime.MinValue rather than being
        /// absent.
        /// </summary>
        public DateTime validityLimit { get; set; }
        public CompanyInput company { get; set; }
    }
    public class TraderInput : InputObj<TraderInput>
    {
        public string receipt { get; set; }
        public string department { get; set; }
        public DateTime validityLimit { get; set; }
        public CompanyInput company { get; set; }
    }
    public class WasteDetailsInput : InputObj<WasteDetailsInput>
    {
        public string code { get; set; }
        public string name { get; set; }
        public string onuCode { get; set; }
        public List<PackagingInfoInput> packagingInfos { get; set; }
        /// <summary>
        /// Obsolete, like the next two properties, so packagingInfos is the only packaging field
        /// that reaches the generated field list.
        /// </summary>
        [Obsolete("Conditionnement")]
        public List<Packagings> packagings { get; set; }
        [Obsolete("Autre packaging (préciser)")]
        public string otherPackaging { get; set; }
        [Obsolete("Nombre de colis")]
        public int numberOfPackages { get; set; }
        public decimal quantity { get; set; }
        public QuantityType quantityType { get; set; }
        public Consistence consistence { get; set; }
        public bool pop { get; set; }
        public bool isDangerous { get; set; }
        public List<ParcelNumberInput> parcelNumbers { get; set; }
        /// <summary>
        /// In the InputObj walk a list of strings is dropped, because only element types that
        /// derive from an Obj type are expanded. So analysisReferences and landIdentifiers never
        /// appear in its output.
        /// </summary>
        public List<string> analysisReferences { get; set; }
        public List<string> landIdentifiers { get; set; }
    }
    public class ParcelNumberInput : InputObj<ParcelNumberInput>
    {
        public string city { get; set; }
        public string postalCode { get; set; }
        public string prefix { get; set; }
        public string section { get; set; }
        public string number { get; set; }
        public decimal x { get; set; }
        public decimal y { get; set; }
    }
    public class PackagingInfoInput : InputObj<PackagingInfoInput>
    {
        public Packagings type { get; set; }
        public string other { get; set; }
        public int quantity { get; set; }
    }
    public class TransporterInput : InputObj<TransporterInput>
    {
        public CompanyInput company { get; set; }
        public bool isExemptedOfReceipt { get; set; }
        public string receipt { get; set; }
        public string department { get; set; }
        public DateTime validityLimit { get; set; }
        public string numberPlate { get; set; }
        public string customInfo { get; set; }
        public TransportMode mode { get; set; }
    }
    public class RecipientInput : InputObj<RecipientInput>
    {
        public string cap { get; set; }
        public string processingOperation { get; set; }
        public CompanyInput company { get; set; }
        public bool isTempStorage { get; set; }
    }
    public class EmitterInput : InputObj<EmitterInput>
    {
        public EmitterType type { get; set; }
        /// <summary>
        /// When FormInput is listed at level 0, emitter expands at level 1 and this entity-typed
        /// property would need level 2. That call returns empty, so workSite is dropped, and
        /// company is dropped the same way.
        /// </summary>
        public WorkSiteInput workSite { get; set; }
        [Obsolete("Ancienne adresse chantier")]
        public string pickupSite { get; set; }
        public CompanyInput company { get; set; }
    }
    public class CompanyInput : InputObj<CompanyInput>
    {
        public string siret { get; set; }
        public string vatNumber { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string contact { get; set; }
        public string mail { get; set; }
        public string phone { get; set; }
        public string country { get; set; }
    }
    public class WorkSiteInput : InputObj<WorkSiteInput>
    {
        public string name { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string postalCode { get; set; }
        public string infos { get; set; }
    }
}
