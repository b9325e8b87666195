/*
 * Holds the entities chosen for one movement (badge, product, tiers, site, carrier, vehicle,
 * trailers, containers, CAP, tournee and nine generic files) and flattens them into an FHMouvement
 * record. Entities arrive three ways. The badge constructor derives them from a badge and its link
 * tables. The set* methods resolve operator input one field at a time, filtering by link tables
 * and filling empty neighbours. AffectationDonneesGestion rebuilds them from a stored FHMouvement.
 * PreparationAvantEnregistrementEnBaseDeDonnees clears the record through
 * InitialisationFHMouvement, then copies each non-null entity into its snapshot columns while
 * resolving the treatment code and the CAP. Because several setters fill empty neighbours such as
 * destination, origin and tiers, the order in which fields are set changes the outcome.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvbeRel.Work;
using VelvaVo.Evenements;
using VelvaVo.Parametrage;
using VelvaVo.Donnees;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;

namespace VelvaVo.Historiques
{
    /// <summary>
    /// Abstract base for a movement. Nearly every reference has a protected setter, so derived
    /// types and the methods below are its only writers; FGBenne and FHMouvement_Photo are the
    /// public exceptions. Any reference may be null, meaning nothing is chosen yet. Each reference
    /// can hold a repository entity, a stub rebuilt from a stored record, or a free-text object
    /// that only carries a designation or an Id.
    /// </summary>
    public abstract class Mouvement
    {
        #region Donnees

        /// <summary>
        /// No method in this class writes Id, Numero or TotalPrix, so they keep whatever a derived
        /// type assigns, null by default.
        /// </summary>
        public Guid? Id { get; protected set; }
        public int? Numero { get; protected set; }
        /// <summary>
        /// Decides whether the PAActivite getter may compute an activity. AffectationDonneesGestion
        /// takes a parameter of the same name and uses that parameter, not this property.
        /// </summary>
        public bool MouvementManuel { get; protected set; }
        /// <summary>
        /// Set by the badge constructor and by AffectationDonneesGestion, or created empty by
        /// setPAActivite so that it can carry an activity; only its Id reaches the saved record.
        /// </summary>
        public FGBadge FGBadge { get; protected set; }
        /// <summary>
        /// Can be a repository entity, a stub rebuilt from a record's snapshot columns, or a free
        /// product whose only content is the typed designation.
        /// </summary>
        public FGProduit FGProduit { get; protected set; }
        public FGTiers FGTiers { get; protected set; }
        public FGChantier FGChantier { get; protected set; }
        public FGCommande FGCommande { get; protected set; }
        /// <summary>
        /// Either a single container taken from the badge or the vehicle's container list.
        /// setFGContainer appends to it, and saving turns each non-null item into an
        /// FHMouvement_Container row.
        /// </summary>
        public List<FGContainer> FGContainer { get; protected set; }
        /// <summary>
        /// Same shape as FGContainer: one trailer from the badge or every trailer of the vehicle,
        /// appended to by setFGRemorque and turned into FHMouvement_Remorque rows on save.
        /// </summary>
        public List<FGRemorque> FGRemorque { get; protected set; }
        /// <summary>
        /// Only AffectationDonneesGestion fills this list, with the rows read from a stored record;
        /// saving builds new rows from FGContainer and does not read this list.
        /// </summary>
        public List<FHMouvement_Container> FHMouvement_Container { get; protected set; }
        public List<FHMouvement_Remorque> FHMouvement_Remorque { get; protected set; }
        /// <summary>
        /// The nine generic file references share one pattern: copied from the badge, rebuilt from
        /// a record, set by setFGFichierX, and saved as an Id plus a designation.
        /// </summary>
        public FGFichier1 FGFichier1 { get; protected set; }
        public FGFichier2 FGFichier2 { get; protected set; }
        public FGFichier3 FGFichier3 { get; protected set; }
        public FGFichier4 FGFichier4 { get; protected set; }
        public FGFichier5 FGFichier5 { get; protected set; }
        public FGFichier6 FGFichier6 { get; protected set; }
        public FGFichier7 FGFichier7 { get; protected set; }
        public FGFichier8 FGFichier8 { get; protected set; }
        public FGFichier9 FGFichier9 { get; protected set; }
        public FGOrigine FGOrigine { get; protected set; }
        public FGDestination FGDestination { get; protected set; }
        public FGTransporteur FGTransporteur { get; protected set; }
        public FGVehicule FGVehicule { get; protected set; }
        /// <summary>
        /// The only entity reference with a public setter; setFGBenne also writes it.
        /// </summary>
        public FGBenne FGBenne { get; set; }
        public FGNegociant FGNegociant { get; protected set; }
        /// <summary>
        /// Chosen by setFGCAP, rebuilt by AffectationDonneesGestion, or inferred during save
        /// preparation when it is still null at that point.
        /// </summary>
        public FGCAP FGCAP { get; protected set; }
        /// <summary>
        /// The link between the current CAP and product. It supplies the NoFID written to the
        /// record, and setFGProduit, setFGCAP and save preparation can each replace it.
        /// </summary>
        public FGCAP_Produit FGCAP_Produit { get; protected set; }
        public FGCAP_Destination FGCAP_Destination { get; protected set; }
        /// <summary>
        /// Its Id, designation and Sens are copied to the record on save.
        /// </summary>
        public FGSensMouvement FGSensMouvement { get; protected set; }
        public decimal? TotalPrix { get; protected set; }

        /// <summary>
        /// Writing this public field directly skips the property setter, so FHMouvement_Commune is
        /// not rebuilt.
        /// </summary>
        public FGTournee _FGTournee;
        public FGTournee FGTournee
        {
            get { return _FGTournee; }
            // Each non-null assignment replaces FHMouvement_Commune with a new list built from the
            // tournee's commune links, copying the INSEE code, postal code and town into each
            // entry. Assigning null keeps the previous list. For example, a tournee with three
            // links, one of them without a commune, yields two entries.
            protected set
            {
                _FGTournee = value;
                if (value != null)
                {
                    // The query matches only on the assigned object's Id. It runs on every
                    // assignment, including when AffectationDonneesGestion or setFGTournee assigns
                    // a stub tournee.
                    var fGTournee_Communes = Repository<FGTournee_Commune>.Get(w => w.FGTournee.Id == value.Id);
                    FHMouvement_Commune = new List<FHMouvement_Commune>();
                    foreach (var fGTournee_Commune in fGTournee_Communes)
                    {
                        if (fGTournee_Commune.FGCommune != null)
                        {
                            FHMouvement_Commune.Add(new FHMouvement_Commune
                            {
                                FGCommune = fGTournee_Commune.FGCommune,
                                FGCommune_CodeInsee = fGTournee_Commune.FGCommune.CodeInsee,
                                FGCommune_Code_Postal = fGTournee_Commune.FGCommune.Code_Postal,
                                FGCommune_Ville = fGTournee_Commune.FGCommune.Ville
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only the FGTournee setter fills this list, so it stays null until a non-null tournee is
        /// assigned.
        /// </summary>
        public List<FHMouvement_Commune> FHMouvement_Commune { get; protected set; }

        private PAActivite _PAActivite;
        public PAActivite PAActivite
        {
            // A manual movement returns only what was assigned, possibly null. Otherwise an
            // assigned activity wins, and when none is assigned GestionActivites.getActivite
            // derives one from the current entities. That result is not stored, so it is computed
            // again on each read and can change as fields are set.
            get
            {
                if (MouvementManuel)
                {
                    return _PAActivite;
                }
                else
                {
                    if (_PAActivite == null)
                    {
                        return GestionActivites.getActivite(this);
                    }
                    else
                    {
                        return _PAActivite;
                    }
                }
            }
            // The value is stored before the try block, so the assignment stands even when loading
            // the activity's lists fails. The loaded lists are written onto the assigned activity
            // object itself.
            protected set
            {
                _PAActivite = value;
                try
                {
                    if (_PAActivite != null)
                    {
                        // A list that is present but empty is loaded again as well, so an activity
                        // with no files or no print settings queries the repository on every
                        // assignment.
                        if (_PAActivite.PAActivite_Fichier == null || _PAActivite.PAActivite_Fichier.Count == 0)
                        {
                            _PAActivite.PAActivite_Fichier = Repository<PAActivite_Fichier>.Get(w => w.PAActivite.Id == _PAActivite.Id);
                        }
                        if (_PAActivite.PAActivite_Impression == null || _PAActivite.PAActivite_Impression.Count == 0)
                        {
                            _PAActivite.PAActivite_Impression = Repository<PAActivite_Impression>.Get(w => w.PAActivite.Id == _PAActivite.Id);
                        }
                    }
                }
                catch (Exception e) { }
            }
        }
        /// <summary>
        /// True only when no activity was explicitly assigned and GestionActivites also reports the
        /// movement's activity as unknown. An assigned activity makes this false without calling
        /// GestionActivites.
        /// </summary>
        public bool PAActiviteInconnue()
        {
            return _PAActivite == null && GestionActivites.activiteInconnue(this);
        }
        /// <summary>
        /// No constructor creates this list. setFHMouvement_Photo adds to it, so it has to be
        /// assigned before photos are added.
        /// </summary>
        public List<FHMouvement_Photo> FHMouvement_Photo { get; set; }
        #endregion

        #region Constructeur
        /// <summary>
        /// Leaves every reference and list null; the set* methods or AffectationDonneesGestion then
        /// supply the content.
        /// </summary>
        public Mouvement()
        {
        }
        /// <summary>
        /// Derives a first guess for every reference from a badge. Plain badge fields are copied as
        /// they are. One-to-many links (site, order, product, tournee) are used only when exactly
        /// one link exists. Tiers and carrier fall back from badge to vehicle to site. Missing
        /// origin, destination and product are then inferred from the tiers or the site when
        /// exactly one candidate exists, and the product's destination/site mapping can finally set
        /// the destination. A null badge leaves everything null.
        /// </summary>
        public Mouvement(FGBadge FGBadge)
        {
            if (FGBadge != null)
            {
                // The vehicle is reloaded by Id instead of being taken from the badge, so its
                // tiers, carrier, trailer and container links come from the repository. It is
                // stored on the property only after the tiers and carrier fallbacks have used it.
                FGVehicule FGVehicule = null;
                if (FGBadge.FGVehicule != null)
                {
                    FGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == FGBadge.FGVehicule.Id);
                }

                this.FGBadge = FGBadge;
                // Exactly one site link is required. With zero or several links FGChantier stays
                // null, and every site-based fallback further down is skipped.
                if (FGBadge.FGBadge_Chantier != null && FGBadge.FGBadge_Chantier.Count == 1)
                {
                    // Only the link's Id is read from the badge's collection; the link row and
                    // then the site are fetched again by Id.
                    var idFGBadge_Chantier = FGBadge.FGBadge_Chantier.FirstOrDefault().Id;
                    var FGBadge_Chantier = Repository<FGBadge_Chantier>.GetFirstOrDefault(w => w.Id == idFGBadge_Chantier);
                    if (FGBadge_Chantier != null)
                    {
                        // Fetching the site by Id gives the complete site, whose tiers, carrier
                        // and link tables are used below.
                        FGChantier = Repository<FGChantier>.GetFirstOrDefault(w => w.Id == FGBadge_Chantier.FGChantier.Id);
                    }
                }
                // Same single-link rule as the site: an order is taken only when the badge lists
                // exactly one.
                if (FGBadge.FGBadge_Commande != null && FGBadge.FGBadge_Commande.Count == 1)
                {
                    var idFGBadge_Commande = FGBadge.FGBadge_Commande.FirstOrDefault().Id;
                    var FGBadge_Commande = Repository<FGBadge_Commande>.GetFirstOrDefault(w => w.Id == idFGBadge_Commande);
                    if (FGBadge_Commande != null)
                    {
                        FGCommande = Repository<FGCommande>.GetFirstOrDefault(w => w.Id == FGBadge_Commande.FGCommande.Id);
                    }
                }

                // Copied straight from the badge and possibly null. A null origin or destination
                // here is what the tiers, site and product inference below may fill.
                FGOrigine = FGBadge.FGOrigine;
                FGDestination = FGBadge.FGDestination;
                FGNegociant = FGBadge.FGNegociant;
                FGSensMouvement = FGBadge.FGSensMouvement;

                // A product is taken from the badge only when the badge allows exactly one.
                // Otherwise the site may supply one further down.
                if (FGBadge.FGBadge_Produit != null && FGBadge.FGBadge_Produit.Count == 1)
                {
                    var idFGBadge_Produit = FGBadge.FGBadge_Produit.FirstOrDefault().Id;
                    var FGBadge_Produit = Repository<FGBadge_Produit>.GetFirstOrDefault(w => w.Id == idFGBadge_Produit);
                    if (FGBadge_Produit != null)
                    {
                        FGProduit = Repository<FGProduit>.GetFirstOrDefault(w => w.Id == FGBadge_Produit.FGProduit.Id);
                    }
                }

                // The priority is badge, then vehicle, then site. For example, a badge without
                // tiers on a vehicle owned by tiers T gets T even when the site names another
                // tiers; the site is consulted only when both earlier sources are empty.
                if (FGBadge.FGTiers != null)
                {
                    FGTiers = FGBadge.FGTiers;
                }
                else if (FGVehicule != null && FGVehicule.FGTiers != null)
                {
                    FGTiers = FGVehicule.FGTiers;
                }
                else if (FGChantier != null && FGChantier.FGTiers != null)
                {
                    FGTiers = FGChantier.FGTiers;
                }

                // The carrier follows the same badge, vehicle, site priority as the tiers.
                if (FGBadge.FGTransporteur != null)
                {
                    FGTransporteur = FGBadge.FGTransporteur;
                }
                else if (FGVehicule != null && FGVehicule.FGTransporteur != null)
                {
                    FGTransporteur = FGVehicule.FGTransporteur;
                }
                else if (FGChantier != null && FGChantier.FGTransporteur != null)
                {
                    FGTransporteur = FGChantier.FGTransporteur;
                }

                // The reloaded vehicle is stored only here, after it has served as a fallback for
                // tiers and carrier.
                this.FGVehicule = FGVehicule;

                // A trailer on the badge wins outright and gives a one-item list. Otherwise every
                // trailer linked to the vehicle is listed in link order. With neither, FGRemorque
                // stays null rather than empty.
                if (FGBadge.FGRemorque != null)
                {
                    FGRemorque = new List<FGRemorque>();
                    FGRemorque.Add(FGBadge.FGRemorque);
                }
                else if (FGVehicule != null && FGVehicule.FGVehicule_Remorque != null)
                {
                    FGRemorque = new List<FGRemorque>();
                    foreach (var FGVehicule_Remorque in FGVehicule.FGVehicule_Remorque)
                    {
                        FGRemorque.Add(FGVehicule_Remorque.FGRemorque);
                    }
                }

                // Containers follow the same rule as trailers: the badge's single container first,
                // otherwise the vehicle's list, otherwise null.
                if (FGBadge.FGContainer != null)
                {
                    FGContainer = new List<FGContainer>();
                    FGContainer.Add(FGBadge.FGContainer);
                }
                else if (FGVehicule != null && FGVehicule.FGVehicule_Container != null)
                {
                    FGContainer = new List<FGContainer>();
                    foreach (var FGVehicule_Container in FGVehicule.FGVehicule_Container)
                    {
                        FGContainer.Add(FGVehicule_Container.FGContainer);
                    }
                }

                // The nine generic files are copied from the badge without any filtering or
                // lookup.
                FGFichier1 = FGBadge.FGFichier1;
                FGFichier2 = FGBadge.FGFichier2;
                FGFichier3 = FGBadge.FGFichier3;
                FGFichier4 = FGBadge.FGFichier4;
                FGFichier5 = FGBadge.FGFichier5;
                FGFichier6 = FGBadge.FGFichier6;
                FGFichier7 = FGBadge.FGFichier7;
                FGFichier8 = FGBadge.FGFichier8;
                FGFichier9 = FGBadge.FGFichier9;

                // A tournee is taken only when the badge has exactly one tournee link. Assigning
                // it goes through the FGTournee setter, which also builds FHMouvement_Commune.
                if (FGBadge.FGBadge_Tournee != null && FGBadge.FGBadge_Tournee.Count == 1)
                {
                    var idFGBadge_Tournee = FGBadge.FGBadge_Tournee.FirstOrDefault().Id;
                    var FGBadge_Tournee = Repository<FGBadge_Tournee>.GetFirstOrDefault(w => w.Id == idFGBadge_Tournee);
                    if (FGBadge_Tournee != null)
                    {
                        FGTournee = Repository<FGTournee>.GetFirstOrDefault(w => w.Id == FGBadge_Tournee.FGTournee.Id);
                    }
                }

                // Tiers-based inference runs before site-based inference, and each fills only
                // values that are still null. When both the tiers and the site have a single
                // destination, the tiers one is kept.
                if (FGTiers != null)
                {
                    if (FGDestination == null)
                    {
                        // Count == 1 is checked first and the single link is fetched afterwards. A
                        // tiers with two destinations therefore supplies none.
                        if (Repository<FGTiers_Destination>.Count(w => w.FGTiers.Id == FGTiers.Id) == 1)
                        {
                            var FGTiers_Destination = Repository<FGTiers_Destination>.GetFirstOrDefault(w => w.FGTiers.Id == FGTiers.Id);
                            if (FGTiers_Destination != null)
                            {
                                FGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == FGTiers_Destination.FGDestination.Id);
                            }
                        }
                    }
                    if (FGOrigine == null)
                    {
                        if (Repository<FGTiers_Origine>.Count(w => w.FGTiers.Id == FGTiers.Id) == 1)
                        {
                            var FGTiers_Origine = Repository<FGTiers_Origine>.GetFirstOrDefault(w => w.FGTiers.Id == FGTiers.Id);
                            if (FGTiers_Origine != null)
                            {
                                FGOrigine = Repository<FGOrigine>.GetFirstOrDefault(w => w.Id == FGTiers_Origine.FGOrigine.Id);
                            }
                        }
                    }
                }

                // Only the site, not the tiers, can supply a missing product, again only when it
                // has exactly one product link.
                if (FGChantier != null)
                {
                    if (FGDestination == null)
                    {
                        if (Repository<FGChantier_Destination>.Count(w => w.FGChantier.Id == FGChantier.Id) == 1)
                        {
                            var FGChantier_Destination = Repository<FGChantier_Destination>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id);
                            if (FGChantier_Destination != null)
                            {
                                FGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == FGChantier_Destination.FGDestination.Id);
                            }
                        }
                    }
                    if (FGOrigine == null)
                    {
                        if (Repository<FGChantier_Origine>.Count(w => w.FGChantier.Id == FGChantier.Id) == 1)
                        {
                            var FGChantier_Origine = Repository<FGChantier_Origine>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id);
                            if (FGChantier_Origine != null)
                            {
                                FGOrigine = Repository<FGOrigine>.GetFirstOrDefault(w => w.Id == FGChantier_Origine.FGOrigine.Id);
                            }
                        }
                    }
                    if (FGProduit == null)
                    {
                        if (Repository<FGChantier_Produit>.Count(w => w.FGChantier.Id == FGChantier.Id) == 1)
                        {
                            var FGChantier_Produit = Repository<FGChantier_Produit>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id);
                            if (FGChantier_Produit != null)
                            {
                                FGProduit = Repository<FGProduit>.GetFirstOrDefault(w => w.Id == FGChantier_Produit.FGProduit.Id);
                            }
                        }
                    }
                }
                // Runs even when a destination is already set. In that case the lookup is narrowed
                // to that destination, so a single match only reloads the same destination.
                // Without a destination, a single mapping supplies one. For example, product P
                // mapped to D1 on site S1 and to D2 on site S2 yields D1 when the configured site
                // is S1, while an empty site setting finds two rows and leaves the destination
                // null.
                if (FGProduit != null)
                {
                    try
                    {
                        var FGProduit_Destination_Sites = new List<FGProduit_Destination_Site>();
                        // An empty configured site Id means no site filter; otherwise only
                        // mappings for that site count.
                        if (string.IsNullOrEmpty(Parametres.V_SiteId))
                        {
                            if (FGDestination != null)
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id && w.FGDestination.Id == FGDestination.Id);
                            }
                            else
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id);
                            }
                        }
                        else
                        {
                            if (FGDestination != null)
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id && w.FGDestination.Id == FGDestination.Id && w.V_Site.Id == Parametres.V_SiteId);
                            }
                            else
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id && w.V_Site.Id == Parametres.V_SiteId);
                            }
                        }
                        // Two or more mappings are ambiguous and change nothing. Any exception in
                        // this block is swallowed, leaving the destination as it was before the
                        // block.
                        if (FGProduit_Destination_Sites != null && FGProduit_Destination_Sites.Count == 1)
                        {
                            var FGProduit_Destination_Site = FGProduit_Destination_Sites.FirstOrDefault();
                            if (FGProduit_Destination_Site != null && FGProduit_Destination_Site.FGDestination != null)
                            {
                                FGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == FGProduit_Destination_Site.FGDestination.Id);
                            }
                        }
                    }
                    catch (Exception e) { }
                }
            }
        }
        /// <summary>
        /// Takes only the vehicle and its owning tiers and carrier. Trailers, containers and every
        /// other reference stay null, unlike in the badge constructor.
        /// </summary>
        public Mouvement(FGVehicule FGVehicule)
        {
            if (FGVehicule != null)
            {
                this.FGVehicule = FGVehicule;
                this.FGTiers = FGVehicule.FGTiers;
                this.FGTransporteur = FGVehicule.FGTransporteur;
            }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Rebuilds the entity references from a stored FHMouvement. For each reference with a
        /// non-empty Id, it looks up the live entity when AvecRecherche is true, and builds a stub
        /// from the record's snapshot columns when the lookup finds nothing or was skipped. A null
        /// Id with a designation gives a stub without Id, and an empty-string Id assigns nothing.
        /// When AvecRecherche is false, a reference that is already non-null is kept, because a
        /// stub is built only while the property is still null.
        /// </summary>
        protected virtual void AffectationDonneesGestion(FHMouvement FHMouvement, bool AvecRecherche, bool MouvementManuel = false)
        {
            if (FHMouvement != null)
            {
                // The badge stub carries only the Id.
                if (FHMouvement.FGBadge_Id != null && FHMouvement.FGBadge_Id.Length > 0)
                {
                    if (AvecRecherche)
                    {
                        FGBadge = Repository<FGBadge>.GetFirstOrDefault(w => w.Id == FHMouvement.FGBadge_Id);
                    }
                    if (FGBadge == null)
                    {
                        FGBadge = new FGBadge { Id = FHMouvement.FGBadge_Id };
                    }
                }
                // Three cases on the stored Id: null with a designation gives a stub without Id,
                // an empty string leaves FGChantier unchanged, and any other value leads to a
                // lookup or a stub.
                if (FHMouvement.FGChantier_Id != null)
                {
                    if (FHMouvement.FGChantier_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGChantier = Repository<FGChantier>.GetFirstOrDefault(w => w.Id == FHMouvement.FGChantier_Id);
                        }
                        // The stub rebuilds the site with its country and site type from the
                        // snapshot columns, so the stored values are used when the site is not
                        // found.
                        if (FGChantier == null)
                        {
                            FGChantier = new FGChantier
                            {
                                Id = FHMouvement.FGChantier_Id,
                                Designation = FHMouvement.FGChantier_Designation,
                                Adresse1 = FHMouvement.FGChantier_Adresse1,
                                Adresse2 = FHMouvement.FGChantier_Adresse2,
                                Adresse3 = FHMouvement.FGChantier_Adresse3,
                                CodePostal = FHMouvement.FGChantier_CodePostal,
                                Ville = FHMouvement.FGChantier_Ville,
                                Siret = FHMouvement.FGChantier_Siret,
                                TypeIdentification = FHMouvement.FGChantier_TypeIdentification,
                                FGPays = new FGPays
                                {
                                    Id = FHMouvement.FGChantier_FGPays_Id,
                                    Pays = FHMouvement.FGChantier_Pays
                                },
                                CodeInsee = FHMouvement.FGChantier_CodeInsee,
                                Distance = FHMouvement.FGChantier_Distance,
                                FGTypeChantier = new FGTypeChantier
                                {
                                    Id = FHMouvement.FGTypeChantier_Id,
                                    Designation = FHMouvement.FGTypeChantier_Designation
                                }
                            };
                        }
                        else if (MouvementManuel)
                        {
                            // For a manual movement, a site found in the repository has its
                            // designation, address lines, postal code, town, SIRET and
                            // identification type overwritten in memory with the record's values.
                            // Country, INSEE code and distance are left as found.
                            FGChantier.Designation = FHMouvement.FGChantier_Designation;
                            FGChantier.Adresse1 = FHMouvement.FGChantier_Adresse1;
                            FGChantier.Adresse2 = FHMouvement.FGChantier_Adresse2;
                            FGChantier.Adresse3 = FHMouvement.FGChantier_Adresse3;
                            FGChantier.CodePostal = FHMouvement.FGChantier_CodePostal;
                            FGChantier.Ville = FHMouvement.FGChantier_Ville;
                            FGChantier.Siret = FHMouvement.FGChantier_Siret;
                            FGChantier.TypeIdentification = FHMouvement.FGChantier_TypeIdentification;
                        }
                    }
                }
                else if (FHMouvement.FGChantier_Designation != null && FHMouvement.FGChantier_Designation.Length > 0)
                {
                    // Designation-only variant: the same snapshot values with a null Id and
                    // without a site type.
                    FGChantier = new FGChantier
                    {
                        Id = FHMouvement.FGChantier_Id,
                        Designation = FHMouvement.FGChantier_Designation,
                        Adresse1 = FHMouvement.FGChantier_Adresse1,
                        Adresse2 = FHMouvement.FGChantier_Adresse2,
                        Adresse3 = FHMouvement.FGChantier_Adresse3,
                        CodePostal = FHMouvement.FGChantier_CodePostal,
                        Ville = FHMouvement.FGChantier_Ville,
                        Siret = FHMouvement.FGChantier_Siret,
                        TypeIdentification = FHMouvement.FGChantier_TypeIdentification,
                        CodeInsee = FHMouvement.FGChantier_CodeInsee,
                        Distance = FHMouvement.FGChantier_Distance,
                        FGPays = new FGPays
                        {
                            Id = FHMouvement.FGChantier_FGPays_Id,
                            Pays = FHMouvement.FGChantier_Pays
                        }
                    };
                }
                // An order stub holds only the Id.
                if (FHMouvement.FGCommande_Id != null && FHMouvement.FGCommande_Id.Length > 0)
                {
                    if (AvecRecherche)
                    {
                        FGCommande = Repository<FGCommande>.GetFirstOrDefault(w => w.Id == FHMouvement.FGCommande_Id);
                    }
                    if (FGCommande == null)
                    {
                        FGCommande = new FGCommande { Id = FHMouvement.FGCommande_Id };
                    }
                }

                // Any tournee assigned here goes through the FGTournee setter, so a lookup result
                // or a stub also triggers the commune query on its Id.
                if (FHMouvement.FGTournee_Id != null)
                {
                    if (FHMouvement.FGTournee_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGTournee = Repository<FGTournee>.GetFirstOrDefault(w => w.Id == FHMouvement.FGTournee_Id);
                        }
                        if (FGTournee == null)
                        {
                            FGTournee = new FGTournee
                            {
                                Id = FHMouvement.FGTournee_Id,
                                Designation = FHMouvement.FGTournee_Designation
                            };
                        }
                    }
                }
                else if (FHMouvement.FGTournee_Designation != null && FHMouvement.FGTournee_Designation.Length > 0)
                {
                    FGTournee = new FGTournee
                    {
                        Id = FHMouvement.FGTournee_Id,
                        Designation = FHMouvement.FGTournee_Designation
                    };
                }

                // The nine generic files follow the same three-way rule, each stub holding only an
                // Id and a designation.
                if (FHMouvement.FGFichier1_Id != null)
                {
                    if (FHMouvement.FGFichier1_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier1 = Repository<FGFichier1>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier1_Id);
                        }
                        if (FGFichier1 == null)
                        {
                            FGFichier1 = new FGFichier1 { Id = FHMouvement.FGFichier1_Id, Designation = FHMouvement.FGFichier1_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier1_Designation != null && FHMouvement.FGFichier1_Designation.Length > 0)
                {
                    FGFichier1 = new FGFichier1 { Id = FHMouvement.FGFichier1_Id, Designation = FHMouvement.FGFichier1_Designation };
                }
                if (FHMouvement.FGFichier2_Id != null)
                {
                    if (FHMouvement.FGFichier2_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier2 = Repository<FGFichier2>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier2_Id);
                        }
                        if (FGFichier2 == null)
                        {
                            FGFichier2 = new FGFichier2 { Id = FHMouvement.FGFichier2_Id, Designation = FHMouvement.FGFichier2_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier2_Designation != null && FHMouvement.FGFichier2_Designation.Length > 0)
                {
                    FGFichier2 = new FGFichier2 { Id = FHMouvement.FGFichier2_Id, Designation = FHMouvement.FGFichier2_Designation };
                }
                if (FHMouvement.FGFichier3_Id != null)
                {
                    if (FHMouvement.FGFichier3_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier3 = Repository<FGFichier3>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier3_Id);
                        }
                        if (FGFichier3 == null)
                        {
                            FGFichier3 = new FGFichier3 { Id = FHMouvement.FGFichier3_Id, Designation = FHMouvement.FGFichier3_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier3_Designation != null && FHMouvement.FGFichier3_Designation.Length > 0)
                {
                    FGFichier3 = new FGFichier3 { Id = FHMouvement.FGFichier3_Id, Designation = FHMouvement.FGFichier3_Designation };
                }
                if (FHMouvement.FGFichier4_Id != null)
                {
                    if (FHMouvement.FGFichier4_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier4 = Repository<FGFichier4>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier4_Id);
                        }
                        if (FGFichier4 == null)
                        {
                            FGFichier4 = new FGFichier4 { Id = FHMouvement.FGFichier4_Id, Designation = FHMouvement.FGFichier4_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier4_Designation != null && FHMouvement.FGFichier4_Designation.Length > 0)
                {
                    FGFichier4 = new FGFichier4 { Id = FHMouvement.FGFichier4_Id, Designation = FHMouvement.FGFichier4_Designation };
                }
                if (FHMouvement.FGFichier5_Id != null)
                {
                    if (FHMouvement.FGFichier5_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier5 = Repository<FGFichier5>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier5_Id);
                        }
                        if (FGFichier5 == null)
                        {
                            FGFichier5 = new FGFichier5 { Id = FHMouvement.FGFichier5_Id, Designation = FHMouvement.FGFichier5_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier5_Designation != null && FHMouvement.FGFichier5_Designation.Length > 0)
                {
                    FGFichier5 = new FGFichier5 { Id = FHMouvement.FGFichier5_Id, Designation = FHMouvement.FGFichier5_Designation };
                }
                if (FHMouvement.FGFichier6_Id != null)
                {
                    if (FHMouvement.FGFichier6_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier6 = Repository<FGFichier6>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier6_Id);
                        }
                        if (FGFichier6 == null)
                        {
                            FGFichier6 = new FGFichier6 { Id = FHMouvement.FGFichier6_Id, Designation = FHMouvement.FGFichier6_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier6_Designation != null && FHMouvement.FGFichier6_Designation.Length > 0)
                {
                    FGFichier6 = new FGFichier6 { Id = FHMouvement.FGFichier6_Id, Designation = FHMouvement.FGFichier6_Designation };
                }
                if (FHMouvement.FGFichier7_Id != null)
                {
                    if (FHMouvement.FGFichier7_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier7 = Repository<FGFichier7>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier7_Id);
                        }
                        if (FGFichier7 == null)
                        {
                            FGFichier7 = new FGFichier7 { Id = FHMouvement.FGFichier7_Id, Designation = FHMouvement.FGFichier7_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier7_Designation != null && FHMouvement.FGFichier7_Designation.Length > 0)
                {
                    FGFichier7 = new FGFichier7 { Id = FHMouvement.FGFichier7_Id, Designation = FHMouvement.FGFichier7_Designation };
                }
                if (FHMouvement.FGFichier8_Id != null)
                {
                    if (FHMouvement.FGFichier8_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier8 = Repository<FGFichier8>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier8_Id);
                        }
                        if (FGFichier8 == null)
                        {
                            FGFichier8 = new FGFichier8 { Id = FHMouvement.FGFichier8_Id, Designation = FHMouvement.FGFichier8_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier8_Designation != null && FHMouvement.FGFichier8_Designation.Length > 0)
                {
                    FGFichier8 = new FGFichier8 { Id = FHMouvement.FGFichier8_Id, Designation = FHMouvement.FGFichier8_Designation };
                }
                // The ninth file ends the run. A further file would need a property plus matching
                // branches here, in setFGFichierX, in the badge constructor, in the save copy and
                // in the reset.
                if (FHMouvement.FGFichier9_Id != null)
                {
                    if (FHMouvement.FGFichier9_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGFichier9 = Repository<FGFichier9>.GetFirstOrDefault(w => w.Id == FHMouvement.FGFichier9_Id);
                        }
                        if (FGFichier9 == null)
                        {
                            FGFichier9 = new FGFichier9 { Id = FHMouvement.FGFichier9_Id, Designation = FHMouvement.FGFichier9_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGFichier9_Designation != null && FHMouvement.FGFichier9_Designation.Length > 0)
                {
                    FGFichier9 = new FGFichier9 { Id = FHMouvement.FGFichier9_Id, Designation = FHMouvement.FGFichier9_Designation };
                }
                // The sense stub carries only the Id and designation; the stored sense value is
                // not read back here.
                if (FHMouvement.FGSensMouvement_Id != null)
                {
                    if (FHMouvement.FGSensMouvement_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGSensMouvement = Repository<FGSensMouvement>.GetFirstOrDefault(w => w.Id == FHMouvement.FGSensMouvement_Id);
                        }
                        if (FGSensMouvement == null)
                        {
                            FGSensMouvement = new FGSensMouvement { Id = FHMouvement.FGSensMouvement_Id, Designation = FHMouvement.FGSensMouvement_Designation };
                        }
                    }
                }
                else if (FHMouvement.FGSensMouvement_Designation != null && FHMouvement.FGSensMouvement_Designation.Length > 0)
                {
                    FGSensMouvement = new FGSensMouvement { Id = FHMouvement.FGSensMouvement_Id, Designation = FHMouvement.FGSensMouvement_Designation };
                }
                // The trader stub restores the receipt number, its due date, department and
                // exemption as well as the address, country and trader type.
                if (FHMouvement.FGNegociant_Id != null)
                {
                    if (FHMouvement.FGNegociant_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGNegociant = Repository<FGNegociant>.GetFirstOrDefault(w => w.Id == FHMouvement.FGNegociant_Id);
                        }
                        if (FGNegociant == null)
                        {
                            FGNegociant = new FGNegociant
                            {
                                Id = FHMouvement.FGNegociant_Id,
                                Designation = FHMouvement.FGNegociant_Designation,
                                Adresse1 = FHMouvement.FGNegociant_Adresse1,
                                Adresse2 = FHMouvement.FGNegociant_Adresse2,
                                Adresse3 = FHMouvement.FGNegociant_Adresse3,
                                CodePostal = FHMouvement.FGNegociant_CodePostal,
                                Ville = FHMouvement.FGNegociant_Ville,
                                Siret = FHMouvement.FGNegociant_Siret,
                                TypeIdentification = FHMouvement.FGNegociant_TypeIdentification,
                                Recepisse = FHMouvement.FGNegociant_Recepisse,
                                DateEcheanceRecepisse = FHMouvement.FGNegociant_DateEcheanceRecepisse,
                                DepartementRecepisse = FHMouvement.FGNegociant_DepartementRecepisse,
                                ExemptionRecepisse = FHMouvement.FGNegociant_ExemptionRecepisse,
                                CodeInsee = FHMouvement.FGNegociant_CodeInsee,
                                FGPays = new FGPays
                                {
                                    Id = FHMouvement.FGNegociant_FGPays_Id,
                                    Pays = FHMouvement.FGNegociant_Pays
                                },
                                FGTypeNegociant = new FGTypeNegociant
                                {
                                    Id = FHMouvement.FGTypeNegociant_Id,
                                    Designation = FHMouvement.FGTypeNegociant_Designation
                                }
                            };
                        }
                    }
                }
                else if (FHMouvement.FGNegociant_Designation != null && FHMouvement.FGNegociant_Designation.Length > 0)
                {
                    FGNegociant = new FGNegociant
                    {
                        Id = FHMouvement.FGNegociant_Id,
                        Designation = FHMouvement.FGNegociant_Designation,
                        Adresse1 = FHMouvement.FGNegociant_Adresse1,
                        Adresse2 = FHMouvement.FGNegociant_Adresse2,
                        Adresse3 = FHMouvement.FGNegociant_Adresse3,
                        CodePostal = FHMouvement.FGNegociant_CodePostal,
                        Ville = FHMouvement.FGNegociant_Ville,
                        Siret = FHMouvement.FGNegociant_Siret,
                        TypeIdentification = FHMouvement.FGNegociant_TypeIdentification,
                        Recepisse = FHMouvement.FGNegociant_Recepisse,
                        DateEcheanceRecepisse = FHMouvement.FGNegociant_DateEcheanceRecepisse,
                        DepartementRecepisse = FHMouvement.FGNegociant_DepartementRecepisse,
                        ExemptionRecepisse = FHMouvement.FGNegociant_ExemptionRecepisse,
                        CodeInsee = FHMouvement.FGNegociant_CodeInsee,
                        FGPays = new FGPays
                        {
                            Id = FHMouvement.FGNegociant_FGPays_Id,
                            Pays = FHMouvement.FGNegociant_Pays
                        },
                        FGTypeNegociant = new FGTypeNegociant
                        {
                            Id = FHMouvement.FGTypeNegociant_Id,
                            Designation = FHMouvement.FGTypeNegociant_Designation
                        }
                    };
                }
                // Origin and destination are rebuilt with their address, SIRET, INSEE code,
                // country and type. Each sub-object is created even when its stored Id is null.
                if (FHMouvement.FGOrigine_Id != null)
                {
                    if (FHMouvement.FGOrigine_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGOrigine = Repository<FGOrigine>.GetFirstOrDefault(w => w.Id == FHMouvement.FGOrigine_Id);
                        }
                        if (FGOrigine == null)
                        {
                            FGOrigine = new FGOrigine
                            {
                                Id = FHMouvement.FGOrigine_Id,
                                Designation = FHMouvement.FGOrigine_Designation,
                                Adresse1 = FHMouvement.FGOrigine_Adresse1,
                                Adresse2 = FHMouvement.FGOrigine_Adresse2,
                                Adresse3 = FHMouvement.FGOrigine_Adresse3,
                                CodePostal = FHMouvement.FGOrigine_CodePostal,
                                Ville = FHMouvement.FGOrigine_Ville,
                                Siret = FHMouvement.FGOrigine_Siret,
                                TypeIdentification = FHMouvement.FGOrigine_TypeIdentification,
                                CodeInsee = FHMouvement.FGOrigine_CodeInsee,
                                FGPays = new FGPays
                                {
                                    Id = FHMouvement.FGOrigine_FGPays_Id,
                                    Pays = FHMouvement.FGOrigine_Pays
                                },
                                FGTypeOrigine = new FGTypeOrigine
                                {
                                    Id = FHMouvement.FGTypeOrigine_Id,
                                    Designation = FHMouvement.FGTypeOrigine_Designation
                                }
                            };
                        }
                    }
                }
                else if (FHMouvement.FGOrigine_Designation != null && FHMouvement.FGOrigine_Designation.Length > 0)
                {
                    FGOrigine = new FGOrigine
                    {
                        Id = FHMouvement.FGOrigine_Id,
                        Designation = FHMouvement.FGOrigine_Designation,
                        Adresse1 = FHMouvement.FGOrigine_Adresse1,
                        Adresse2 = FHMouvement.FGOrigine_Adresse2,
                        Adresse3 = FHMouvement.FGOrigine_Adresse3,
                        CodePostal = FHMouvement.FGOrigine_CodePostal,
                        Ville = FHMouvement.FGOrigine_Ville,
                        Siret = FHMouvement.FGOrigine_Siret,
                        TypeIdentification = FHMouvement.FGOrigine_TypeIdentification,
                        CodeInsee = FHMouvement.FGOrigine_CodeInsee,
                        FGPays = new FGPays
                        {
                            Id = FHMouvement.FGOrigine_FGPays_Id,
                            Pays = FHMouvement.FGOrigine_Pays
                        },
                        FGTypeOrigine = new FGTypeOrigine
                        {
                            Id = FHMouvement.FGTypeOrigine_Id,
                            Designation = FHMouvement.FGTypeOrigine_Designation
                        }
                    };
                }
                // Destination follows exactly the same rules as origin.
                if (FHMouvement.FGDestination_Id != null)
                {
                    if (FHMouvement.FGDestination_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == FHMouvement.FGDestination_Id);
                        }
                        if (FGDestination == null)
                        {
                            FGDestination = new FGDestination
                            {
                                Id = FHMouvement.FGDestination_Id,
                                Designation = FHMouvement.FGDestination_Designation,
                                Adresse1 = FHMouvement.FGDestination_Adresse1,
                                Adresse2 = FHMouvement.FGDestination_Adresse2,
                                Adresse3 = FHMouvement.FGDestination_Adresse3,
                                CodePostal = FHMouvement.FGDestination_CodePostal,
                                Ville = FHMouvement.FGDestination_Ville,
                                Siret = FHMouvement.FGDestination_Siret,
                                TypeIdentification = FHMouvement.FGDestination_TypeIdentification,
                                CodeInsee = FHMouvement.FGDestination_CodeInsee,
                                FGPays = new FGPays
                                {
                                    Id = FHMouvement.FGDestination_FGPays_Id,
                                    Pays = FHMouvement.FGDestination_Pays
                                },
                                FGTypeDestination = new FGTypeDestination
                                {
                                    Id = FHMouvement.FGTypeDestination_Id,
                                    Designation = FHMouvement.FGTypeDestination_Designation
                                }
                            };
                        }
                    }
                }
                else if (FHMouvement.FGDestination_Designation != null && FHMouvement.FGDestination_Designation.Length > 0)
                {
                    FGDestination = new FGDestination
                    {
                        Id = FHMouvement.FGDestination_Id,
                        Designation = FHMouvement.FGDestination_Designation,
                        Adresse1 = FHMouvement.FGDestination_Adresse1,
                        Adresse2 = FHMouvement.FGDestination_Adresse2,
                        Adresse3 = FHMouvement.FGDestination_Adresse3,
                        CodePostal = FHMouvement.FGDestination_CodePostal,
                        Ville = FHMouvement.FGDestination_Ville,
                        Siret = FHMouvement.FGDestination_Siret,
                        TypeIdentification = FHMouvement.FGDestination_TypeIdentification,
                        CodeInsee = FHMouvement.FGDestination_CodeInsee,
                        FGPays = new FGPays
                        {
                            Id = FHMouvement.FGDestination_FGPays_Id,
                            Pays = FHMouvement.FGDestination_Pays
                        },
                        FGTypeDestination = new FGTypeDestination
                        {
                            Id = FHMouvement.FGTypeDestination_Id,
                            Designation = FHMouvement.FGTypeDestination_Designation
                        }
                    };
                }
                // The product stub restores the snapshot of its ADR, waste nomenclature, UN and
                // treatment codes, product type, price and sales unit. Each code object is built
                // even when its stored Id is null.
                if (FHMouvement.FGProduit_Id != null)
                {
                    if (FHMouvement.FGProduit_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGProduit = Repository<FGProduit>.GetFirstOrDefault(w => w.Id == FHMouvement.FGProduit_Id);
                        }
                        if (FGProduit == null)
                        {
                            FGProduit = new FGProduit
                            {
                                Id = FHMouvement.FGProduit_Id,
                                Designation = FHMouvement.FGProduit_Designation,
                                DesignationComp1 = FHMouvement.FGProduit_DesignationComp1,
                                DesignationComp2 = FHMouvement.FGProduit_DesignationComp2,
                                DesignationComp3 = FHMouvement.FGProduit_DesignationComp3,
                                PolluantOrganiquePersistant = FHMouvement.FGProduit_PolluantOrganiquePersistant,
                                Consistance = FHMouvement.FGProduit_Consistance,
                                FGCodeADR = new FGCodeADR
                                {
                                    Id = FHMouvement.FGCodeADR_Id,
                                    Designation = FHMouvement.FGCodeADR_Designation
                                },
                                FGCodeNomenclatureDechet = new FGCodeNomenclatureDechet
                                {
                                    Id = FHMouvement.FGCodeNomenclatureDechet_Id,
                                    Designation = FHMouvement.FGCodeNomenclatureDechet_Designation
                                },
                                FGCodeONU = new FGCodeONU
                                {
                                    Id = FHMouvement.FGCodeONU_Id,
                                    Designation = FHMouvement.FGCodeONU_Designation
                                },
                                FGCodeTraitementDechet = new FGCodeTraitementDechet
                                {
                                    Id = FHMouvement.FGCodeTraitementDechet_Id,
                                    Designation = FHMouvement.FGCodeTraitementDechet_Designation,
                                    Qualification = FHMouvement.FGCodeTraitementDechet_Qualification
                                },
                                FGTypeProduit = new FGTypeProduit
                                {
                                    Id = FHMouvement.FGTypeProduit_Id,
                                    Designation = FHMouvement.FGTypeProduit_Designation
                                },
                                Prix = FHMouvement.FGProduit_Prix,
                                UniteVente = FHMouvement.FGProduit_UniteVente
                            };
                        }
                    }
                }
                else if (FHMouvement.FGProduit_Designation != null && FHMouvement.FGProduit_Designation.Length > 0)
                {
                    FGProduit = new FGProduit
                    {
                        Id = FHMouvement.FGProduit_Id,
                        Designation = FHMouvement.FGProduit_Designation,
                        DesignationComp1 = FHMouvement.FGProduit_DesignationComp1,
                        DesignationComp2 = FHMouvement.FGProduit_DesignationComp2,
                        DesignationComp3 = FHMouvement.FGProduit_DesignationComp3,
                        PolluantOrganiquePersistant = FHMouvement.FGProduit_PolluantOrganiquePersistant,
                        Consistance = FHMouvement.FGProduit_Consistance,
                        FGCodeADR = new FGCodeADR
                        {
                            Id = FHMouvement.FGCodeADR_Id,
                            Designation = FHMouvement.FGCodeADR_Designation
                        },
                        FGCodeNomenclatureDechet = new FGCodeNomenclatureDechet
                        {
                            Id = FHMouvement.FGCodeNomenclatureDechet_Id,
                            Designation = FHMouvement.FGCodeNomenclatureDechet_Designation
                        },
                        FGCodeONU = new FGCodeONU
                        {
                            Id = FHMouvement.FGCodeONU_Id,
                            Designation = FHMouvement.FGCodeONU_Designation
                        },
                        FGCodeTraitementDechet = new FGCodeTraitementDechet
                        {
                            Id = FHMouvement.FGCodeTraitementDechet_Id,
                            Designation = FHMouvement.FGCodeTraitementDechet_Designation,
                            Qualification = FHMouvement.FGCodeTraitementDechet_Qualification
                        },
                        FGTypeProduit = new FGTypeProduit
                        {
                            Id = FHMouvement.FGTypeProduit_Id,
                            Designation = FHMouvement.FGTypeProduit_Designation
                        },
                        Prix = FHMouvement.FGProduit_Prix,
                        UniteVente = FHMouvement.FGProduit_UniteVente
                    };
                }
                // For a non-manual movement the trailer rows are reloaded from the repository into
                // the record itself, replacing the list it carried. A manual movement keeps the
                // rows already present on the record.
                if (!MouvementManuel)
                {
                    FHMouvement.FHMouvement_Remorque = Repository<FHMouvement_Remorque>.Get(w => w.FHMouvement.Id == FHMouvement.Id);
                }
                // The rows are copied into a new list, so adding to or removing from the record's
                // list later does not change this one.
                if (FHMouvement.FHMouvement_Remorque != null)
                {
                    this.FHMouvement_Remorque = FHMouvement.FHMouvement_Remorque.ToList();
                    // Only manual movements rebuild FGRemorque from the rows; for other movements
                    // FGRemorque keeps its current value. Each row is resolved by its trailer Id
                    // or, when not found, becomes an active stub carrying its trailer type.
                    if (MouvementManuel && FHMouvement.FHMouvement_Remorque.Count > 0)
                    {
                        FGRemorque = new List<FGRemorque>();
                        foreach (var FHMouvement_Remorque in FHMouvement.FHMouvement_Remorque)
                        {
                            // This local has the same name as the list property, which is why the
                            // add below goes through this.FGRemorque.
                            FGRemorque FGRemorque = null;
                            if (AvecRecherche)
                            {
                                FGRemorque = Repository<FGRemorque>.GetFirstOrDefault(w => w.Id == FHMouvement_Remorque.FGRemorque_Id);
                            }
                            if (FGRemorque == null)
                            {
                                FGRemorque = new FGRemorque { Id = FHMouvement_Remorque.FGRemorque_Id, Actif = true, FGTypeRemorque = new FGTypeRemorque { Id = FHMouvement_Remorque.FGTypeRemorque_Id, Designation = FHMouvement_Remorque.FGTypeRemorque_Designation } };
                            }
                            this.FGRemorque.Add(FGRemorque);
                        }
                    }
                }

                // Containers repeat the trailer logic: reload the rows unless manual, copy them,
                // and rebuild FGContainer only for manual movements.
                if (!MouvementManuel)
                {
                    FHMouvement.FHMouvement_Container = Repository<FHMouvement_Container>.Get(w => w.FHMouvement.Id == FHMouvement.Id);
                }
                if (FHMouvement.FHMouvement_Container != null)
                {
                    this.FHMouvement_Container = FHMouvement.FHMouvement_Container.ToList();
                    if (MouvementManuel && FHMouvement.FHMouvement_Container.Count > 0)
                    {
                        FGContainer = new List<FGContainer>();
                        foreach (var FHMouvement_Container in FHMouvement.FHMouvement_Container)
                        {
                            FGContainer FGContainer = null;
                            if (AvecRecherche)
                            {
                                FGContainer = Repository<FGContainer>.GetFirstOrDefault(w => w.Id == FHMouvement_Container.FGContainer_Id);
                            }
                            if (FGContainer == null)
                            {
                                FGContainer = new FGContainer { Id = FHMouvement_Container.FGContainer_Id, Actif = true, FGTypeContainer = new FGTypeContainer { Id = FHMouvement_Container.FGTypeContainer_Id, Designation = FHMouvement_Container.FGTypeContainer_Designation } };
                            }
                            this.FGContainer.Add(FGContainer);
                        }
                    }
                }
                // The tiers is rebuilt only after origin, destination and product, which has no
                // effect here because none of the earlier blocks reads it.
                if (FHMouvement.FGTiers_Id != null)
                {
                    if (FHMouvement.FGTiers_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGTiers = Repository<FGTiers>.GetFirstOrDefault(w => w.Id == FHMouvement.FGTiers_Id);
                        }
                        if (FGTiers == null)
                        {
                            FGTiers = new FGTiers
                            {
                                Id = FHMouvement.FGTiers_Id,
                                Designation = FHMouvement.FGTiers_Designation,
                                Adresse1 = FHMouvement.FGTiers_Adresse1,
                                Adresse2 = FHMouvement.FGTiers_Adresse2,
                                Adresse3 = FHMouvement.FGTiers_Adresse3,
                                CodePostal = FHMouvement.FGTiers_CodePostal,
                                Ville = FHMouvement.FGTiers_Ville,
                                Siret = FHMouvement.FGTiers_Siret,
                                TypeIdentification = FHMouvement.FGTiers_TypeIdentification,
                                CodeInsee = FHMouvement.FGTiers_CodeInsee,
                                FGPays = new FGPays
                                {
                                    Id = FHMouvement.FGTiers_FGPays_Id,
                                    Pays = FHMouvement.FGTiers_Pays
                                },
                                FGTypeTiers = new FGTypeTiers
                                {
                                    Id = FHMouvement.FGTypeTiers_Id,
                                    Designation = FHMouvement.FGTypeTiers_Designation
                                }
                            };
                        }
                        else if (MouvementManuel)
                        {
                            // As for the site, a manual movement pushes the stored designation,
                            // address, SIRET and identification type onto the tiers found in the
                            // repository; country, INSEE code and type stay as found.
                            FGTiers.Designation = FHMouvement.FGTiers_Designation;
                            FGTiers.Adresse1 = FHMouvement.FGTiers_Adresse1;
                            FGTiers.Adresse2 = FHMouvement.FGTiers_Adresse2;
                            FGTiers.Adresse3 = FHMouvement.FGTiers_Adresse3;
                            FGTiers.CodePostal = FHMouvement.FGTiers_CodePostal;
                            FGTiers.Ville = FHMouvement.FGTiers_Ville;
                            FGTiers.Siret = FHMouvement.FGTiers_Siret;
                            FGTiers.TypeIdentification = FHMouvement.FGTiers_TypeIdentification;
                        }
                    }
                }
                else if (FHMouvement.FGTiers_Designation != null && FHMouvement.FGTiers_Designation.Length > 0)
                {
                    FGTiers = new FGTiers
                    {
                        Id = FHMouvement.FGTiers_Id,
                        Designation = FHMouvement.FGTiers_Designation,
                        Adresse1 = FHMouvement.FGTiers_Adresse1,
                        Adresse2 = FHMouvement.FGTiers_Adresse2,
                        Adresse3 = FHMouvement.FGTiers_Adresse3,
                        CodePostal = FHMouvement.FGTiers_CodePostal,
                        Ville = FHMouvement.FGTiers_Ville,
                        Siret = FHMouvement.FGTiers_Siret,
                        TypeIdentification = FHMouvement.FGTiers_TypeIdentification,
                        CodeInsee = FHMouvement.FGTiers_CodeInsee,
                        FGPays = new FGPays
                        {
                            Id = FHMouvement.FGTiers_FGPays_Id,
                            Pays = FHMouvement.FGTiers_Pays
                        },
                        FGTypeTiers = new FGTypeTiers
                        {
                            Id = FHMouvement.FGTypeTiers_Id,
                            Designation = FHMouvement.FGTypeTiers_Designation
                        }
                    };
                }
                // The carrier stub restores receipt data, SIREN, transport mode and country, and
                // its type only when the Id is non-empty.
                if (FHMouvement.FGTransporteur_Id != null)
                {
                    if (FHMouvement.FGTransporteur_Id.Length > 0)
                    {
                        if (AvecRecherche)
                        {
                            FGTransporteur = Repository<FGTransporteur>.GetFirstOrDefault(w => w.Id == FHMouvement.FGTransporteur_Id);
                        }
                        if (FGTransporteur == null)
                        {
                            FGTransporteur = new FGTransporteur
                            {
                                Id = FHMouvement.FGTransporteur_Id,
                                Designation = FHMouvement.FGTransporteur_Designation,
                                Adresse1 = FHMouvement.FGTransporteur_Adresse1,
                                Adresse2 = FHMouvement.FGTransporteur_Adresse2,
                                Adresse3 = FHMouvement.FGTransporteur_Adresse3,
                                CodePostal = FHMouvement.FGTransporteur_CodePostal,
                                Ville = FHMouvement.FGTransporteur_Ville,
                                DateEcheanceRecepisse = FHMouvement.FGTransporteur_DateEcheanceRecepisse,
                                Recepisse = FHMouvement.FGTransporteur_Recepisse,
                                Siren = FHMouvement.FGTransporteur_Siren,
                                TypeIdentification = FHMouvement.FGTransporteur_TypeIdentification,
                                DepartementRecepisse = FHMouvement.FGTransporteur_DepartementRecepisse,
                                ExemptionRecepisse = FHMouvement.FGTransporteur_ExemptionRecepisse,
                                ModeTransport = FHMouvement.FGTransporteur_ModeTransport,
                                FGPays = new FGPays
                                {
                                    Id = FHMouvement.FGTransporteur_FGPays_Id,
                                    Pays = FHMouvement.FGTransporteur_Pays
                                },
                                FGTypeTransporteur = new FGTypeTransporteur
                                {
                                    Id = FHMouvement.FGTypeTransporteur_Id,
                                    Designation = FHMouvement.FGTypeTransporteur_Designation
                                }
                            };
                        }
                    }
                }
                else if (FHMouvement.FGTransporteur_Designation != null && FHMouvement.FGTransporteur_Designation.Length > 0)
                {
                    FGTransporteur = new FGTransporteur
                    {
                        Id = FHMouvement.FGTransporteur_Id,
                        Designation = FHMouvement.FGTransporteur_Designation,
                        Adresse1 = FHMouvement.FGTransporteur_Adresse1,
                        Adresse2 = FHMouvement.FGTransporteur_Adresse2,
                        Adresse3 = FHMouvement.FGTransporteur_Adresse3,
                        CodePostal = FHMouvement.FGTransporteur_CodePostal,
                        Ville = FHMouvement.FGTransporteur_Ville,
                        DateEcheanceRecepisse = FHMouvement.FGTransporteur_DateEcheanceRecepisse,
                        Recepisse = FHMouvement.FGTransporteur_Recepisse,
                        Siren = FHMouvement.FGTransporteur_Siren,
                        TypeIdentification = FHMouvement.FGTransporteur_TypeIdentification,
                        DepartementRecepisse = FHMouvement.FGTransporteur_DepartementRecepisse,
                        ExemptionRecepisse = FHMouvement.FGTransporteur_ExemptionRecepisse,
                        ModeTransport = FHMouvement.FGTransporteur_ModeTransport,
                        FGPays = new FGPays
                        {
                            Id = FHMouvement.FGTransporteur_FGPays_Id,
                            Pays = FHMouvement.FGTransporteur_Pays
                        }
                    };
                }
                // A vehicle is rebuilt only from a non-empty Id; there is no designation-only
                // variant.
                if (FHMouvement.FGVehicule_Id != null && FHMouvement.FGVehicule_Id.Length > 0)
                {
                    if (AvecRecherche)
                    {
                        FGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == FHMouvement.FGVehicule_Id);
                    }
                    if (FGVehicule == null)
                    {
                        // The stored container acceptance is nullable, and null is read as false
                        // in the stub's vehicle type.
                        FGVehicule = new FGVehicule
                        {
                            Id = FHMouvement.FGVehicule_Id,
                            FGTypeVehicule = new FGTypeVehicule
                            {
                                Id = FHMouvement.FGTypeVehicule_Id,
                                Designation = FHMouvement.FGTypeVehicule_Designation,
                                ContainerAccepte = (FHMouvement.FGTypeVehicule_ContainerAccepte == null) ? false : (bool)FHMouvement.FGTypeVehicule_ContainerAccepte
                            }
                        };
                    }
                }
                // A CAP stub holds the Id and designation.
                if (FHMouvement.FGCAP_Id != null && FHMouvement.FGCAP_Id.Length > 0)
                {
                    if (AvecRecherche)
                    {
                        FGCAP = Repository<FGCAP>.GetFirstOrDefault(w => w.Id == FHMouvement.FGCAP_Id);
                    }
                    if (FGCAP == null)
                    {
                        FGCAP = new FGCAP
                        {
                            Id = FHMouvement.FGCAP_Id,
                            Designation = FHMouvement.FGCAP_Designation
                        };
                    }
                }
                // Requires both the stored CAP and product Ids. The stub links the FGCAP and
                // FGProduit already rebuilt above, so this block has to stay after them; the
                // stored NoFID is used only in the stub.
                if (FHMouvement.FGCAP_Id != null && FHMouvement.FGProduit_Id != null && FHMouvement.FGCAP_Id.Length > 0 && FHMouvement.FGProduit_Id.Length > 0)
                {
                    if (AvecRecherche)
                    {
                        FGCAP_Produit = Repository<FGCAP_Produit>.GetFirstOrDefault(w => w.FGCAP.Id == FHMouvement.FGCAP_Id && w.FGProduit.Id == FHMouvement.FGProduit_Id);
                    }
                    if (FGCAP_Produit == null)
                    {
                        FGCAP_Produit = new FGCAP_Produit
                        {
                            FGCAP = FGCAP,
                            FGProduit = FGProduit,
                            NoFID = FHMouvement.FGCAP_Produit_NoFID
                        };
                    }
                }
                // The CAP/destination stub links the FGCAP and FGDestination rebuilt above.
                if (FHMouvement.FGCAP_Id != null && FHMouvement.FGDestination_Id != null && FHMouvement.FGCAP_Id.Length > 0 && FHMouvement.FGDestination_Id.Length > 0)
                {
                    if (AvecRecherche)
                    {
                        FGCAP_Destination = Repository<FGCAP_Destination>.GetFirstOrDefault(w => w.FGCAP.Id == FHMouvement.FGCAP_Id && w.FGDestination.Id == FHMouvement.FGDestination_Id);
                    }
                    if (FGCAP_Destination == null)
                    {
                        FGCAP_Destination = new FGCAP_Destination
                        {
                            FGCAP = FGCAP,
                            FGDestination = FGDestination,
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Resets the record's snapshot columns before they are rewritten, so a column whose entity
        /// is now null does not keep a value from an earlier save. It also clears the activity and
        /// the trailer and container rows, and sets Annule and Exporte to false. The record is
        /// changed in place; the ref parameter is never given a new object.
        /// </summary>
        protected virtual void InitialisationFHMouvement(ref FHMouvement FHMouvement)
        {
            if (FHMouvement != null)
            {
                FHMouvement.PAActivite = null;
                FHMouvement.Annule = false;
                FHMouvement.Exporte = false;
                FHMouvement.FGBadge_Id = null;
                FHMouvement.FGChantier_Id = null;
                FHMouvement.FGChantier_Designation = null;
                FHMouvement.FGChantier_Adresse1 = null;
                FHMouvement.FGChantier_Adresse2 = null;
                FHMouvement.FGChantier_Adresse3 = null;
                FHMouvement.FGChantier_CodePostal = null;
                FHMouvement.FGChantier_Ville = null;
                FHMouvement.FGChantier_Siret = null;
                FHMouvement.FGChantier_TypeIdentification = null;
                FHMouvement.FGChantier_FGPays_Id = null;
                FHMouvement.FGChantier_Pays = null;
                FHMouvement.FGProduit_Id = null;
                FHMouvement.FGProduit_Designation = null;
                FHMouvement.FGProduit_DesignationComp1 = null;
                FHMouvement.FGProduit_DesignationComp2 = null;
                FHMouvement.FGProduit_DesignationComp3 = null;
                FHMouvement.FGCodeADR_Id = null;
                FHMouvement.FGCodeADR_Designation = null;
                FHMouvement.FGCodeNomenclatureDechet_Id = null;
                FHMouvement.FGCodeNomenclatureDechet_Designation = null;
                FHMouvement.FGCodeONU_Id = null;
                FHMouvement.FGCodeONU_Designation = null;
                FHMouvement.FGCodeTraitementDechet_Id = null;
                FHMouvement.FGCodeTraitementDechet_Designation = null;
                FHMouvement.FGCodeTraitementDechet_Qualification = null;
                FHMouvement.FGTypeProduit_Id = null;
                FHMouvement.FGTypeProduit_Designation = null;
                FHMouvement.FGCommande_Id = null;
                FHMouvement.FGFichier1_Id = null;
                FHMouvement.FGFichier1_Designation = null;
                FHMouvement.FGFichier2_Id = null;
                FHMouvement.FGFichier2_Designation = null;
                FHMouvement.FGFichier3_Id = null;
                FHMouvement.FGFichier3_Designation = null;
                FHMouvement.FGFichier4_Id = null;
                FHMouvement.FGFichier4_Designation = null;
                FHMouvement.FGFichier5_Id = null;
                FHMouvement.FGFichier5_Designation = null;
                FHMouvement.FGFichier6_Id = null;
                FHMouvement.FGFichier6_Designation = null;
                FHMouvement.FGFichier7_Id = null;
                FHMouvement.FGFichier7_Designation = null;
                FHMouvement.FGFichier8_Id = null;
                FHMouvement.FGFichier8_Designation = null;
                FHMouvement.FGFichier9_Id = null;
                FHMouvement.FGFichier9_Designation = null;
                FHMouvement.FGOrigine_Id = null;
                FHMouvement.FGOrigine_Designation = null;
                FHMouvement.FGOrigine_Adresse1 = null;
                FHMouvement.FGOrigine_Adresse2 = null;
                FHMouvement.FGOrigine_Adresse3 = null;
                FHMouvement.FGOrigine_CodePostal = null;
                FHMouvement.FGOrigine_Ville = null;
                FHMouvement.FGOrigine_Siret = null;
                FHMouvement.FGOrigine_TypeIdentification = null;
                FHMouvement.FGOrigine_FGPays_Id = null;
                FHMouvement.FGOrigine_Pays = null;
                FHMouvement.FGTypeOrigine_Id = null;
                FHMouvement.FGTypeOrigine_Designation = null;
                FHMouvement.FGDestination_Id = null;
                FHMouvement.FGDestination_Designation = null;
                FHMouvement.FGDestination_Adresse1 = null;
                FHMouvement.FGDestination_Adresse2 = null;
                FHMouvement.FGDestination_Adresse3 = null;
                FHMouvement.FGDestination_CodePostal = null;
                FHMouvement.FGDestination_Ville = null;
                FHMouvement.FGDestination_Siret = null;
                FHMouvement.FGDestination_TypeIdentification = null;
                FHMouvement.FGDestination_FGPays_Id = null;
                FHMouvement.FGDestination_Pays = null;
                FHMouvement.FGTypeDestination_Id = null;
                FHMouvement.FGTypeDestination_Designation = null;
                FHMouvement.FGTiers_Id = null;
                FHMouvement.FGTiers_Designation = null;
                FHMouvement.FGTiers_Adresse1 = null;
                FHMouvement.FGTiers_Adresse2 = null;
                FHMouvement.FGTiers_Adresse3 = null;
                FHMouvement.FGTiers_CodePostal = null;
                FHMouvement.FGTiers_Ville = null;
                FHMouvement.FGTiers_Siret = null;
                FHMouvement.FGTiers_TypeIdentification = null;
                FHMouvement.FGTiers_FGPays_Id = null;
                FHMouvement.FGTiers_Pays = null;
                FHMouvement.FGTypeTiers_Id = null;
                FHMouvement.FGTransporteur_Id = null;
                FHMouvement.FGTransporteur_Designation = null;
                FHMouvement.FGTransporteur_Adresse1 = null;
                FHMouvement.FGTransporteur_Adresse2 = null;
                FHMouvement.FGTransporteur_Adresse3 = null;
                FHMouvement.FGTransporteur_CodePostal = null;
                FHMouvement.FGTransporteur_Ville = null;
                FHMouvement.FGTransporteur_DateEcheanceRecepisse = null;
                FHMouvement.FGTransporteur_Recepisse = null;
                FHMouvement.FGTransporteur_Siren = null;
                FHMouvement.FGTransporteur_TypeIdentification = null;
                FHMouvement.FGTransporteur_FGPays_Id = null;
                FHMouvement.FGTransporteur_Pays = null;
                FHMouvement.FGTransporteur_DepartementRecepisse = null;
                FHMouvement.FGTransporteur_ExemptionRecepisse = null;
                FHMouvement.FGTransporteur_ModeTransport = null;
                FHMouvement.FGVehicule_Id = null;
                FHMouvement.FGTypeVehicule_Id = null;
                FHMouvement.FGTypeVehicule_Designation = null;
                FHMouvement.FGTypeVehicule_ContainerAccepte = null;
                FHMouvement.FHMouvement_Remorque = null;
                FHMouvement.FHMouvement_Container = null;
                FHMouvement.FGCAP_Id = null;
                FHMouvement.FGCAP_Designation = null;
                FHMouvement.FGCAP_Produit_NoFID = null;
                // This flag is reset to false instead of null.
                FHMouvement.FGProduit_PolluantOrganiquePersistant = false;
                FHMouvement.FGProduit_Consistance = null;
                FHMouvement.FGTypeChantier_Id = null;
                FHMouvement.FGTypeChantier_Designation = null;
                FHMouvement.FGTypeTransporteur_Id = null;
                FHMouvement.FGTypeTransporteur_Designation = null;
                FHMouvement.FGNegociant_Id = null;
                FHMouvement.FGNegociant_Designation = null;
                FHMouvement.FGNegociant_Adresse1 = null;
                FHMouvement.FGNegociant_Adresse2 = null;
                FHMouvement.FGNegociant_Adresse3 = null;
                FHMouvement.FGNegociant_CodePostal = null;
                FHMouvement.FGNegociant_Ville = null;
                FHMouvement.FGNegociant_Siret = null;
                FHMouvement.FGNegociant_TypeIdentification = null;
                FHMouvement.FGNegociant_DepartementRecepisse = null;
                FHMouvement.FGNegociant_ExemptionRecepisse = null;
                FHMouvement.FGNegociant_Recepisse = null;
                FHMouvement.FGNegociant_DateEcheanceRecepisse = null;
                FHMouvement.FGNegociant_FGPays_Id = null;
                FHMouvement.FGNegociant_Pays = null;
                FHMouvement.FGTypeNegociant_Id = null;
                FHMouvement.FGTypeNegociant_Designation = null;
                FHMouvement.FGChantier_CodeInsee = null;
                FHMouvement.FGTiers_CodeInsee = null;
                FHMouvement.FGOrigine_CodeInsee = null;
                FHMouvement.FGDestination_CodeInsee = null;
                FHMouvement.FGNegociant_CodeInsee = null;
                FHMouvement.FGChantier_Distance = null;
                FHMouvement.FGSensMouvement_Id = null;
                FHMouvement.FGSensMouvement_Designation = null;
                FHMouvement.FGSensMouvement_Sens = null;
                FHMouvement.FGProduit_Prix = null;
                FHMouvement.TotalPrix = null;
                FHMouvement.FGProduit_UniteVente = null;
                FHMouvement.FGTournee_Id = null;
                FHMouvement.FGTournee_Designation = null;
            }
        }
        /// <summary>
        /// Writes the current entities into the record: clear everything, attach the activity, then
        /// copy each non-null entity's fields. Along the way it chooses the treatment code and,
        /// when no CAP is set, tries to infer one. That inference writes FGCAP, FGCAP_Produit and
        /// FGCAP_Destination on this movement, not only on the record.
        /// </summary>
        protected virtual void PreparationAvantEnregistrementEnBaseDeDonnees(workEntities PowerWeightDBEntities, ref FHMouvement FHMouvement)
        {
            if (FHMouvement != null)
            {
                // Clearing first means that every entity left null here ends up as null columns in
                // the record.
                InitialisationFHMouvement(ref FHMouvement);
                // Without a context the activity is left null; with one, it is fetched by the
                // current activity's Id through that context rather than the default one.
                if (PowerWeightDBEntities == null)
                {
                    FHMouvement.PAActivite = null;
                }
                else
                {
                    // Reading PAActivite goes through its getter, so for a non-manual movement
                    // without an assigned activity, the activity derived by GestionActivites is
                    // the one stored.
                    FHMouvement.PAActivite = Repository<PAActivite>.GetFirstOrDefault(PowerWeightDBEntities, w => w.Id == PAActivite.Id);
                }

                if (FGBadge != null)
                {
                    // Only the badge Id is kept on the record.
                    FHMouvement.FGBadge_Id = FGBadge.Id;
                }
                if (FGChantier != null)
                {
                    FHMouvement.FGChantier_Id = FGChantier.Id;
                    FHMouvement.FGChantier_Designation = FGChantier.Designation;
                    FHMouvement.FGChantier_Adresse1 = FGChantier.Adresse1;
                    FHMouvement.FGChantier_Adresse2 = FGChantier.Adresse2;
                    FHMouvement.FGChantier_Adresse3 = FGChantier.Adresse3;
                    FHMouvement.FGChantier_CodePostal = FGChantier.CodePostal;
                    FHMouvement.FGChantier_Ville = FGChantier.Ville;
                    FHMouvement.FGChantier_Siret = FGChantier.Siret;
                    FHMouvement.FGChantier_TypeIdentification = FGChantier.TypeIdentification;
                    FHMouvement.FGChantier_CodeInsee = FGChantier.CodeInsee;
                    FHMouvement.FGChantier_Distance = FGChantier.Distance;
                    // Country and site type are optional sub-objects; when they are absent, their
                    // columns stay null from the reset.
                    if (FGChantier.FGPays != null)
                    {
                        FHMouvement.FGChantier_FGPays_Id = FGChantier.FGPays.Id;
                        FHMouvement.FGChantier_Pays = FGChantier.FGPays.Pays;
                    }
                    if (FGChantier.FGTypeChantier != null)
                    {
                        FHMouvement.FGTypeChantier_Id = FGChantier.FGTypeChantier.Id;
                        FHMouvement.FGTypeChantier_Designation = FGChantier.FGTypeChantier.Designation;
                    }
                }
                // The product's own fields are copied first; its codes follow only when each code
                // object exists.
                if (FGProduit != null)
                {
                    FHMouvement.FGProduit_Id = FGProduit.Id;
                    FHMouvement.FGProduit_Designation = FGProduit.Designation;
                    FHMouvement.FGProduit_DesignationComp1 = FGProduit.DesignationComp1;
                    FHMouvement.FGProduit_DesignationComp2 = FGProduit.DesignationComp2;
                    FHMouvement.FGProduit_DesignationComp3 = FGProduit.DesignationComp3;
                    FHMouvement.FGProduit_PolluantOrganiquePersistant = FGProduit.PolluantOrganiquePersistant;
                    FHMouvement.FGProduit_Consistance = FGProduit.Consistance;
                    FHMouvement.FGProduit_Prix = FGProduit.Prix;
                    FHMouvement.FGProduit_UniteVente = FGProduit.UniteVente;

                    if (FGProduit.FGCodeADR != null)
                    {
                        FHMouvement.FGCodeADR_Id = FGProduit.FGCodeADR.Id;
                        FHMouvement.FGCodeADR_Designation = FGProduit.FGCodeADR.Designation;
                    }
                    if (FGProduit.FGCodeNomenclatureDechet != null)
                    {
                        FHMouvement.FGCodeNomenclatureDechet_Id = FGProduit.FGCodeNomenclatureDechet.Id;
                        FHMouvement.FGCodeNomenclatureDechet_Designation = FGProduit.FGCodeNomenclatureDechet.Designation;
                    }
                    if (FGProduit.FGCodeONU != null)
                    {
                        FHMouvement.FGCodeONU_Id = FGProduit.FGCodeONU.Id;
                        FHMouvement.FGCodeONU_Designation = FGProduit.FGCodeONU.Designation;
                    }
                    // Treatment code priority: the single product/destination/site mapping, then
                    // the destination's own code, then the product's. For example, product P with
                    // code C1, destination D with code C2 and one mapping for P, D and the
                    // configured site carrying C3 gives C3; without that mapping, C2; without a
                    // destination code, C1. An exception here leaves the treatment columns null.
                    try
                    {
                        FGCodeTraitementDechet FGCodeTraitementDechet = null;
                        var FGProduit_Destination_Sites = new List<FGProduit_Destination_Site>();
                        // Same site and destination filters as in the badge constructor: an empty
                        // configured site Id disables the site filter.
                        if (string.IsNullOrEmpty(Parametres.V_SiteId))
                        {
                            if (FGDestination != null)
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id && w.FGDestination.Id == FGDestination.Id);
                            }
                            else
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id);
                            }
                        }
                        else
                        {
                            if (FGDestination != null)
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id && w.FGDestination.Id == FGDestination.Id && w.V_Site.Id == Parametres.V_SiteId);
                            }
                            else
                            {
                                FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == FGProduit.Id && w.V_Site.Id == Parametres.V_SiteId);
                            }
                        }
                        // Two or more mappings, or a single mapping without a code, give no
                        // mapping code, and the destination and product fallbacks apply.
                        if (FGProduit_Destination_Sites != null && FGProduit_Destination_Sites.Count == 1)
                        {
                            var FGProduit_Destination_Site = FGProduit_Destination_Sites.FirstOrDefault();
                            if (FGProduit_Destination_Site != null && FGProduit_Destination_Site.FGCodeTraitementDechet != null)
                            {
                                FGCodeTraitementDechet = Repository<FGCodeTraitementDechet>.GetFirstOrDefault(w => w.Id == FGProduit_Destination_Site.FGCodeTraitementDechet.Id);
                            }
                        }
                        if (FGCodeTraitementDechet != null)
                        {
                            FHMouvement.FGCodeTraitementDechet_Id = FGCodeTraitementDechet.Id;
                            FHMouvement.FGCodeTraitementDechet_Designation = FGCodeTraitementDechet.Designation;
                            FHMouvement.FGCodeTraitementDechet_Qualification = FGCodeTraitementDechet.Qualification;
                        }
                        else if (FGDestination != null && FGDestination.FGCodeTraitementDechet != null)
                        {
                            FHMouvement.FGCodeTraitementDechet_Id = FGDestination.FGCodeTraitementDechet.Id;
                            FHMouvement.FGCodeTraitementDechet_Designation = FGDestination.FGCodeTraitementDechet.Designation;
                            FHMouvement.FGCodeTraitementDechet_Qualification = FGDestination.FGCodeTraitementDechet.Qualification;
                        }
                        else if (FGProduit.FGCodeTraitementDechet != null)
                        {
                            FHMouvement.FGCodeTraitementDechet_Id = FGProduit.FGCodeTraitementDechet.Id;
                            FHMouvement.FGCodeTraitementDechet_Designation = FGProduit.FGCodeTraitementDechet.Designation;
                            FHMouvement.FGCodeTraitementDechet_Qualification = FGProduit.FGCodeTraitementDechet.Qualification;
                        }
                    }
                    catch (Exception e) { }
                    if (FGProduit.FGTypeProduit != null)
                    {
                        FHMouvement.FGTypeProduit_Id = FGProduit.FGTypeProduit.Id;
                        FHMouvement.FGTypeProduit_Designation = FGProduit.FGTypeProduit.Designation;
                    }
                }
                // The tournee is stored as Id and designation; its communes are not written by
                // this method.
                if (FGTournee != null)
                {
                    FHMouvement.FGTournee_Id = FGTournee.Id;
                    FHMouvement.FGTournee_Designation = FGTournee.Designation;
                }
                if (FGCommande != null)
                {
                    FHMouvement.FGCommande_Id = FGCommande.Id;
                }
                // Each generic file is stored as Id plus designation, only when set.
                if (FGFichier1 != null)
                {
                    FHMouvement.FGFichier1_Id = FGFichier1.Id;
                    FHMouvement.FGFichier1_Designation = FGFichier1.Designation;
                }
                if (FGFichier2 != null)
                {
                    FHMouvement.FGFichier2_Id = FGFichier2.Id;
                    FHMouvement.FGFichier2_Designation = FGFichier2.Designation;
                }
                if (FGFichier3 != null)
                {
                    FHMouvement.FGFichier3_Id = FGFichier3.Id;
                    FHMouvement.FGFichier3_Designation = FGFichier3.Designation;
                }
                if (FGFichier4 != null)
                {
                    FHMouvement.FGFichier4_Id = FGFichier4.Id;
                    FHMouvement.FGFichier4_Designation = FGFichier4.Designation;
                }
                if (FGFichier5 != null)
                {
                    FHMouvement.FGFichier5_Id = FGFichier5.Id;
                    FHMouvement.FGFichier5_Designation = FGFichier5.Designation;
                }
                if (FGFichier6 != null)
                {
                    FHMouvement.FGFichier6_Id = FGFichier6.Id;
                    FHMouvement.FGFichier6_Designation = FGFichier6.Designation;
                }
                if (FGFichier7 != null)
                {
                    FHMouvement.FGFichier7_Id = FGFichier7.Id;
                    FHMouvement.FGFichier7_Designation = FGFichier7.Designation;
                }
                if (FGFichier8 != null)
                {
                    FHMouvement.FGFichier8_Id = FGFichier8.Id;
                    FHMouvement.FGFichier8_Designation = FGFichier8.Designation;
                }
                if (FGFichier9 != null)
                {
                    FHMouvement.FGFichier9_Id = FGFichier9.Id;
                    FHMouvement.FGFichier9_Designation = FGFichier9.Designation;
                }
                if (FGSensMouvement != null)
                {
                    FHMouvement.FGSensMouvement_Id = FGSensMouvement.Id;
                    FHMouvement.FGSensMouvement_Designation = FGSensMouvement.Designation;
                    // The sense value is copied together with Id and designation.
                    FHMouvement.FGSensMouvement_Sens = FGSensMouvement.Sens;
                }
                // The trader's receipt data, INSEE code, country and type are copied as a
                // snapshot.
                if (FGNegociant != null)
                {
                    FHMouvement.FGNegociant_Id = FGNegociant.Id;
                    FHMouvement.FGNegociant_Designation = FGNegociant.Designation;
                    FHMouvement.FGNegociant_Adresse1 = FGNegociant.Adresse1;
                    FHMouvement.FGNegociant_Adresse2 = FGNegociant.Adresse2;
                    FHMouvement.FGNegociant_Adresse3 = FGNegociant.Adresse3;
                    FHMouvement.FGNegociant_CodePostal = FGNegociant.CodePostal;
                    FHMouvement.FGNegociant_Ville = FGNegociant.Ville;
                    FHMouvement.FGNegociant_Siret = FGNegociant.Siret;
                    FHMouvement.FGNegociant_TypeIdentification = FGNegociant.TypeIdentification;
                    FHMouvement.FGNegociant_Recepisse = FGNegociant.Recepisse;
                    FHMouvement.FGNegociant_DateEcheanceRecepisse = FGNegociant.DateEcheanceRecepisse;
                    FHMouvement.FGNegociant_DepartementRecepisse = FGNegociant.DepartementRecepisse;
                    FHMouvement.FGNegociant_ExemptionRecepisse = FGNegociant.ExemptionRecepisse;
                    FHMouvement.FGNegociant_CodeInsee = FGNegociant.CodeInsee;
                    if (FGNegociant.FGPays != null)
                    {
                        FHMouvement.FGNegociant_FGPays_Id = FGNegociant.FGPays.Id;
                        FHMouvement.FGNegociant_Pays = FGNegociant.FGPays.Pays;
                    }
                    if (FGNegociant.FGTypeNegociant != null)
                    {
                        FHMouvement.FGTypeNegociant_Id = FGNegociant.FGTypeNegociant.Id;
                        FHMouvement.FGTypeNegociant_Designation = FGNegociant.FGTypeNegociant.Designation;
                    }
                }
                // Origin, destination and tiers are copied the same way: main fields, then country
                // and type only when those objects exist.
                if (FGOrigine != null)
                {
                    FHMouvement.FGOrigine_Id = FGOrigine.Id;
                    FHMouvement.FGOrigine_Designation = FGOrigine.Designation;
                    FHMouvement.FGOrigine_Adresse1 = FGOrigine.Adresse1;
                    FHMouvement.FGOrigine_Adresse2 = FGOrigine.Adresse2;
                    FHMouvement.FGOrigine_Adresse3 = FGOrigine.Adresse3;
                    FHMouvement.FGOrigine_CodePostal = FGOrigine.CodePostal;
                    FHMouvement.FGOrigine_Ville = FGOrigine.Ville;
                    FHMouvement.FGOrigine_Siret = FGOrigine.Siret;
                    FHMouvement.FGOrigine_TypeIdentification = FGOrigine.TypeIdentification;
                    FHMouvement.FGOrigine_CodeInsee = FGOrigine.CodeInsee;
                    if (FGOrigine.FGPays != null)
                    {
                        FHMouvement.FGOrigine_FGPays_Id = FGOrigine.FGPays.Id;
                        FHMouvement.FGOrigine_Pays = FGOrigine.FGPays.Pays;
                    }
                    if (FGOrigine.FGTypeOrigine != null)
                    {
                        FHMouvement.FGTypeOrigine_Id = FGOrigine.FGTypeOrigine.Id;
                        FHMouvement.FGTypeOrigine_Designation = FGOrigine.FGTypeOrigine.Designation;
                    }
                }
                if (FGDestination != null)
                {
                    FHMouvement.FGDestination_Id = FGDestination.Id;
                    FHMouvement.FGDestination_Designation = FGDestination.Designation;
                    FHMouvement.FGDestination_Adresse1 = FGDestination.Adresse1;
                    FHMouvement.FGDestination_Adresse2 = FGDestination.Adresse2;
                    FHMouvement.FGDestination_Adresse3 = FGDestination.Adresse3;
                    FHMouvement.FGDestination_CodePostal = FGDestination.CodePostal;
                    FHMouvement.FGDestination_Ville = FGDestination.Ville;
                    FHMouvement.FGDestination_Siret = FGDestination.Siret;
                    FHMouvement.FGDestination_TypeIdentification = FGDestination.TypeIdentification;
                    FHMouvement.FGDestination_CodeInsee = FGDestination.CodeInsee;
                    if (FGDestination.FGPays != null)
                    {
                        FHMouvement.FGDestination_FGPays_Id = FGDestination.FGPays.Id;
                        FHMouvement.FGDestination_Pays = FGDestination.FGPays.Pays;
                    }
                    if (FGDestination.FGTypeDestination != null)
                    {
                        FHMouvement.FGTypeDestination_Id = FGDestination.FGTypeDestination.Id;
                        FHMouvement.FGTypeDestination_Designation = FGDestination.FGTypeDestination.Designation;
                    }
                }
                if (FGTiers != null)
                {
                    FHMouvement.FGTiers_Id = FGTiers.Id;
                    FHMouvement.FGTiers_Designation = FGTiers.Designation;
                    FHMouvement.FGTiers_Adresse1 = FGTiers.Adresse1;
                    FHMouvement.FGTiers_Adresse2 = FGTiers.Adresse2;
                    FHMouvement.FGTiers_Adresse3 = FGTiers.Adresse3;
                    FHMouvement.FGTiers_CodePostal = FGTiers.CodePostal;
                    FHMouvement.FGTiers_Ville = FGTiers.Ville;
                    FHMouvement.FGTiers_Siret = FGTiers.Siret;
                    FHMouvement.FGTiers_TypeIdentification = FGTiers.TypeIdentification;
                    FHMouvement.FGTiers_CodeInsee = FGTiers.CodeInsee;
                    if (FGTiers.FGPays != null)
                    {
                        FHMouvement.FGTiers_FGPays_Id = FGTiers.FGPays.Id;
                        FHMouvement.FGTiers_Pays = FGTiers.FGPays.Pays;
                    }
                    if (FGTiers.FGTypeTiers != null)
                    {
                        FHMouvement.FGTypeTiers_Id = FGTiers.FGTypeTiers.Id;
                        FHMouvement.FGTypeTiers_Designation = FGTiers.FGTypeTiers.Designation;
                    }
                }
                // The carrier's receipt data, SIREN and transport mode are copied alongside the
                // address.
                if (FGTransporteur != null)
                {
                    FHMouvement.FGTransporteur_Id = FGTransporteur.Id;
                    FHMouvement.FGTransporteur_Designation = FGTransporteur.Designation;
                    FHMouvement.FGTransporteur_Adresse1 = FGTransporteur.Adresse1;
                    FHMouvement.FGTransporteur_Adresse2 = FGTransporteur.Adresse2;
                    FHMouvement.FGTransporteur_Adresse3 = FGTransporteur.Adresse3;
                    FHMouvement.FGTransporteur_CodePostal = FGTransporteur.CodePostal;
                    FHMouvement.FGTransporteur_Ville = FGTransporteur.Ville;
                    FHMouvement.FGTransporteur_DateEcheanceRecepisse = FGTransporteur.DateEcheanceRecepisse;
                    FHMouvement.FGTransporteur_Recepisse = FGTransporteur.Recepisse;
                    FHMouvement.FGTransporteur_TypeIdentification = FGTransporteur.TypeIdentification;
                    FHMouvement.FGTransporteur_Siren = FGTransporteur.Siren;
                    FHMouvement.FGTransporteur_ExemptionRecepisse = FGTransporteur.ExemptionRecepisse;
                    FHMouvement.FGTransporteur_DepartementRecepisse = FGTransporteur.DepartementRecepisse;
                    FHMouvement.FGTransporteur_ModeTransport = FGTransporteur.ModeTransport;
                    if (FGTransporteur.FGPays != null)
                    {
                        FHMouvement.FGTransporteur_FGPays_Id = FGTransporteur.FGPays.Id;
                        FHMouvement.FGTransporteur_Pays = FGTransporteur.FGPays.Pays;
                    }
                    if (FGTransporteur.FGTypeTransporteur != null)
                    {
                        FHMouvement.FGTypeTransporteur_Id = FGTransporteur.FGTypeTransporteur.Id;
                        FHMouvement.FGTypeTransporteur_Designation = FGTransporteur.FGTypeTransporteur.Designation;
                    }
                }
                // Container acceptance comes from the vehicle type; a vehicle without a type
                // leaves the three type columns null.
                if (FGVehicule != null)
                {
                    FHMouvement.FGVehicule_Id = FGVehicule.Id;
                    if (FGVehicule.FGTypeVehicule != null)
                    {
                        FHMouvement.FGTypeVehicule_Id = FGVehicule.FGTypeVehicule.Id;
                        FHMouvement.FGTypeVehicule_Designation = FGVehicule.FGTypeVehicule.Designation;
                        FHMouvement.FGTypeVehicule_ContainerAccepte = FGVehicule.FGTypeVehicule.ContainerAccepte;
                    }
                }
                // Each non-null trailer becomes a new row carrying its Id, type and tare, and null
                // items are skipped. A null list leaves the record's rows null from the reset,
                // while an empty list gives an empty row list.
                if (FGRemorque != null)
                {
                    FHMouvement.FHMouvement_Remorque = new List<FHMouvement_Remorque>();
                    foreach (var remorque in FGRemorque)
                    {
                        if (remorque != null)
                        {
                            var FHmouvementRemorque = new FHMouvement_Remorque();
                            FHmouvementRemorque.FGRemorque_Id = remorque.Id;
                            if (remorque.FGTypeRemorque != null)
                            {
                                FHmouvementRemorque.FGTypeRemorque_Id = remorque.FGTypeRemorque.Id;
                                FHmouvementRemorque.FGTypeRemorque_Designation = remorque.FGTypeRemorque.Designation;
                            }
                            FHmouvementRemorque.FGRemorque_Tare = remorque.Tare;
                            FHMouvement.FHMouvement_Remorque.Add(FHmouvementRemorque);
                        }
                    }
                }

                // Containers are written as rows exactly like trailers, each with its Id, type and
                // tare.
                if (FGContainer != null)
                {
                    FHMouvement.FHMouvement_Container = new List<FHMouvement_Container>();
                    foreach (var container in FGContainer)
                    {
                        if (container != null)
                        {
                            var FHmouvementContainer = new FHMouvement_Container();
                            FHmouvementContainer.FGContainer_Id = container.Id;
                            if (container.FGTypeContainer != null)
                            {
                                FHmouvementContainer.FGTypeContainer_Id = container.FGTypeContainer.Id;
                                FHmouvementContainer.FGTypeContainer_Designation = container.FGTypeContainer.Designation;
                            }
                            FHmouvementContainer.FGContainer_Tare = container.Tare;
                            FHMouvement.FHMouvement_Container.Add(FHmouvementContainer);
                        }
                    }
                }
                // Runs only when no CAP is set. The candidates start as the CAPs of this tiers or
                // with no tiers, are narrowed to those linked to the product, then to those linked
                // to the destination. A missing entity skips its step. Exactly one survivor
                // becomes FGCAP. For example, tiers gives {A, B, G}, product links {A, G} and
                // destination links {G}, which leaves {G}, so G is chosen.
                if (FGCAP == null)
                {
                    try
                    {
                        List<FGCAP> FGCAPs = null;
                        if (FGTiers != null)
                        {
                            FGCAPs = Repository<FGCAP>.Get(w => w.FGTiers.Id == FGTiers.Id || w.FGTiers == null);
                        }
                        if (FGProduit != null)
                        {
                            if (FGCAPs == null)
                            {
                                // With no tiers, the product's CAP links start the candidate list
                                // directly.
                                FGCAPs = Repository<FGCAP_Produit>.Get(w => w.FGProduit.Id == FGProduit.Id).Select(w => w.FGCAP).ToList();
                            }
                            else
                            {
                                var FGCAP_Produits = Repository<FGCAP_Produit>.Get(w => w.FGProduit.Id == FGProduit.Id).Select(w => w.FGCAP).ToList();
                                if (FGCAP_Produits != null)
                                {
                                    var FGCAPs_deProdduit = new List<FGCAP>();
                                    // Keeps each candidate whose Id matches a product link; the
                                    // result follows the order of the product links.
                                    foreach (var FGCAP_deProduit in FGCAP_Produits)
                                    {
                                        foreach (var FGCAP in FGCAPs)
                                        {
                                            if (FGCAP.Id == FGCAP_deProduit.Id)
                                            {
                                                FGCAPs_deProdduit.Add(FGCAP);
                                            }
                                        }
                                    }
                                    FGCAPs = FGCAPs_deProdduit;
                                }
                            }
                        }
                        if (FGDestination != null)
                        {
                            if (FGCAPs == null)
                            {
                                // With neither tiers nor product, the destination's CAP links
                                // alone form the candidates.
                                FGCAPs = Repository<FGCAP_Destination>.Get(w => w.FGDestination.Id == FGDestination.Id).Select(w => w.FGCAP).ToList();
                            }
                            else
                            {
                                var FGCAP_Destinations = Repository<FGCAP_Destination>.Get(w => w.FGDestination.Id == FGDestination.Id).Select(w => w.FGCAP).ToList();
                                if (FGCAP_Destinations != null)
                                {
                                    var FGCAPs_deDestination = new List<FGCAP>();
                                    foreach (var FGCAP_deDestination in FGCAP_Destinations)
                                    {
                                        foreach (var FGCAP in FGCAPs)
                                        {
                                            if (FGCAP.Id == FGCAP_deDestination.Id)
                                            {
                                                FGCAPs_deDestination.Add(FGCAP);
                                            }
                                        }
                                    }
                                    FGCAPs = FGCAPs_deDestination;
                                }
                            }
                        }
                        // Zero or several candidates leave FGCAP null, and the record's CAP
                        // columns stay null.
                        if (FGCAPs != null && FGCAPs.Count == 1)
                        {
                            // The chosen CAP then looks for its product and destination links,
                            // each taken only when exactly one exists. Each lookup has its own
                            // try, so a failure in one does not stop the other.
                            FGCAP = FGCAPs.FirstOrDefault();
                            try
                            {
                                if (FGCAP != null && FGProduit != null)
                                {
                                    var FGCAP_Produits = Repository<FGCAP_Produit>.Get(w => w.FGProduit.Id == FGProduit.Id && w.FGCAP.Id == FGCAP.Id);
                                    if (FGCAP_Produits != null && FGCAP_Produits.Count == 1)
                                    {
                                        FGCAP_Produit = FGCAP_Produits.FirstOrDefault();
                                    }
                                }
                            }
                            catch (Exception e) { }
                            try
                            {
                                if (FGCAP != null && FGDestination != null)
                                {
                                    var FGCAP_Destinations = Repository<FGCAP_Destination>.Get(w => w.FGDestination.Id == FGDestination.Id && w.FGCAP.Id == FGCAP.Id);
                                    if (FGCAP_Destinations != null && FGCAP_Destinations.Count == 1)
                                    {
                                        FGCAP_Destination = FGCAP_Destinations.FirstOrDefault();
                                    }
                                }
                            }
                            catch (Exception e) { }
                        }
                    }
                    catch (Exception e) { }
                }
                // Uses the CAP that was set before this method or was just inferred.
                if (FGCAP != null)
                {
                    FHMouvement.FGCAP_Id = FGCAP.Id;
                    FHMouvement.FGCAP_Designation = FGCAP.Designation;
                }
                if (FGCAP_Produit != null)
                {
                    FHMouvement.FGCAP_Produit_NoFID = FGCAP_Produit.NoFID;
                }
            }
        }

        /// <summary>
        /// Resolves an activity from input and puts it on the badge, creating an empty badge when
        /// there is none. Returns true only when an active activity is found. In list mode the
        /// input is compared with each activity's CalcReference ignoring case and surrounding
        /// spaces; otherwise it is used as an Id with surrounding whitespace trimmed. Lookup errors
        /// are logged as database events and treated as not found.
        /// </summary>
        public bool setPAActivite(string Saisie, bool GestionListe)
        {
            bool Valide = false;
            PAActivite lPAActivite = null;
            try
            {
                if (GestionListe)
                {
                    // Scans every activity row and stops at the first reference match. That row is
                    // fetched again with the Actif filter, so an inactive first match ends the
                    // search with nothing even when a later active row has the same reference.
                    foreach (var item in Repository<PAActivite>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lPAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lPAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Saisie.Trim() && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }

            if (lPAActivite != null && lPAActivite.Actif)
            {
                if (FGBadge == null)
                {
                    FGBadge = new FGBadge();
                }
                // The activity goes on the badge, not on this movement's PAActivite.
                FGBadge.PAActivite = lPAActivite;
                Valide = true;
            }

            // Whatever the result, the configured default activity is assigned when the getter
            // returns null. For a non-manual movement for which GestionActivites derives an
            // activity, no default is applied.
            if (PAActivite == null)
            {
                PAActivite = Repository<PAActivite>.GetFirstOrDefault(w => w.Id == Parametres.ActiviteParDefautId);
            }
            return Valide;
        }

        /// <summary>
        /// Resolves a product from input, then discards it when a rule rejects it: the activity
        /// mode check and the allowed lists of the current tiers, site and badge. A surviving
        /// product is assigned only when it fits the current CAP, and it may then fill origin,
        /// destination and FGCAP_Produit. When nothing survives and SaisieLibre is true, a free
        /// product holding the input as designation is assigned instead. Returns whether a product
        /// was assigned.
        /// </summary>
        public bool setFGProduit(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGProduit lFGProduit = null;
            try
            {
                if (GestionListe)
                {
                    // Same list-mode matching as for activities: case and surrounding spaces are
                    // ignored, and the first reference match decides.
                    foreach (var item in Repository<FGProduit>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGProduit = Repository<FGProduit>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    // In Id mode the input is compared as given, without trimming, unlike
                    // setPAActivite.
                    lFGProduit = Repository<FGProduit>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
                // In activity mode 1 the product's type must carry an active activity; a product
                // without a type is rejected.
                if (Parametres.ModeFonctionnementActivite == 1 && lFGProduit != null)
                {
                    var activiteFound = false;
                    if (lFGProduit != null && lFGProduit.FGTypeProduit != null)
                    {
                        var fGTypeProduit = Repository<FGTypeProduit>.GetFirstOrDefault(w => w.Id == lFGProduit.FGTypeProduit.Id);
                        if (fGTypeProduit.PAActivite != null && fGTypeProduit.PAActivite.Actif)
                        {
                            activiteFound = true;
                        }
                    }
                    if (!activiteFound)
                    {
                        lFGProduit = null;
                    }
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            // A tiers without product links allows every product; once it has at least one, the
            // product must be among them. For example, tiers T linked to P1 and P2 accepts P1 but
            // rejects P3, while a tiers without links accepts P3. The site and badge checks below
            // apply the same rule, and all three must pass.
            if (FGTiers != null && lFGProduit != null)
            {
                try
                {
                    if (Repository<FGTiers_Produit>.Count(w => w.FGTiers.Id == FGTiers.Id) > 0)
                    {
                        var FGTiers_Produit = Repository<FGTiers_Produit>.GetFirstOrDefault(w => w.FGTiers.Id == FGTiers.Id && w.FGProduit.Id == lFGProduit.Id);
                        if (FGTiers_Produit == null)
                        {
                            lFGProduit = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            if (FGChantier != null && lFGProduit != null)
            {
                try
                {
                    if (Repository<FGChantier_Produit>.Count(w => w.FGChantier.Id == FGChantier.Id) > 0)
                    {
                        var FGChantier_Produit = Repository<FGChantier_Produit>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id && w.FGProduit.Id == lFGProduit.Id);
                        if (FGChantier_Produit == null)
                        {
                            lFGProduit = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            // The badge restriction works the same way, keyed on the badge Id, including for a
            // badge created empty by setPAActivite.
            if (FGBadge != null && lFGProduit != null)
            {
                try
                {
                    if (Repository<FGBadge_Produit>.Count(w => w.FGBadge.Id == FGBadge.Id) > 0)
                    {
                        var FGBadge_Produit = Repository<FGBadge_Produit>.GetFirstOrDefault(w => w.FGBadge.Id == FGBadge.Id && w.FGProduit.Id == lFGProduit.Id);
                        if (FGBadge_Produit == null)
                        {
                            lFGProduit = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            // A rejected product is null at this point, so SaisieLibre can still turn the raw
            // input into a free product.
            if (lFGProduit != null)
            {
                if (lFGProduit.Actif)
                {
                    var CAPProduitOk = true;
                    // With a CAP already chosen, the product must be linked to it. An unlinked
                    // product is refused only while that CAP exists in the repository, so a
                    // free-text CAP whose Id is unknown does not block the product.
                    if (FGCAP != null)
                    {
                        var FGCAP_Produit = Repository<FGCAP_Produit>.GetFirstOrDefault(w => w.FGProduit.Id == lFGProduit.Id && w.FGCAP.Id == FGCAP.Id);
                        if (FGCAP_Produit != null)
                        {
                            // When the CAP's destination equals the current one and no origin is
                            // set, the CAP's origin fills it; the second test fills the
                            // destination from the origin in the same way. Both copy from the CAP
                            // as held, so the value may be null.
                            if (FGCAP.FGDestination != null && FGDestination != null && FGCAP.FGDestination.Id == FGDestination.Id && FGOrigine == null)
                            {
                                FGOrigine = FGCAP.FGOrigine;
                            }
                            if (FGCAP.FGOrigine != null && FGOrigine != null && FGCAP.FGOrigine.Id == FGOrigine.Id && FGDestination == null)
                            {
                                FGDestination = FGCAP.FGDestination;
                            }
                            this.FGCAP_Produit = FGCAP_Produit;
                        }
                        else if (Repository<FGCAP>.GetFirstOrDefault(w => w.Id == FGCAP.Id) != null)
                        {
                            CAPProduitOk = false;
                        }
                    }
                    if (CAPProduitOk)
                    {
                        this.FGProduit = lFGProduit;
                        // Unlike the badge constructor, this lookup always filters by the
                        // configured site Id, even when that setting is empty.
                        if (FGDestination == null && this.FGProduit != null)
                        {
                            try
                            {
                                var FGProduit_Destination_Sites = Repository<FGProduit_Destination_Site>.Get(w => w.FGProduit.Id == this.FGProduit.Id && w.V_Site.Id == Parametres.V_SiteId);
                                if (FGProduit_Destination_Sites != null && FGProduit_Destination_Sites.Count == 1)
                                {
                                    var FGProduit_Destination_Site = FGProduit_Destination_Sites.FirstOrDefault();
                                    if (FGProduit_Destination_Site != null && FGProduit_Destination_Site.FGDestination != null)
                                    {
                                        FGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == FGProduit_Destination_Site.FGDestination.Id);
                                    }
                                }
                            }
                            catch (Exception e) { }
                        }
                        Valide = true;
                    }
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGProduit = new FGProduit();
                    FGProduit.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves a tiers. In activity mode 2 its type must carry an active activity. A found
        /// active tiers replaces the current one and fills an empty destination or origin when the
        /// tiers has exactly one link of that kind. A free tiers from SaisieLibre fills nothing
        /// else.
        /// </summary>
        public bool setFGTiers(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGTiers lFGTiers = null;

            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGTiers>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGTiers = Repository<FGTiers>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGTiers = Repository<FGTiers>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
                if (Parametres.ModeFonctionnementActivite == 2 && lFGTiers != null)
                {
                    var activiteFound = false;
                    if (lFGTiers != null && lFGTiers.FGTypeTiers != null)
                    {
                        var fGTypeTiers = Repository<FGTypeTiers>.GetFirstOrDefault(w => w.Id == lFGTiers.FGTypeTiers.Id);
                        if (fGTypeTiers.PAActivite != null && fGTypeTiers.PAActivite.Actif)
                        {
                            activiteFound = true;
                        }
                    }
                    if (!activiteFound)
                    {
                        lFGTiers = null;
                    }
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGTiers != null)
            {
                if (lFGTiers.Actif)
                {
                    // Replaces any tiers set earlier, including one inferred from a badge, vehicle
                    // or site.
                    FGTiers = lFGTiers;
                    Valide = true;
                    if (FGDestination == null)
                    {
                        if (Repository<FGTiers_Destination>.Count(w => w.FGTiers.Id == FGTiers.Id) == 1)
                        {
                            var FGTiers_Destination = Repository<FGTiers_Destination>.GetFirstOrDefault(w => w.FGTiers.Id == FGTiers.Id);
                            if (FGTiers_Destination != null && FGTiers_Destination.FGDestination != null)
                            {
                                FGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == FGTiers_Destination.FGDestination.Id);
                            }
                        }
                    }
                    if (FGOrigine == null)
                    {
                        if (Repository<FGTiers_Origine>.Count(w => w.FGTiers.Id == FGTiers.Id) == 1)
                        {
                            var FGTiers_Origine = Repository<FGTiers_Origine>.GetFirstOrDefault(w => w.FGTiers.Id == FGTiers.Id);
                            if (FGTiers_Origine != null && FGTiers_Origine.FGOrigine != null)
                            {
                                FGOrigine = Repository<FGOrigine>.GetFirstOrDefault(w => w.Id == FGTiers_Origine.FGOrigine.Id);
                            }
                        }
                    }
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGTiers = new FGTiers();
                    FGTiers.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves a site, restricted to the badge's allowed sites when the badge lists any. An
        /// accepted site replaces the current one and fills an empty tiers and carrier from the
        /// site. It then fills an empty product, destination and origin when the site has exactly
        /// one link of that kind, so setting the site before the tiers lets the site's tiers be
        /// used.
        /// </summary>
        public bool setFGChantier(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGChantier lFGChantier = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGChantier>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGChantier = Repository<FGChantier>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGChantier = Repository<FGChantier>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (FGBadge != null && lFGChantier != null)
            {
                try
                {
                    if (Repository<FGBadge_Chantier>.Count(w => w.FGBadge.Id == FGBadge.Id) > 0)
                    {
                        // The local's name mentions product, but it holds the badge/site link
                        // being checked.
                        var FGProduit_Chantier = Repository<FGBadge_Chantier>.GetFirstOrDefault(w => w.FGBadge.Id == FGBadge.Id && w.FGChantier.Id == lFGChantier.Id);
                        if (FGProduit_Chantier == null)
                        {
                            lFGChantier = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            if (lFGChantier != null)
            {
                if (lFGChantier.Actif)
                {
                    FGChantier = lFGChantier;
                    if (FGTiers == null)
                    {
                        // The site's tiers is copied as held by the site object, possibly null; a
                        // tiers chosen earlier is kept.
                        FGTiers = lFGChantier.FGTiers;
                    }
                    if (FGTransporteur == null)
                    {
                        FGTransporteur = lFGChantier.FGTransporteur;
                    }
                    if (FGProduit == null)
                    {
                        if (Repository<FGChantier_Produit>.Count(w => w.FGChantier.Id == FGChantier.Id) == 1)
                        {
                            var FGChantier_Produit = Repository<FGChantier_Produit>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id);
                            if (FGChantier_Produit != null)
                            {
                                FGProduit = Repository<FGProduit>.GetFirstOrDefault(w => w.Id == FGChantier_Produit.FGProduit.Id);
                            }
                        }
                    }
                    if (FGDestination == null)
                    {
                        if (Repository<FGChantier_Destination>.Count(w => w.FGChantier.Id == FGChantier.Id) == 1)
                        {
                            var FGChantier_Destination = Repository<FGChantier_Destination>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id);
                            if (FGChantier_Destination != null)
                            {
                                FGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == FGChantier_Destination.FGDestination.Id);
                            }
                        }
                    }
                    if (FGOrigine == null)
                    {
                        if (Repository<FGChantier_Origine>.Count(w => w.FGChantier.Id == FGChantier.Id) == 1)
                        {
                            var FGChantier_Origine = Repository<FGChantier_Origine>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id);
                            if (FGChantier_Origine != null)
                            {
                                FGOrigine = Repository<FGOrigine>.GetFirstOrDefault(w => w.Id == FGChantier_Origine.FGOrigine.Id);
                            }
                        }
                    }
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGChantier = new FGChantier();
                    FGChantier.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves a carrier with the common lookup. There are no link restrictions and no side
        /// effects beyond replacing FGTransporteur; a free carrier holds the input as designation.
        /// </summary>
        public bool setFGTransporteur(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGTransporteur lFGTransporteur = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGTransporteur>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGTransporteur = Repository<FGTransporteur>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGTransporteur = Repository<FGTransporteur>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGTransporteur != null)
            {
                if (lFGTransporteur.Actif)
                {
                    FGTransporteur = lFGTransporteur;
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGTransporteur = new FGTransporteur();
                    FGTransporteur.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves a skip with the common lookup. The free-text skip stores the input as its Id
        /// rather than as a designation.
        /// </summary>
        public bool setFGBenne(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGBenne lFGBenne = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGBenne>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGBenne = Repository<FGBenne>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGBenne = Repository<FGBenne>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGBenne != null)
            {
                if (lFGBenne.Actif)
                {
                    FGBenne = lFGBenne;
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGBenne = new FGBenne();
                    FGBenne.Id = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves a trader with the common lookup and no link restrictions; a free trader holds
        /// the input as designation.
        /// </summary>
        public bool setFGNegociant(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGNegociant lFGNegociant = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGNegociant>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGNegociant = Repository<FGNegociant>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGNegociant = Repository<FGNegociant>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGNegociant != null)
            {
                if (lFGNegociant.Actif)
                {
                    FGNegociant = lFGNegociant;
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGNegociant = new FGNegociant();
                    FGNegociant.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// An origin must be in the site's origin list when that list is not empty, then in the
        /// tiers' list under the same rule. Both checks run before the assignment, and a rejection
        /// lets SaisieLibre create a free origin from the input.
        /// </summary>
        public bool setFGOrigine(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGOrigine lFGOrigine = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGOrigine>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGOrigine = Repository<FGOrigine>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGOrigine = Repository<FGOrigine>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (FGChantier != null && lFGOrigine != null)
            {
                try
                {
                    if (Repository<FGChantier_Origine>.Count(w => w.FGChantier.Id == FGChantier.Id) > 0)
                    {
                        var FGProduit_Chantier = Repository<FGChantier_Origine>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id && w.FGOrigine.Id == lFGOrigine.Id);
                        if (FGProduit_Chantier == null)
                        {
                            lFGOrigine = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            if (FGTiers != null && lFGOrigine != null)
            {
                try
                {
                    if (Repository<FGTiers_Origine>.Count(w => w.FGTiers.Id == FGTiers.Id) > 0)
                    {
                        var FGTiers_Origine = Repository<FGTiers_Origine>.GetFirstOrDefault(w => w.FGTiers.Id == FGTiers.Id && w.FGOrigine.Id == lFGOrigine.Id);
                        if (FGTiers_Origine == null)
                        {
                            lFGOrigine = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            if (lFGOrigine != null)
            {
                if (lFGOrigine.Actif)
                {
                    FGOrigine = lFGOrigine;
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGOrigine = new FGOrigine();
                    FGOrigine.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Destination checks mirror the origin checks: site list first, then tiers list, each
        /// applied only when the list has entries.
        /// </summary>
        public bool setFGDestination(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGDestination lFGDestination = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGDestination>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGDestination = Repository<FGDestination>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (FGChantier != null && lFGDestination != null)
            {
                try
                {
                    if (Repository<FGChantier_Destination>.Count(w => w.FGChantier.Id == FGChantier.Id) > 0)
                    {
                        var FGProduit_Chantier = Repository<FGChantier_Destination>.GetFirstOrDefault(w => w.FGChantier.Id == FGChantier.Id && w.FGDestination.Id == lFGDestination.Id);
                        if (FGProduit_Chantier == null)
                        {
                            lFGDestination = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            if (FGTiers != null && lFGDestination != null)
            {
                try
                {
                    if (Repository<FGTiers_Destination>.Count(w => w.FGTiers.Id == FGTiers.Id) > 0)
                    {
                        var FGTiers_Destination = Repository<FGTiers_Destination>.GetFirstOrDefault(w => w.FGTiers.Id == FGTiers.Id && w.FGDestination.Id == lFGDestination.Id);
                        if (FGTiers_Destination == null)
                        {
                            lFGDestination = null;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            }
            if (lFGDestination != null)
            {
                if (lFGDestination.Actif)
                {
                    FGDestination = lFGDestination;
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGDestination = new FGDestination();
                    FGDestination.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// An accepted vehicle fills an empty tiers and carrier. When no trailers or containers are
        /// listed (null or empty), it takes the vehicle's; lists that already have items are kept.
        /// A free vehicle stores the input as its Id.
        /// </summary>
        public bool setFGVehicule(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGVehicule lFGVehicule = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGVehicule>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGVehicule = Repository<FGVehicule>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGVehicule != null)
            {
                if (lFGVehicule.Actif)
                {
                    FGVehicule = lFGVehicule;
                    if (FGTiers == null)
                    {
                        FGTiers = lFGVehicule.FGTiers;
                    }
                    if (FGTransporteur == null)
                    {
                        FGTransporteur = lFGVehicule.FGTransporteur;
                    }
                    // A null or empty list is replaced by a new list, which stays empty when the
                    // vehicle has no trailer links. Trailers chosen before the vehicle therefore
                    // survive.
                    if (FGRemorque == null || FGRemorque.Count == 0)
                    {
                        FGRemorque = new List<FGRemorque>();
                        if (lFGVehicule.FGVehicule_Remorque != null)
                        {
                            foreach (var FGVehicule_Remorque in lFGVehicule.FGVehicule_Remorque)
                            {
                                FGRemorque.Add(FGVehicule_Remorque.FGRemorque);
                            }
                        }
                    }
                    if (FGContainer == null || FGContainer.Count == 0)
                    {
                        FGContainer = new List<FGContainer>();
                        if (lFGVehicule.FGVehicule_Container != null)
                        {
                            foreach (var FGVehicule_Container in lFGVehicule.FGVehicule_Container)
                            {
                                FGContainer.Add(FGVehicule_Container.FGContainer);
                            }
                        }
                    }
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGVehicule = new FGVehicule();
                    FGVehicule.Id = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Appends rather than replaces: two calls with the same input add the same trailer twice.
        /// A free trailer holds the input as its Id.
        /// </summary>
        public bool setFGRemorque(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGRemorque lFGRemorque = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGRemorque>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGRemorque = Repository<FGRemorque>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGRemorque = Repository<FGRemorque>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGRemorque != null)
            {
                if (lFGRemorque.Actif)
                {
                    if (FGRemorque == null)
                    {
                        FGRemorque = new List<FGRemorque>();
                    }
                    FGRemorque.Add(lFGRemorque);
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    if (FGRemorque == null)
                    {
                        FGRemorque = new List<FGRemorque>();
                    }
                    FGRemorque.Add(new FGRemorque { Id = Saisie });
                    Valide = true;
                }
            }
            return Valide;
        }

        /// <summary>
        /// Assigns through the FGTournee setter, so an accepted tournee rebuilds
        /// FHMouvement_Commune. A free tournee has only a designation, and its commune query runs
        /// with a null Id.
        /// </summary>
        public bool setFGTournee(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGTournee lFGTournee = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGTournee>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGTournee = Repository<FGTournee>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGTournee = Repository<FGTournee>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGTournee != null)
            {
                if (lFGTournee.Actif)
                {
                    FGTournee = lFGTournee;
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGTournee = new FGTournee();
                    FGTournee.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }

        /// <summary>
        /// Appends containers the same way setFGRemorque appends trailers; a free container holds
        /// the input as its Id.
        /// </summary>
        public bool setFGContainer(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGContainer lFGContainer = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGContainer>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGContainer = Repository<FGContainer>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGContainer = Repository<FGContainer>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGContainer != null)
            {
                if (lFGContainer.Actif)
                {
                    if (FGContainer == null)
                    {
                        FGContainer = new List<FGContainer>();
                    }
                    FGContainer.Add(lFGContainer);
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    if (FGContainer == null)
                    {
                        FGContainer = new List<FGContainer>();
                    }
                    FGContainer.Add(new FGContainer { Id = Saisie });
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves one of the nine generic files by number; a number outside 1 to 9 returns false
        /// without any lookup.
        /// </summary>
        public bool setFGFichierX(int noFichier, string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            if (noFichier >= 1 && noFichier <= 9)
            {
                object myObject = null;
                try
                {
                    // Unlike the other setters, list mode here compares CalcReference to the input
                    // exactly inside the query, without changing case or trimming, so " ab" does
                    // not match "AB".
                    if (GestionListe)
                    {
                        switch (noFichier)
                        {
                            case 1:
                                myObject = Repository<FGFichier1>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 2:
                                myObject = Repository<FGFichier2>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 3:
                                myObject = Repository<FGFichier3>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 4:
                                myObject = Repository<FGFichier4>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 5:
                                myObject = Repository<FGFichier5>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 6:
                                myObject = Repository<FGFichier6>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 7:
                                myObject = Repository<FGFichier7>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 8:
                                myObject = Repository<FGFichier8>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            case 9:
                                myObject = Repository<FGFichier9>.GetFirstOrDefault(w => w.CalcReference == Saisie && w.Actif);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (noFichier)
                        {
                            case 1:
                                myObject = Repository<FGFichier1>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 2:
                                myObject = Repository<FGFichier2>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 3:
                                myObject = Repository<FGFichier3>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 4:
                                myObject = Repository<FGFichier4>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 5:
                                myObject = Repository<FGFichier5>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 6:
                                myObject = Repository<FGFichier6>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 7:
                                myObject = Repository<FGFichier7>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 8:
                                myObject = Repository<FGFichier8>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            case 9:
                                myObject = Repository<FGFichier9>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }

                // The found object is cast back to the type chosen by the same number, so this
                // switch has to stay aligned with the lookup switches above.
                if (myObject != null)
                {
                    switch (noFichier)
                    {
                        case 1:
                            FGFichier1 = myObject as FGFichier1;
                            break;
                        case 2:
                            FGFichier2 = myObject as FGFichier2;
                            break;
                        case 3:
                            FGFichier3 = myObject as FGFichier3;
                            break;
                        case 4:
                            FGFichier4 = myObject as FGFichier4;
                            break;
                        case 5:
                            FGFichier5 = myObject as FGFichier5;
                            break;
                        case 6:
                            FGFichier6 = myObject as FGFichier6;
                            break;
                        case 7:
                            FGFichier7 = myObject as FGFichier7;
                            break;
                        case 8:
                            FGFichier8 = myObject as FGFichier8;
                            break;
                        case 9:
                            FGFichier9 = myObject as FGFichier9;
                            break;
                    }
                    Valide = true;
                }
                else
                {
                    // A free file of the requested number holds the input as designation.
                    if (SaisieLibre)
                    {
                        switch (noFichier)
                        {
                            case 1:
                                FGFichier1 = new FGFichier1();
                                FGFichier1.Designation = Saisie;
                                break;
                            case 2:
                                FGFichier2 = new FGFichier2();
                                FGFichier2.Designation = Saisie;
                                break;
                            case 3:
                                FGFichier3 = new FGFichier3();
                                FGFichier3.Designation = Saisie;
                                break;
                            case 4:
                                FGFichier4 = new FGFichier4();
                                FGFichier4.Designation = Saisie;
                                break;
                            case 5:
                                FGFichier5 = new FGFichier5();
                                FGFichier5.Designation = Saisie;
                                break;
                            case 6:
                                FGFichier6 = new FGFichier6();
                                FGFichier6.Designation = Saisie;
                                break;
                            case 7:
                                FGFichier7 = new FGFichier7();
                                FGFichier7.Designation = Saisie;
                                break;
                            case 8:
                                FGFichier8 = new FGFichier8();
                                FGFichier8.Designation = Saisie;
                                break;
                            case 9:
                                FGFichier9 = new FGFichier9();
                                FGFichier9.Designation = Saisie;
                                break;
                        }
                        Valide = true;
                    }
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves a movement sense with the common lookup; a free sense holds the input as
        /// designation.
        /// </summary>
        public bool setFGSensMouvement(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGSensMouvement lFGSensMouvement = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGSensMouvement>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGSensMouvement = Repository<FGSensMouvement>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGSensMouvement = Repository<FGSensMouvement>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGSensMouvement != null)
            {
                if (lFGSensMouvement.Actif)
                {
                    FGSensMouvement = lFGSensMouvement;
                    Valide = true;
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGSensMouvement = new FGSensMouvement();
                    FGSensMouvement.Designation = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }
        /// <summary>
        /// Resolves a CAP and checks it against the current tiers, origin, destination and site.
        /// When both sides are set and differ on any of them, the CAP is dropped and false is
        /// returned. When a product is set, success requires a CAP/product link. On success the CAP
        /// fills any empty tiers, origin, destination and site. A free CAP stores the input as its
        /// Id.
        /// </summary>
        public bool setFGCAP(string Saisie, bool GestionListe, bool SaisieLibre)
        {
            bool Valide = false;
            FGCAP lFGCAP = null;
            try
            {
                if (GestionListe)
                {
                    foreach (var item in Repository<FGCAP>.Get())
                    {
                        if (item.CalcReference.ToUpper().Trim(' ') == Saisie.ToUpper().Trim(' '))
                        {
                            lFGCAP = Repository<FGCAP>.GetFirstOrDefault(w => w.Id == item.Id && w.Actif);
                            break;
                        }
                    }
                }
                else
                {
                    lFGCAP = Repository<FGCAP>.GetFirstOrDefault(w => w.Id == Saisie && w.Actif);
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }
            if (lFGCAP != null)
            {
                if (lFGCAP.Actif)
                {
                    FGCAP = lFGCAP;
                    // CAPOk becomes true on any mismatch, and that is what removes the CAP. For
                    // example, movement tiers T1 with a CAP of tiers T2 clears FGCAP, while a CAP
                    // with no tiers passes that test.
                    bool CAPOk = false;
                    if (FGTiers != null && FGCAP.FGTiers != null && FGTiers.Id != FGCAP.FGTiers.Id)
                    {
                        CAPOk = true;
                    }
                    if (FGOrigine != null && FGCAP.FGOrigine != null && FGOrigine.Id != FGCAP.FGOrigine.Id)
                    {
                        CAPOk = true;
                    }
                    if (FGDestination != null && FGCAP.FGDestination != null && FGDestination.Id != FGCAP.FGDestination.Id)
                    {
                        CAPOk = true;
                    }
                    if (FGChantier != null && FGCAP.FGChantier != null && FGChantier.Id != FGCAP.FGChantier.Id)
                    {
                        CAPOk = true;
                    }

                    if (CAPOk)
                    {
                        FGCAP = null;
                    }
                    else
                    {
                        // With a product set, a CAP/product link makes the call succeed and
                        // becomes FGCAP_Produit. Without a link, the CAP is cleared when it names
                        // no product or a different product.
                        if (FGProduit != null)
                        {
                            var FGCAP_Produit = Repository<FGCAP_Produit>.GetFirstOrDefault(w => w.FGCAP.Id == FGCAP.Id && w.FGProduit.Id == FGProduit.Id);
                            if (FGCAP_Produit != null)
                            {
                                this.FGCAP_Produit = FGCAP_Produit;
                                Valide = true;
                            }
                            else
                            {
                                if (FGCAP.FGProduit != null)
                                {
                                    if (FGProduit.Id != FGCAP.FGProduit.Id)
                                    {
                                        FGCAP = null;
                                    }
                                }
                                else
                                {
                                    FGCAP = null;
                                }
                            }
                        }
                        else
                        {
                            Valide = true;
                        }
                        // Defaults come from lFGCAP, the CAP as found, and only fields that are
                        // still null are filled.
                        if (Valide)
                        {
                            if (FGTiers == null)
                            {
                                FGTiers = lFGCAP.FGTiers;
                            }
                            if (FGOrigine == null)
                            {
                                FGOrigine = lFGCAP.FGOrigine;
                            }
                            if (FGDestination == null)
                            {
                                FGDestination = lFGCAP.FGDestination;
                            }
                            if (FGChantier == null)
                            {
                                FGChantier = lFGCAP.FGChantier;
                            }
                        }
                    }
                }
            }
            else
            {
                if (SaisieLibre)
                {
                    FGCAP = new FGCAP();
                    FGCAP.Id = Saisie;
                    Valide = true;
                }
            }
            return Valide;
        }

        /// <summary>
        /// Encodes the image as PNG and appends it with the camera's Id and designation. When the
        /// camera is not found, the given CameraId is stored without a designation. Failures in
        /// either step are logged as database events.
        /// </summary>
        public bool setFHMouvement_Photo(Image image, int CameraId)
        {
            bool Valide = false;

            PMCamera lPMCamera = null;
            try
            {
                lPMCamera = Repository<PMCamera>.GetFirstOrDefault(w => w.Id == CameraId);
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }


            try
            {
                byte[] imageArray = new byte[0];
                using (MemoryStream ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    // MemoryStream.ToArray still returns the written bytes after Close, so reading
                    // the array after closing works.
                    ms.Close();
                    imageArray = ms.ToArray();
                }

                // The photo is added even when the camera lookup failed, keeping the raw CameraId.
                if (lPMCamera != null)
                {
                    FHMouvement_Photo.Add(new FHMouvement_Photo() { Photo = imageArray, PMCamera_Id = lPMCamera.Id, PMCamera_Designation = lPMCamera.Designation });
                }
                else
                {
                    FHMouvement_Photo.Add(new FHMouvement_Photo() { Photo = imageArray, PMCamera_Id = CameraId });
                }
            }
            catch (Exception ex) { GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.ExceptionBDD, ex.Message, new StackFrame().GetMethod().ReflectedType.Name + "." + new StackFrame().GetMethod().Name); }

            return Valide;
        }
        #endregion
    }
}
