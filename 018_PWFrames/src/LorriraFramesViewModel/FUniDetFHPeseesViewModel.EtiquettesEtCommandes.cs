/*
 * Supplies static display labels for a weighing detail screen, recomputes the net weight of the
 * current weighing from trolley counts, copies details from linked records onto that weighing and
 * handles the cancel, validate and print commands. majPoidsChariot is the public entry into
 * GestionChariots. GestionChariots rebuilds FHPesees.FHPesees_Chariot from
 * PeseeChariotViewModel.ItemList, takes trolley tares off the two weights, picks a net-weight
 * formula from ModeCalculPoidsNet and then calls InitDonneesPoids. AffectationDonneesGestionLiees
 * loads the records whose ids are stored on FHPesees, copies country, type and code fields from
 * them, and then computes TotalPrix from PoidsNet and the product price. All of these methods read
 * and write the same shared FHPesees instance, and the command handlers leave the screen through
 * changePFrame on Parent.
 */
using EvbeRel.MultiSite;
using EvbeRel.Repositories;
using EvbeRel.Work;
using PW.Frames;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// ViewModel pour la fiche de détail pour la gestion des pesées intermédiaires
    /// </summary>
    public partial class FUniDetFHPeseesViewModel : FUniPeseeViewModel
    {
        #region Etiquettes

        /// <summary>
        /// Etiquette libelle Poids
        /// </summary>
        public static string PoidsLib { get; set; } = EvbeRel.API.Messages.getMessage(21008);

        /// <summary>
        /// Etiquette libelle Pesée 1
        /// </summary>
        public static string Pesee1Lib { get; set; } = EvbeRel.API.Messages.getMessage(21006);

        /// <summary>
        /// Etiquette libelle Pesée 2
        /// </summary>
        public static string Pesee2Lib { get; set; } = EvbeRel.API.Messages.getMessage(21007);

        /// <summary>
        /// Etiquette libelle Informations
        /// </summary>
        public static string InformationsLib { get; set; } = "Informations";

        /// <summary>
        /// Etiquette libelle Poids brut
        /// </summary>
        public static string PoidsBrutLib { get; set; } = EvbeRel.API.Messages.getMessage(11238);

        /// <summary>
        /// Etiquette libelle Poids Tare
        /// </summary>
        public static string PoidsTareLib { get; set; } = EvbeRel.API.Messages.getMessage(11239);

        /// <summary>
        /// Etiquette libelle Poids net
        /// </summary>
        public static string PoidsNetLib { get; set; } = EvbeRel.API.Messages.getMessage(11240);

        /// <summary>
        /// Etiquette libelle Type de pesée
        /// </summary>
        public static string TypePeseeLib { get; set; } = EvbeRel.API.Messages.getMessage(11010);

        /// <summary>
        /// Etiquette libelle Date et heure
        /// </summary>
        public static string DateHeureLib { get; set; } = EvbeRel.API.Messages.getMessage(11251);

        /// <summary>
        /// Etiquette libelle BP
        /// </summary>
        public static string NumeroLib { get; set; } = EvbeRel.API.Messages.getMessage(11002);

        /// <summary>
        /// Etiquette libelle Annuler
        /// </summary>
        public static string AnnuleLib { get; set; } = EvbeRel.API.Messages.getMessage(11099);

        /// <summary>
        /// Etiquette libelle Exporter
        /// </summary>
        public static string ExporteLib { get; set; } = EvbeRel.API.Messages.getMessage(11100);

        /// <summary>
        /// Etiquette libelle DSD 1
        /// </summary>
        public static string DSD1Lib { get; set; } = EvbeRel.API.Messages.getMessage(11220);

        /// <summary>
        /// Etiquette libelle DSD 2
        /// </summary>
        public static string DSD2Lib { get; set; } = EvbeRel.API.Messages.getMessage(11230);

        /// <summary>
        /// Etiquette libelle Point passage
        /// </summary>
        public static string PointPassageLib { get; set; } = EvbeRel.API.Messages.getMessage(10108);

        /// <summary>
        /// Etiquette libelle Indicateur
        /// </summary>
        public static string IndicateurLib { get; set; } = EvbeRel.API.Messages.getMessage(10055);

        /// <summary>
        /// Etiquette libelle Borne
        /// </summary>
        public static string BorneLib { get; set; } = EvbeRel.API.Messages.getMessage(10076);

        /// <summary>
        /// Etiquette libelle Site
        /// </summary>
        public static string SiteLib { get; set; } = EvbeRel.API.Messages.getMessage(10109);

        /// <summary>
        /// Etiquette libelle Nb essieux
        /// </summary>
        public static string EssieuxLib { get; set; } = EvbeRel.API.Messages.getMessage(10138);

        /// <summary>
        /// Etiquette libelle Sens
        /// </summary>
        public static string SensLib { get; set; } = EvbeRel.API.Messages.getMessage(11788);

        /// <summary>
        /// Etiquette libelle Pesee
        /// </summary>
        public static string PeseeLib { get; set; } = EvbeRel.API.Messages.getMessage(24088).ToUpper();

        /// <summary>
        /// Etiquette libelle Données
        /// </summary>
        public static string DonneesLib { get; set; } = EvbeRel.API.Messages.getMessage(24087).ToUpper();

        /// <summary>
        /// Etiquette libelle Activer la gestion des poids saisis
        /// </summary>
        public static string ActiverGestionChariotLib { get; set; } = EvbeRel.API.Messages.getMessage(11964);

        /// <summary>
        /// Etiquette libelle poids net base
        /// </summary>
        public static string PoidsNetBaseLib { get; set; } = EvbeRel.API.Messages.getMessage(11965);

        /// <summary>
        /// Etiquette libelle poids net final
        /// </summary>
        public static string PoidsNetFinalLib { get; set; } = EvbeRel.API.Messages.getMessage(30186);
        #endregion


        #region Accesseurs
        /// <summary>
        /// Méthode permettant de rajouter ou de changer le poids du chariot.
        /// </summary>
        public void majPoidsChariot()
        {
            // Public wrapper around the private GestionChariots. All the work happens there,
            // including rebuilding the trolley rows, recomputing the net weight and calling
            // InitDonneesPoids.
            GestionChariots();
        }

        /// <summary>
        /// Méthode permettant de mettre à jour le poids net en fonction du ou des chariots
        /// </summary>
        private void GestionChariots()
        {
            // When no weighing is loaded, the method does nothing and leaves every weight
            // unchanged.
            if (FHPesees != null)
            {
                // The trolley collection is created or emptied before the rebuild, so the rows
                // added below match the current ItemList exactly. Without the Clear, each call
                // would add the same rows again. The clearing also happens when Type is not 2, so
                // for those weighings the collection is left empty.
                if (FHPesees.FHPesees_Chariot == null)
                    FHPesees.FHPesees_Chariot = new List<FHPesees_Chariot>();
                else
                    FHPesees.FHPesees_Chariot.Clear();


                // Only weighings of Type 2 get trolley rows and a recalculated net weight. For any
                // other type, the weights and PoidsNet are left as they were.
                if (FHPesees != null && FHPesees.Type == 2)
                {
                    FHPesees_Chariot itemChariot;
                    // Each entry of the trolley list becomes one link row on the weighing.
                    // IntEnChar feeds Quantite1, which later corrects Poids1, and IntSoChar feeds
                    // Quantite2, which later corrects Poids2.
                    foreach (var itemlist in PeseeChariotViewModel.ItemList)
                    {
                        // Looks for a stored link that matches both this trolley and this
                        // weighing. If one exists, it is reused and updated instead of creating a
                        // second link for the same pair.
                        itemChariot = Repo<workEntities, FHPesees_Chariot>.findElement(w => w.FGChariot.Id == itemlist.FGChariot.Id && w.FHPesees.Id == FHPesees.Id);

                        if (itemChariot == null)
                        {
                            // No stored link exists, so a new one is built that points to this
                            // weighing and this trolley and takes both counts from the list entry.
                            itemChariot = new FHPesees_Chariot();
                            itemChariot.FHPesees = FHPesees;
                            itemChariot.FGChariot = itemlist.FGChariot;
                            itemChariot.Quantite1 = itemlist.IntEnChar;
                            itemChariot.Quantite2 = itemlist.IntSoChar;
                        }
                        else
                        {
                            // An existing link only has its two counts overwritten with the values
                            // now shown in the list. Its weighing and trolley references stay as
                            // they were.
                            itemChariot.Quantite1 = itemlist.IntEnChar;
                            itemChariot.Quantite2 = itemlist.IntSoChar;
                        }

                        // New and reused links alike are added to the collection that was just
                        // cleared, so it holds one row per list entry.
                        FHPesees.FHPesees_Chariot.Add(itemChariot);

                    }


                    // Tares are taken off only when trolley handling is switched on and both
                    // weights are present. Otherwise the else branch restores PoidsNet from
                    // PoidsNetBase.
                    if (FHPesees.GestionChariotActive == true && FHPesees.Poids1.HasValue && FHPesees.Poids2.HasValue)
                    {

                        // Works on local copies, so Poids1 and Poids2 themselves stay unchanged.
                        // Only PoidsNet, and in some modes PoidsNetBase, receive the results.
                        decimal pds1 = FHPesees.Poids1.Value;
                        decimal pds2 = FHPesees.Poids2.Value;

                        foreach (FHPesees_Chariot itemPeseChariot in FHPesees.FHPesees_Chariot)
                        {
                            if (itemPeseChariot.FGChariot != null)
                            {
                                // Each trolley's count times its unit tare is subtracted from the
                                // matching weight. Rows with no count, a zero count or no tare are
                                // skipped. Example: Poids1 = 12000 with 3 trolleys of tare 150
                                // gives pds1 = 12000 - 450 = 11550.
                                if (itemPeseChariot.Quantite1.HasValue && itemPeseChariot.Quantite1.Value != 0 && itemPeseChariot.FGChariot.Tare.HasValue)
                                    pds1 -= itemPeseChariot.Quantite1.Value * itemPeseChariot.FGChariot.Tare.Value;

                                if (itemPeseChariot.Quantite2.HasValue && itemPeseChariot.Quantite2.Value != 0 && itemPeseChariot.FGChariot.Tare.HasValue)
                                    pds2 -= itemPeseChariot.Quantite2.Value * itemPeseChariot.FGChariot.Tare.Value;
                            }
                        }

                        // The mode chooses which corrected weight is subtracted from which, and
                        // where the uncorrected PoidsNetBase comes from.
                        switch (ModeCalculPoidsNet)
                        {
                            case 1:
                                // Mode 1 takes the absolute difference, so the order of the two
                                // weighings does not matter. Example: pds1 = 11550 and pds2 = 4000
                                // give PoidsNet = 7550, and swapping the two values gives the same
                                // 7550.
                                if (pds1 > pds2)
                                    FHPesees.PoidsNet = pds1 - pds2;
                                else
                                    FHPesees.PoidsNet = pds2 - pds1;

                                if (FHPesees.PoidsBrut.HasValue && FHPesees.PoidsTare.HasValue)
                                {
                                    // In mode 1 the uncorrected base comes from PoidsBrut minus
                                    // PoidsTare rather than from the raw weights. If either of
                                    // those is missing, PoidsNetBase keeps its previous value.
                                    FHPesees.PoidsNetBase = FHPesees.PoidsBrut.Value - FHPesees.PoidsTare.Value;
                                }
                                break;
                            case 2:

                                // Mode 2 subtracts the second corrected weight from the first, so
                                // the result is negative when the second weight is the heavier
                                // one. PoidsNetBase gets the same difference computed on the raw
                                // weights, without any tare taken off.
                                FHPesees.PoidsNet = pds1 - pds2;
                                if (FHPesees.Poids2.HasValue && FHPesees.Poids1.HasValue)
                                {
                                    FHPesees.PoidsNetBase = FHPesees.Poids1.Value - FHPesees.Poids2.Value;
                                }
                                break;
                            default:
                                // Every other mode value, 0 included, subtracts the first weight
                                // from the second. Example: Poids1 = 4000 and Poids2 = 12000 with
                                // 2 trolleys of tare 150 counted in Quantite2 give pds2 = 11700,
                                // so PoidsNet = 7700 while PoidsNetBase = 8000.
                                FHPesees.PoidsNet = pds2 - pds1;
                                if (FHPesees.Poids2.HasValue && FHPesees.Poids1.HasValue)
                                {
                                    FHPesees.PoidsNetBase = FHPesees.Poids2.Value - FHPesees.Poids1.Value;
                                }
                                break;
                        }

                    }
                    else
                    {
                        // Without tare correction, PoidsNet falls back to the stored uncorrected
                        // value. When PoidsNetBase is empty, PoidsNet keeps whatever it held
                        // before.
                        if (FHPesees.PoidsNetBase.HasValue)
                            FHPesees.PoidsNet = FHPesees.PoidsNetBase;
                    }
                    // Called for every Type 2 weighing after PoidsNet has been settled by either
                    // branch, so it runs with the updated value.
                    InitDonneesPoids();
                }

            }
        }

        #endregion


        #region Méthodes

        /// <summary>
        /// Methode à appeler après la récupération des informations sur l'object lié au pesée intermédiare : ex Chantier, destination, origine ... 
        /// </summary>
        protected virtual void AffectationDonneesGestionLiees()
        {
            // Each section below follows the same pattern. It skips a null or empty id, loads the
            // record by that id and copies only the sub-objects that exist. Fields whose
            // sub-object is missing, or whose record is not found, keep their previous values.
            if (FHPesees != null)
            {
                #region Chantier
                // Construction site: copies the country id and name and the site type id and
                // designation onto the weighing.
                if (FHPesees.FGChantier_Id != null)
                {
                    if (FHPesees.FGChantier_Id.Length > 0)
                    {
                        FGChantier chantier = Repo<workEntities, FGChantier>.findElement(w => w.Id == FHPesees.FGChantier_Id);
                        if (chantier != null)
                        {
                            if (chantier.FGPays != null)
                            {
                                FHPesees.FGChantier_FGPays_Id = chantier.FGPays.Id;
                                FHPesees.FGChantier_Pays = chantier.FGPays.Pays;
                            }

                            if (chantier.FGTypeChantier != null)
                            {
                                FHPesees.FGTypeChantier_Id = chantier.FGTypeChantier.Id;
                                FHPesees.FGTypeChantier_Designation = chantier.FGTypeChantier.Designation;
                            }
                        }

                    }
                }
                #endregion
                #region Origine
                // Origin: copies the same country and type pairs from the origin record.
                if (FHPesees.FGOrigine_Id != null)
                {
                    if (FHPesees.FGOrigine_Id.Length > 0)
                    {
                        var origine = Repo<workEntities, FGOrigine>.findElement(w => w.Id == FHPesees.FGOrigine_Id);
                        if (origine != null)
                        {
                            if (origine.FGPays != null)
                            {
                                FHPesees.FGOrigine_FGPays_Id = origine.FGPays.Id;
                                FHPesees.FGOrigine_Pays = origine.FGPays.Pays;
                            }

                            if (origine.FGTypeOrigine != null)
                            {
                                FHPesees.FGTypeOrigine_Id = origine.FGTypeOrigine.Id;
                                FHPesees.FGTypeOrigine_Designation = origine.FGTypeOrigine.Designation;
                            }
                        }

                    }
                }

                #endregion
                #region Destination
                // Destination: copies country and destination type and, when present, the waste
                // treatment code.
                if (FHPesees.FGDestination_Id != null)
                {
                    if (FHPesees.FGDestination_Id.Length > 0)
                    {
                        var destination = Repo<workEntities, FGDestination>.findElement(w => w.Id == FHPesees.FGDestination_Id);
                        if(destination != null)
                        {
                            if (destination.FGPays != null)
                            {
                                FHPesees.FGDestination_FGPays_Id = destination.FGPays.Id;
                                FHPesees.FGDestination_Pays = destination.FGPays.Pays;
                            }

                            if (destination.FGTypeDestination != null)
                            {
                                FHPesees.FGTypeDestination_Id = destination.FGTypeDestination.Id;
                                FHPesees.FGTypeDestination_Designation = destination.FGTypeDestination.Designation;
                            }
                            // The three waste treatment fields written here can be overwritten
                            // later, first by the product's code and then by a single
                            // product-destination-site association. The association therefore
                            // takes precedence, then the product, then the destination.
                            if (destination.FGCodeTraitementDechet != null)
                            {
                                FHPesees.FGCodeTraitementDechet_Id = destination.FGCodeTraitementDechet.Id;
                                FHPesees.FGCodeTraitementDechet_Designation = destination.FGCodeTraitementDechet.Designation;
                                FHPesees.FGCodeTraitementDechet_Qualification = destination.FGCodeTraitementDechet.Qualification;
                            }
                        }
                       
                    }
                }
                #endregion
                #region Tiers
                // Third party: copies the country and third party type fields.
                if (FHPesees.FGTiers_Id != null)
                {
                    if (FHPesees.FGTiers_Id.Length > 0)
                    {
                        var tiers = Repo<workEntities, FGTiers>.findElement(w => w.Id == FHPesees.FGTiers_Id);
                        if (tiers != null)
                        {
                            if (tiers.FGPays != null)
                            {
                                FHPesees.FGTiers_FGPays_Id = tiers.FGPays.Id;
                                FHPesees.FGTiers_Pays = tiers.FGPays.Pays;
                            }

                            if (tiers.FGTypeTiers != null)
                            {
                                FHPesees.FGTypeTiers_Id = tiers.FGTypeTiers.Id;
                                FHPesees.FGTypeTiers_Designation = tiers.FGTypeTiers.Designation;
                            }
                        }

                    }
                }
                #endregion
                #region Transporteur
                // Carrier: copies the country and carrier type fields.
                if (FHPesees.FGTransporteur_Id != null)
                {
                    if (FHPesees.FGTransporteur_Id.Length > 0)
                    {
                        var transporteur = Repo<workEntities, FGTransporteur>.findElement(w => w.Id == FHPesees.FGTransporteur_Id);
                        if (transporteur != null)
                        {
                            if (transporteur.FGPays != null)
                            {
                                FHPesees.FGTransporteur_FGPays_Id = transporteur.FGPays.Id;
                                FHPesees.FGTransporteur_Pays = transporteur.FGPays.Pays;
                            }

                            if (transporteur.FGTypeTransporteur != null)
                            {
                                FHPesees.FGTypeTransporteur_Id = transporteur.FGTypeTransporteur.Id;
                                FHPesees.FGTypeTransporteur_Designation = transporteur.FGTypeTransporteur.Designation;
                            }

                        }

                    }
                }

                #endregion
                #region Produit

                // Product: copies type and regulatory codes, resolves a treatment code through the
                // product-destination-site associations, and sets the unit and price used by the
                // TotalPrix calculation at the end.
                if (FHPesees.FGProduit_Id != null)
                {
                    if (FHPesees.FGProduit_Id.Length > 0)
                    {
                        var produit = Repo<workEntities, FGProduit>.findElement(w => w.Id == FHPesees.FGProduit_Id);
                        if (produit != null)
                        {
                            if (produit.FGTypeProduit != null)
                            {
                                FHPesees.FGTypeProduit_Id = produit.FGTypeProduit.Id;
                                FHPesees.FGTypeProduit_Designation = produit.FGTypeProduit.Designation;
                            }

                            if (produit.FGCodeADR != null)
                            {
                                FHPesees.FGCodeADR_Id = produit.FGCodeADR.Id;
                                FHPesees.FGCodeADR_Designation = produit.FGCodeADR.Designation;
                            }

                            if (produit.FGCodeNomenclatureDechet != null)
                            {
                                FHPesees.FGCodeNomenclatureDechet_Id = produit.FGCodeNomenclatureDechet.Id;
                                FHPesees.FGCodeNomenclatureDechet_Designation = produit.FGCodeNomenclatureDechet.Designation;
                            }

                            if (produit.FGCodeONU != null)
                            {
                                FHPesees.FGCodeONU_Id = produit.FGCodeONU.Id;
                                FHPesees.FGCodeONU_Designation = produit.FGCodeONU.Designation;

                            }

                            // This product-level treatment code replaces any code copied from the
                            // destination above.
                            if (produit.FGCodeTraitementDechet != null)
                            {
                                FHPesees.FGCodeTraitementDechet_Id = produit.FGCodeTraitementDechet.Id;
                                FHPesees.FGCodeTraitementDechet_Designation = produit.FGCodeTraitementDechet.Designation;
                                FHPesees.FGCodeTraitementDechet_Qualification = produit.FGCodeTraitementDechet.Qualification;

                            }

                            FGCodeTraitementDechet codeTraitement = null;
                            List<FGProduit_Destination_Site> lFgProduitDestinationSite = new List<FGProduit_Destination_Site>();
                            // Associations are always filtered by product. The filter is narrowed
                            // by destination when one is set and by site when SiteApi reports a
                            // current site, which gives four query variants.
                            if (String.IsNullOrEmpty(SiteApi.CurrentSiteId))
                            {
                                if (!String.IsNullOrEmpty(FHPesees.FGDestination_Id))
                                    lFgProduitDestinationSite = Repo<workEntities, FGProduit_Destination_Site>.findElements(w => w.FGProduit.Id == FHPesees.FGProduit_Id && w.FGDestination.Id == FHPesees.FGDestination_Id).ToList();
                                else
                                    lFgProduitDestinationSite = Repo<workEntities, FGProduit_Destination_Site>.findElements(w => w.FGProduit.Id == FHPesees.FGProduit_Id).ToList();
                            }
                            else
                            {
                                if (!String.IsNullOrEmpty(FHPesees.FGDestination_Id))
                                    lFgProduitDestinationSite = Repo<workEntities, FGProduit_Destination_Site>.findElements(w => w.FGProduit.Id == FHPesees.FGProduit_Id && w.FGDestination.Id == FHPesees.FGDestination_Id && w.V_Site.Id == SiteApi.CurrentSiteId).ToList();
                                else
                                    lFgProduitDestinationSite = Repo<workEntities, FGProduit_Destination_Site>.findElements(w => w.FGProduit.Id == FHPesees.FGProduit_Id && w.V_Site.Id == SiteApi.CurrentSiteId).ToList();
                          }

                            // Only a single matching association is used. With zero or several
                            // matches, codeTraitement stays null and no destination is assigned.
                            // Example: a product linked to two destinations on the current site,
                            // with no destination chosen yet, gives a count of 2, so nothing is
                            // applied.
                            if (lFgProduitDestinationSite != null && lFgProduitDestinationSite.Count == 1)
                            {
                                var assoc = lFgProduitDestinationSite.FirstOrDefault();
                                if (assoc != null)
                                {
                                    // When the weighing has no destination yet, the destination of
                                    // the only association is set on it through SetObjectOnPesee.
                                    // Any exception from that call is caught here, so the
                                    // treatment code and price steps still run.
                                    if (String.IsNullOrEmpty(FHPesees.FGDestination_Id) && assoc.FGDestination != null)
                                        try
                                        {
                                            SetObjectOnPesee(assoc.FGDestination, FHPesees);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    // The treatment code is loaded again from the repository by
                                    // the association's id instead of using the navigation object
                                    // directly.
                                    if (assoc.FGCodeTraitementDechet != null)
                                        codeTraitement = Repo<workEntities, FGCodeTraitementDechet>.findElement(w => w.Id == assoc.FGCodeTraitementDechet.Id);
                                }
                            }
                            // Applied last, so a code found through the association overrides both
                            // the product's code and the destination's code.
                            if (codeTraitement != null)
                            {
                                FHPesees.FGCodeTraitementDechet_Id = codeTraitement.Id;
                                FHPesees.FGCodeTraitementDechet_Designation = codeTraitement.Designation;
                                FHPesees.FGCodeTraitementDechet_Qualification = codeTraitement.Qualification;
                            }

                            // Unit and price are copied whenever the product is found, including
                            // null values, which makes the total below fall to zero.
                            FHPesees.FGProduit_UniteVente = produit.UniteVente;
                            FHPesees.FGProduit_Prix = produit.Prix;
                        }
                    }
                }

                // A total is computed only when both a price and a net weight exist. It uses
                // whatever PoidsNet holds at this point, so a net weight changed later is not
                // reflected until this method runs again.
                if (FHPesees.FGProduit_Prix.HasValue && FHPesees.PoidsNet.HasValue)
                {
                    switch (FHPesees.FGProduit_UniteVente)
                    {
                        // Unit 1 multiplies the net weight by the price, and unit 2 divides the
                        // net weight by 1000 first. Example: PoidsNet = 7550 and price 20 give
                        // 151000 with unit 1, 151 with unit 2 and a flat 20 with unit 3.
                        case 1:
                            FHPesees.TotalPrix = FHPesees.PoidsNet.Value * FHPesees.FGProduit_Prix.Value;
                            break;
                        case 2:
                            FHPesees.TotalPrix = (FHPesees.PoidsNet.Value / 1000) * FHPesees.FGProduit_Prix.Value;
                            break;
                        case 3:
                            FHPesees.TotalPrix = (decimal)FHPesees.FGProduit_Prix.Value;
                            break;
                        default:
                            // An unrecognised unit, including a null unit, gives a total of zero.
                            FHPesees.TotalPrix = default(decimal);
                            break;
                    }

                }
                else
                {
                    // A missing price or net weight also resets TotalPrix to zero, which replaces
                    // any total computed earlier.
                    FHPesees.TotalPrix = default(decimal);
                }


                #endregion


            }
        }

        #endregion

        #region Commandes

        /// <summary>
        /// Action a effectuer sur la commande Annulation
        /// </summary>
        /// <param name="w"></param>
        private void Annulation_OnClick(object w)
        {
            // Leaves the screen by switching the window on Parent without calling ValidationPesee,
            // so this handler validates nothing.
            EvbeRel.RALVALINWindow.changePFrame(Parent, true);
        }

        /// <summary>
        /// Action a effectuer sur la commande validation
        /// </summary>
        /// <param name="w"></param>
        private void Valider_OnClick(object w)
        {
            // The screen is left only when ValidationPesee returns true. When it returns false,
            // the user stays on the form.
            if (ValidationPesee())
            {
                try
                {
                    // The supervision list refresh is attempted, but any exception from it is
                    // caught so the frame switch below still happens.
                    FUniSupervisionViewModel.RefreshListeFHPesees();

                }
                catch (Exception)
                {

                }

                EvbeRel.RALVALINWindow.changePFrame(Parent, true);

            }

        }

        /// <summary>
        /// Action a effectuer sur la commande Imprimer
        /// </summary>
        /// <param name="w"></param>
        private void Imprimer_OnClick(object w)
        {

            // Printing is sent through dynamic calls on Parent, which are resolved at run time. If
            // Parent lacks actionSwitcher or PFenetre_Liste, or the call fails, the exception is
            // caught and only its message is written to the console.
            try
            {
                ((dynamic)Parent).actionSwitcher(EvbeRel.ENUMS.DetailActions.Imprimer, ((dynamic)Parent).PFenetre_Liste.BPConsulter, 20003);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
        #endregion

    }
}
