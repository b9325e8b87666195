/*
 * Builds the editable field items of a weighing record and lays them out in the display
 * collections that the detail view binds to: identification, first weighing, second weighing,
 * weights and extra weights. CreationDonneesModifiables fills DonneesModifiables first. The Init
 * methods then fetch those items back by key and place their controls, or build read-only text
 * from FHPesees when the matching manual-entry flag is off. PeseeSaisiePoidsManuelle opens both
 * weighings to entry, while PeseeSaisiePoidsManuelleP2 opens only the type and second-weighing
 * fields. Weight and type edits go through EditItemFHPesees_OnValueChange, which stores the value,
 * derives gross, tare and net, and rebuilds the weight rows.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.MultiSite;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using PW.Api;
using PW.Frames.LorriraFramesControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniDetFHPeseesViewModel : FUniPeseeViewModel
    {
        /// <summary>
        /// Creates the editable items and adds them to DonneesModifiables under keys (a property
        /// name, nameof(V_Site), or labels such as PMPont_1) that the Init methods look up later,
        /// so it must run before them. The third argument is Action == DetailActions.Consulter for
        /// Annule, Exporte, Numero, V_Site, DateHeure1, Poids1, PMIndicateur_1 and PoidsAnnonce. It
        /// is the constant false for the type, the second-weighing items, PMPont_1 and PMBorne_1.
        /// </summary>
        private void CreationDonneesModifiables()
        {
            // Defaults to true, so a user with no right row for action 4 on the FLstFHPesees
            // window keeps the item. Only an existing row decides, through its Actif value.
            bool exporteActif = true;
            Z_DroitsUtilisateur zdon = EvbeRel.API.UserApi.CurrentUser.Z_DroitsUtilisateur.FirstOrDefault(w => w.Z_Action_Id == 4 && w.PFenetre_Id == "FLstFHPesees");
            if (zdon != null)
                exporteActif = zdon.Actif;

            // The right looked up above gates only the Annule item. Exporte below is added
            // regardless of it.
            if (exporteActif)
                DonneesModifiables.Add(new EditItemT<FHPesees>("Annule", FHPesees.Annule, Action == DetailActions.Consulter, nameof(FHPesees.Annule)));
            DonneesModifiables.Add(new EditItemT<FHPesees>("Exporte", FHPesees.Exporte, Action == DetailActions.Consulter, nameof(FHPesees.Exporte)));

            EditItemT<FHPesees> editItemType;
            // The type item gets the change handler, so choosing a new type re-runs the gross/tare
            // assignment and the net computation.
            if (PeseeSaisiePoidsManuelle || PeseeSaisiePoidsManuelleP2)
            {
                editItemType = new EditItemT<FHPesees>("Type", FHPesees.Type, false, nameof(FHPesees.Type));
                editItemType.OnValueChange += EditItemFHPesees_OnValueChange;
                DonneesModifiables.Add(editItemType);
            }

            if (PeseeSaisiePoidsManuelle)
            {
                DonneesModifiables.Add(new EditItemT<FHPesees>("Numero", FHPesees.Numero, Action == DetailActions.Consulter, nameof(FHPesees.Numero)));
            }

            List<V_Site> vSiteEnd;
            V_Site vSiteElement;
            if (PeseeSaisiePoidsManuelle)
            {
                // Site selection exists only in full manual mode, and only when the repository
                // returns at least one site.
                vSiteEnd = EvbeRel.Repositories.Repo<workEntities, V_Site>.findElementsEnd();
                if (vSiteEnd != null && vSiteEnd.Count > 0)
                {
                    // A default is chosen only when the record has no creation site, so an
                    // existing record keeps its own. The current site is used when it appears in
                    // the list as a master server. Otherwise the first master in the list is
                    // taken, and if there is none the id stays null.
                    if (FHPesees.V_SiteCreation_Id == null)
                    {
                        //Vérification si le CurrentSite est bien dans la liste des sites
                        if (vSiteEnd.FirstOrDefault(w => w.ServerType == (int)EvbeRel.ENUMS.ServerTyp.Eol_Maitre && w.Id == SiteApi.CurrentSiteId) == null)
                        {
                            //Récupération du serveur Maitre
                            vSiteElement = vSiteEnd.FirstOrDefault(w => w.ServerType == (int)EvbeRel.ENUMS.ServerTyp.Eol_Maitre);
                            if (vSiteElement != null)
                                FHPesees.V_SiteCreation_Id = vSiteElement.Id;
                        }
                        else
                            FHPesees.V_SiteCreation_Id = SiteApi.CurrentSiteId;
                    }


                    // The search bar starts on the site matching V_SiteCreation_Id and is filtered
                    // to master-server sites. It is stored under nameof(V_Site), the key that
                    // InitDonneesInformations reads.
                    DonneesModifiables.Add(SearchBarViewModel<V_Site>.CreationSearchBar(nameof(V_Site), Repo<workEntities, V_Site>.findElement(w => w.Id == FHPesees.V_SiteCreation_Id), Action == DetailActions.Consulter, false, true, false, w => w.ServerType == (int)EvbeRel.ENUMS.ServerTyp.Eol_Maitre, nameof(EvbeRel.Work.V_Site.CalcReference)));
                }
            }
            EditItemT<FHPesees> editItemDouble;
            if (PeseeSaisiePoidsManuelle)
            {
                DonneesModifiables.Add(new EditItemT<FHPesees>("DateHeure1", FHPesees.DateHeure1, Action == DetailActions.Consulter, nameof(FHPesees.DateHeure1)));
                // Poids1 and Poids2 edits go to the shared handler that recomputes gross, tare and
                // net.
                editItemDouble = new EditItemT<FHPesees>("Poids1", FHPesees.Poids1, Action == DetailActions.Consulter, nameof(FHPesees.Poids1));
                editItemDouble.OnValueChange += EditItemFHPesees_OnValueChange;
                DonneesModifiables.Add(editItemDouble);
            }
            if (PeseeSaisiePoidsManuelle || PeseeSaisiePoidsManuelleP2)
            {
                // With only the P2 flag set, these items exist while DateHeure1 and Poids1 do not.
                // InitDonneesPesee1 then shows text while InitDonneesPesee2 shows editors.
                DonneesModifiables.Add(new EditItemT<FHPesees>("DateHeure2", FHPesees.DateHeure2, false, nameof(FHPesees.DateHeure2)));
                editItemDouble = new EditItemT<FHPesees>("Poids2", FHPesees.Poids2, false, nameof(FHPesees.Poids2));
                editItemDouble.OnValueChange += EditItemFHPesees_OnValueChange;
                DonneesModifiables.Add(editItemDouble);
            }

            if (PeseeSaisiePoidsManuelle)
            {
                // The _1 and _2 suffixes keep the keys of the two weighings apart. Each search bar
                // starts on the entity whose id is stored on the record and is filtered with
                // Actif.
                DonneesModifiables.Add(SearchBarViewModel<PMPont>.CreationSearchBar("PMPont_1", Repo<workEntities, PMPont>.findElement(w => w.Id == FHPesees.PMPointPassage1_Id), false, false, true, false, w => w.Actif, "CalcReference"));
                DonneesModifiables.Add(SearchBarViewModel<PMIndicateur>.CreationSearchBar("PMIndicateur_1", Repo<workEntities, PMIndicateur>.findElement(w => w.Id == FHPesees.PMIndicateur1_Id), Action == DetailActions.Consulter, false, true, false, w => w.Actif, "CalcReference"));
                DonneesModifiables.Add(SearchBarViewModel<PMBorne>.CreationSearchBar("PMBorne_1", Repo<workEntities, PMBorne>.findElement(w => w.Id == FHPesees.PMBorne1_Id), false, false, true, false, w => w.Actif, "CalcReference"));
            }
            if (PeseeSaisiePoidsManuelle || PeseeSaisiePoidsManuelleP2)
            {
                DonneesModifiables.Add(SearchBarViewModel<PMPont>.CreationSearchBar("PMPont_2", Repo<workEntities, PMPont>.findElement(w => w.Id == FHPesees.PMPointPassage2_Id), false, false, true, false, w => w.Actif, "CalcReference"));
                DonneesModifiables.Add(SearchBarViewModel<PMIndicateur>.CreationSearchBar("PMIndicateur_2", Repo<workEntities, PMIndicateur>.findElement(w => w.Id == FHPesees.PMIndicateur2_Id), false, false, true, false, w => w.Actif, "CalcReference"));
                DonneesModifiables.Add(SearchBarViewModel<PMBorne>.CreationSearchBar("PMBorne_2", Repo<workEntities, PMBorne>.findElement(w => w.Id == FHPesees.PMBorne2_Id), false, false, true, false, w => w.Actif, "CalcReference"));
            }
            // Added in every mode, so InitDonneesPoidsComplementaires finds it once this method
            // has run.
            EditItemT<FHPesees> editItemStr = new EditItemT<FHPesees>("PoidsAnnonce", FHPesees.PoidsAnnonce, Action == DetailActions.Consulter, nameof(FHPesees.PoidsAnnonce));
            DonneesModifiables.Add(editItemStr);
        }


 

        /// <summary>
        /// Replaces DonneesPoids with a new collection rather than updating its rows, which is how
        /// the value-change handler refreshes the display. Weights use the format 0.## kg with the
        /// current culture's separator: 1234.567 gives 1234.57 kg, 1200 gives 1200 kg, and a null
        /// weight gives an empty string.
        /// </summary>
        private void InitDonneesPoids()
        {
            DonneesPoids = new ObservableCollection<UserControl>();
            DonneesPoids.Add(new ItemView(PoidsBrutLib, FHPesees.PoidsBrut.HasValue ? FHPesees.PoidsBrut.Value.ToString("0.## kg") : "", System.Windows.HorizontalAlignment.Right));
            DonneesPoids.Add(new ItemView(PoidsTareLib, FHPesees.PoidsTare.HasValue ? FHPesees.PoidsTare.Value.ToString("0.## kg") : "", System.Windows.HorizontalAlignment.Right));
            DonneesPoids.Add(new ItemView(PoidsNetLib, FHPesees.PoidsNet.HasValue ? FHPesees.PoidsNet.Value.ToString("0.## kg") : "", System.Windows.HorizontalAlignment.Right));

            PoidsNetBaseControl = new ItemView(PoidsNetBaseLib, FHPesees.PoidsNetBase.HasValue ? FHPesees.PoidsNetBase.Value.ToString("0.## kg") : "", System.Windows.HorizontalAlignment.Right);
            // The final net control shows PoidsNet, the same value as the net row above, while the
            // base control shows PoidsNetBase.
            PoidsNetFinalControl = new ItemView(PoidsNetFinalLib, FHPesees.PoidsNet.HasValue ? FHPesees.PoidsNet.Value.ToString("0.## kg") : "", System.Windows.HorizontalAlignment.Right) ;
        }

        /// <summary>
        /// Builds the identification rows: type, number, site, then the Annule, Exporte and Sens
        /// items. Each row uses the editor from DonneesModifiables when manual entry is on, and
        /// plain text otherwise.
        /// </summary>
        private void InitDonneesInformations()
        {
            DonneesInformations = new ObservableCollection<UserControl>();

            // The type label comes from a Z_Liste row matching table FHPesees, field Type and the
            // current type number, and is resolved to text through its message id. Any failure is
            // swallowed and leaves an empty label.
            String typepesee = "";
            try
            {

                Z_Liste typepeseeZliste = Repo<workEntities, Z_Liste>.findElement(w => w.RefTable == nameof(FHPesees) && w.RefChamp == nameof(FHPesees.Type) && w.NoParam == FHPesees.Type);
                if (typepeseeZliste != null)
                    typepesee = Messages.getMessage(typepeseeZliste.PMessage_Id,false);
            }
            catch (Exception)
            {

            }
            //Type Pesée
            if (PeseeSaisiePoidsManuelle || PeseeSaisiePoidsManuelleP2)
            {
                // When the type editor is not found, the row is left out rather than falling back
                // to text.
                EditItemT<FHPesees> eiType = getDonneeModifiable(nameof(FHPesees.Type)) as EditItemT<FHPesees>;
                if (eiType != null)
                    DonneesInformations.Add(new ItemView(TypePeseeLib, eiType.userControl));
            }
            else
            {
                DonneesInformations.Add(new ItemView(TypePeseeLib, typepesee, System.Windows.HorizontalAlignment.Left));
            }

            //Numero Pesée
            if (PeseeSaisiePoidsManuelle)
            {
                // Same rule for the number: editor in full manual mode, and no row if it is
                // missing.
                EditItemT<FHPesees> eiNum = getDonneeModifiable(nameof(FHPesees.Numero)) as EditItemT<FHPesees>;
                if (eiNum != null)
                    DonneesInformations.Add(new ItemView(NumeroLib, eiNum.userControl));
            }
            else
            {
                DonneesInformations.Add(new ItemView(NumeroLib, FHPesees.Numero.ToString(), System.Windows.HorizontalAlignment.Right));
            }


            if (PeseeSaisiePoidsManuelle)
            {
                // The site search bar is added as is, without an ItemView wrapper.
                SearchBar vSiteSearchBar = getDonneeModifiable(nameof(V_Site)) as SearchBar;
                if (vSiteSearchBar != null)
                    DonneesInformations.Add(vSiteSearchBar);
            }
            else
            {
                // Read-only site shows the site's CalcReference, or the raw id when no site
                // matches it. With a null or empty creation id the row is omitted.
                if (FHPesees.V_SiteCreation_Id != null && FHPesees.V_SiteCreation_Id.Length > 0)
                {
                    //Récupération du V_Site
                    V_Site vSiteElement = Repo<workEntities, V_Site>.findElement(w => w.Id == FHPesees.V_SiteCreation_Id);
                    if (vSiteElement != null)
                        DonneesInformations.Add(new ItemView(SiteLib, vSiteElement.CalcReference, System.Windows.HorizontalAlignment.Left));
                    else
                        DonneesInformations.Add(new ItemView(SiteLib, FHPesees.V_SiteCreation_Id, System.Windows.HorizontalAlignment.Left));

                }
            }

            

            StackPanel stackBlo = new StackPanel();
            stackBlo.Orientation = System.Windows.Controls.Orientation.Horizontal;

            //Annule
            EditItemT<FHPesees> editItemBool = getDonneeModifiable(nameof(FHPesees.Annule)) as EditItemT<FHPesees>;
            if (editItemBool != null)
                DonneesInformations.Add(new ItemView(AnnuleLib, editItemBool.userControl));

            //Exporte
            editItemBool = getDonneeModifiable(nameof(FHPesees.Exporte)) as EditItemT<FHPesees>;
            if (editItemBool != null)
                DonneesInformations.Add(new ItemView(ExporteLib, editItemBool.userControl));

            //Sens
            editItemBool = getDonneeModifiable(nameof(FHPesees.FGSensMouvement_Sens)) as EditItemT<FHPesees>;
            if (editItemBool != null)
                DonneesInformations.Add(new ItemView(SensLib, editItemBool.userControl));
        }


        /// <summary>
        /// Called by the type, Poids1 and Poids2 editors. It stores the new value on FHPesees,
        /// derives gross and tare for the brut/tare weighing types, computes net according to
        /// ModeCalculPoidsNet, and rebuilds the weight rows. A weight is stored only when it
        /// arrives as a decimal. Any other value type leaves the weight unchanged, but the
        /// computations below still run.
        /// </summary>
        private void EditItemFHPesees_OnValueChange(string propertyName, object value)
        {
            if (propertyName == nameof(EvbeRel.Work.FHPesees.Poids1) && value is decimal d)
                FHPesees.Poids1 = d;
            else if (propertyName == nameof(EvbeRel.Work.FHPesees.Poids2) && value is decimal d2)
                FHPesees.Poids2 = d2;
            else if (propertyName == nameof(EvbeRel.Work.FHPesees.Type))
                try
                {
                    // A value that cannot convert to an int is ignored, and the previous type is
                    // kept.
                    FHPesees.Type = Convert.ToInt32(value);
                }
                catch (Exception)
                {
                }
            // For the two brut/tare types, the heavier weighing becomes gross and the lighter
            // becomes tare, whatever their order. For example, Poids1 = 12000 and Poids2 = 30000
            // give gross 30000 and tare 12000. When the two are equal, Poids1 is taken as gross.
            // Other types leave gross and tare as they were.
            switch (FHPesees.Type)
            {

                case (int)TypePesee.Pesee_Brut_Tare:
                case (int)TypePesee.Pesee_Brut_Tare_RechercheVehicule:
                    if (FHPesees.Poids2.HasValue && FHPesees.Poids1.HasValue)
                    {
                        if (FHPesees.Poids2.Value > FHPesees.Poids1.Value)
                        {
                            FHPesees.PoidsBrut = FHPesees.Poids2;
                            FHPesees.PoidsTare = FHPesees.Poids1;
                        }
                        else
                        {
                            FHPesees.PoidsBrut = FHPesees.Poids1;
                            FHPesees.PoidsTare = FHPesees.Poids2;
                        }
                    }
                    break;
            }
            // Net changes only when both operands have values; otherwise the previous PoidsNet is
            // kept. With the example above, brut minus tare and second minus first both give
            // 18000, while first minus second gives -18000. Any unrecognised mode is handled as
            // second minus first.
            switch (ModeCalculPoidsNet)
            {
                case (int)EvbeRel.ENUMS.TypeCalculPoidsNet.POIDS_BRUT_MOINS_TARE:
                    //Poids Net = Poids Brut - Poids Tare
                    if (FHPesees.PoidsBrut.HasValue && FHPesees.PoidsTare.HasValue)
                    {
                        FHPesees.PoidsNet = FHPesees.PoidsBrut.Value - FHPesees.PoidsTare.Value;
                    }
                    break;
                case (int)EvbeRel.ENUMS.TypeCalculPoidsNet.PREMIERE_PESEE_MOINS_SECONDE_PESEE:
                    //Poids Net = Poids 1 - Poids 2
                    if (FHPesees.Poids2.HasValue && FHPesees.Poids1.HasValue)
                    {
                        FHPesees.PoidsNet = FHPesees.Poids1.Value - FHPesees.Poids2.Value;
                    }
                    break;
                case (int)EvbeRel.ENUMS.TypeCalculPoidsNet.SECONDE_PESEE_MOINS_PREMIERE_PESEE:
                default:
                    //Poids Net = Poids 2 - Poids 1
                    if (FHPesees.Poids2.HasValue && FHPesees.Poids1.HasValue)
                    {
                        FHPesees.PoidsNet = FHPesees.Poids2.Value - FHPesees.Poids1.Value;
                    }
                    break;
            }
            // Rebuilds DonneesPoids so the displayed gross, tare and net match the new values.
            InitDonneesPoids();
        }

        /// <summary>
        /// Puts the PoidsAnnonce editor, created in every mode, in its own collection.
        /// </summary>
        private void InitDonneesPoidsComplementaires()
        {
            DonneesPoidsComplementaires = new ObservableCollection<UserControl>();
            EditItemT<FHPesees> eiPesee = getDonneeModifiable(nameof(FHPesees.PoidsAnnonce)) as EditItemT<FHPesees>;
            if (eiPesee != null)
                DonneesPoidsComplementaires.Add(new ItemView(FUniPeseeViewModel.PoidsAnnonceLib, eiPesee.userControl));
        }

        /// <summary>
        /// Builds the first-weighing rows: date and weight as editors in full manual mode or as
        /// text otherwise, the DSD1 value, the PMPont, PMIndicateur and PMBorne entries, and
        /// finally the axle weights.
        /// </summary>
        private void InitDonneesPesee1()
        {
            DonneesPesee1 = new ObservableCollection<UserControl>();
            if (PeseeSaisiePoidsManuelle)
            {
                EditItemT<FHPesees> editItemDateHeure = getDonneeModifiable(nameof(FHPesees.DateHeure1)) as EditItemT<FHPesees>;
                if (editItemDateHeure != null)
                    DonneesPesee1.Add(new ItemView(DateHeureLib, editItemDateHeure.userControl));
                editItemDateHeure = getDonneeModifiable(nameof(FHPesees.Poids1)) as EditItemT<FHPesees>;
                if (editItemDateHeure != null)
                    DonneesPesee1.Add(new ItemView(PoidsLib, editItemDateHeure.userControl));
            }
            else
            {
                // The date uses the default ToString of the current culture, and a missing date
                // shows as empty.
                DonneesPesee1.Add(new ItemView(DateHeureLib, FHPesees.DateHeure1.HasValue ? FHPesees.DateHeure1.Value.ToString() : "", System.Windows.HorizontalAlignment.Left));
                DonneesPesee1.Add(new ItemView(PoidsLib, FHPesees.Poids1.HasValue ? FHPesees.Poids1.Value.ToString("0.## kg") : "", System.Windows.HorizontalAlignment.Right));
            }

            DonneesPesee1.Add(new ItemView(DSD1Lib, FHPesees.DSD1.HasValue ? FHPesees.DSD1.Value.ToString() : "", System.Windows.HorizontalAlignment.Right));


            if (PeseeSaisiePoidsManuelle)
            {
                SearchBar pmPont = getDonneeModifiable("PMPont_1") as SearchBar;
                if (pmPont != null)
                    DonneesPesee1.Add(pmPont);
                pmPont = getDonneeModifiable("PMIndicateur_1") as SearchBar;
                if (pmPont != null)
                    DonneesPesee1.Add(pmPont);
                pmPont = getDonneeModifiable("PMBorne_1") as SearchBar;
                if (pmPont != null)
                    DonneesPesee1.Add(pmPont);
            }
            else
            {
                // Read-only entries show the stored id, a hyphen, then the stored designation.
                DonneesPesee1.Add(new ItemView(PointPassageLib, FHPesees.PMPointPassage1_Id.ToString() + "-" + FHPesees.PMPointPassage1_Designation, System.Windows.HorizontalAlignment.Left));
                DonneesPesee1.Add(new ItemView(IndicateurLib, FHPesees.PMIndicateur1_Id.ToString() + "-" + FHPesees.PMIndicateur1_Designation, System.Windows.HorizontalAlignment.Left));
                DonneesPesee1.Add(new ItemView(BorneLib, FHPesees.PMBorne1_Id.ToString() + "-" + FHPesees.PMBorne1_Designation, System.Windows.HorizontalAlignment.Left));
            }
            // Any exception while reading the axles is swallowed, and the axle row is left out.
            try
            {
                if (FHPesees.FHPesees_Essieu != null && FHPesees.FHPesees_Essieu.Count > 0)
                {
                    // Axle rows of any type other than Pesee_Brut belong to the first weighing;
                    // InitDonneesPesee2 takes the Pesee_Brut ones.
                    var my = FHPesees.FHPesees_Essieu.Where(w => w.FHPesees_Type != (int)TypePesee.Pesee_Brut);
                    if (my.Count() > 0)
                    {
                        string strEssieux = "";
                        // Rows are listed by Ordre, one per line, joined with CRLF. Each weight is
                        // rounded to whole kilograms and right-aligned in 20 characters. For
                        // example, Ordre 1 with 7450.4 gives "1 : " followed by 13 spaces and
                        // "7450 kg".
                        foreach (var item in my.OrderBy(w => w.Ordre))
                        {
                            if (strEssieux.Length > 0)
                                strEssieux += "\r\n";
                            strEssieux += item.Ordre.ToString() + " : " + item.Poids.ToString("#0 kg").PadLeft(20);
                        }
                        DonneesPesee1.Add(new ItemView(EssieuxLib, strEssieux, System.Windows.HorizontalAlignment.Left));
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Builds the second-weighing rows in the same order as InitDonneesPesee1, but shows
        /// editors when either manual flag is set, matching the items created for the second
        /// weighing.
        /// </summary>
        private void InitDonneesPesee2()
        {
            DonneesPesee2 = new ObservableCollection<UserControl>();

            if (PeseeSaisiePoidsManuelle || PeseeSaisiePoidsManuelleP2)
            {
                EditItemT<FHPesees> editItemDateHeure = getDonneeModifiable(nameof(FHPesees.DateHeure2)) as EditItemT<FHPesees>;
                if (editItemDateHeure != null)
                    DonneesPesee2.Add(new ItemView(DateHeureLib, editItemDateHeure.userControl));
                editItemDateHeure = getDonneeModifiable(nameof(FHPesees.Poids2)) as EditItemT<FHPesees>;
                if (editItemDateHeure != null)
                    DonneesPesee2.Add(new ItemView(PoidsLib, editItemDateHeure.userControl));
            }
            else
            {
                DonneesPesee2.Add(new ItemView(DateHeureLib, FHPesees.DateHeure2.HasValue ? FHPesees.DateHeure2.Value.ToString() : "", System.Windows.HorizontalAlignment.Left));
                DonneesPesee2.Add(new ItemView(PoidsLib, FHPesees.Poids2.HasValue ? FHPesees.Poids2.Value.ToString("0.## kg") : "", System.Windows.HorizontalAlignment.Right));
            }
            // DSD2 is always read-only text, empty when it has no value.
            DonneesPesee2.Add(new ItemView(DSD2Lib, FHPesees.DSD2.HasValue ? FHPesees.DSD2.Value.ToString() : "", System.Windows.HorizontalAlignment.Right));

            if (PeseeSaisiePoidsManuelle || PeseeSaisiePoidsManuelleP2)
            {
                // These keys exist whenever either flag is set, because CreationDonneesModifiables
                // creates the _2 search bars under the same condition.
                SearchBar pmPont = getDonneeModifiable("PMPont_2") as SearchBar;
                if (pmPont != null)
                    DonneesPesee2.Add(pmPont);
                pmPont = getDonneeModifiable("PMIndicateur_2") as SearchBar;
                if (pmPont != null)
                    DonneesPesee2.Add(pmPont);
                pmPont = getDonneeModifiable("PMBorne_2") as SearchBar;
                if (pmPont != null)
                    DonneesPesee2.Add(pmPont);
            }
            else
            {
                // Same id-hyphen-designation text as the first weighing, read from the
                // second-weighing fields.
                DonneesPesee2.Add(new ItemView(PointPassageLib, FHPesees.PMPointPassage2_Id.ToString() + "-" + FHPesees.PMPointPassage2_Designation, System.Windows.HorizontalAlignment.Left));
                DonneesPesee2.Add(new ItemView(IndicateurLib, FHPesees.PMIndicateur2_Id.ToString() + "-" + FHPesees.PMIndicateur2_Designation, System.Windows.HorizontalAlignment.Left));
                DonneesPesee2.Add(new ItemView(BorneLib, FHPesees.PMBorne2_Id.ToString() + "-" + FHPesees.PMBorne2_Designation, System.Windows.HorizontalAlignment.Left));
            }
            try
            {
                if (FHPesees.FHPesees_Essieu != null && FHPesees.FHPesees_Essieu.Count > 0)
                {
                    // Only axle rows typed Pesee_Brut are listed here, with the same ordering and
                    // formatting as the first weighing. Exceptions are swallowed the same way.
                    var my = FHPesees.FHPesees_Essieu.Where(w => w.FHPesees_Type == (int)TypePesee.Pesee_Brut);
                    if (my.Count() > 0)
                    {
                        string strEssieux = "";
                        foreach (var item in my.OrderBy(w => w.Ordre))
                        {
                            if (strEssieux.Length > 0)
                                strEssieux += "\r\n";
                            strEssieux += item.Ordre.ToString() + " : " + item.Poids.ToString("#0 kg").PadLeft(20);
                        }
                        DonneesPesee2.Add(new ItemView(EssieuxLib, strEssieux, System.Windows.HorizontalAlignment.Left));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

    }

}
