/*
 * Backs the screen that shows, creates or edits one apport record (FHApport), depending on the
 * DetailActions value passed to the constructor. The constructor picks the record: a new one for
 * Ajouter, the given one otherwise. CreationDonneesModifiables then builds the header editors into
 * DonneesModifiables, and InitDonneesProduits and InitDonneesInformations wrap the product rows
 * and header editors into the bound collections. That order matters because
 * InitDonneesInformations finds the editors by name in DonneesModifiables. ValiderPesee runs
 * ValidationApport, which checks the inputs, copies the edited values back onto FHApport, rebuilds
 * its details, and then updates or adds the record through the repository. The counter
 * nombreProduit is shared between the initial product rows and the add-row command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using EvbeRel.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using EvbeRel.MultiSite;
using System.Threading;
using PW.Frames.LorriraFramesControls;

namespace PW.Frames.LorriraFramesViewModel {
    /// <summary>
    /// Inherits the weighing activity-file state from FUniPeseeViewModel, including
    /// FUniPeseeActiviteFichierViewModel, the AnnulerPesee and ValiderPesee commands, GetActivityId
    /// and SetObjectOnPesee, and drives them for an FHApport.
    /// </summary>
    public class FUniDetFHApportViewModel : FUniPeseeViewModel {

        #region Variables

        /// <summary>
        /// Resource fetched in the constructor under the key "BPAjouter"; it raises "BPAjout" when
        /// replaced.
        /// </summary>
        private EvbeRel.ViewModels.PRessourceViewModel _BPAjout;
        /// <summary>
        /// One entry per product row: Item1 is the product SearchBar and Item2 an ItemView holding
        /// the quantity editor. ValidationApport casts the two items to exactly these types, so the
        /// shape must be kept.
        /// </summary>
        private ObservableCollection<Tuple<UserControl, UserControl>> _DonneesDetail;
        /// <summary>
        /// Header editors shown in order Numero, DateHeure, site, Annule, Exporte; any editor that
        /// getDonneeModifiable cannot find is left out.
        /// </summary>
        private ObservableCollection<UserControl> _DonneesInformations;

        /// <summary>
        /// Backing store for FHApportOld; the constructor resets it to null.
        /// </summary>
        private EvbeRel.Work.FHMouvement FHMouvementOld;
        private List<Tuple<int, decimal?>> quantiteDetail = new List<Tuple<int, decimal?>>();

        /// <summary>
        /// Frame that the cancel and validate commands return to through changePFrame. After a
        /// save, it is refreshed when it is an FHApport list.
        /// </summary>
        private EvbeRel.Frames.BasicFrame Parent = null;
        /// <summary>
        /// Screen mode. Consulter makes the activity-file search bars read-only and sets the
        /// read-only style flag on every header editor. Ajouter creates a fresh record and is the
        /// only mode that can add one.
        /// </summary>
        private EvbeRel.ENUMS.DetailActions Action = EvbeRel.ENUMS.DetailActions.Consulter;

        /// <summary>
        /// Mixed list of Api.EditItemT&lt;FHPesees&gt; editors and LorriraFramesControls.SearchBar
        /// controls. getDonneeModifiable looks them up by RefChamp or Name, and ValidationApport
        /// writes them back onto FHApport.
        /// </summary>
        private List<object> DonneesModifiables = new List<object>();
        /// <summary>
        /// Suffix counter for the names of product row controls ("FGProduit_n", "Quantite_n").
        /// InitDonneesProduits resets it to 1, and CmdAjoutDetail stops adding rows once it reaches
        /// 20.
        /// </summary>
        private int nombreProduit = 0;

        private ICommand _CmdAjoutDetail;

        #endregion

        #region Proprietes

        public EvbeRel.ViewModels.PRessourceViewModel BPAjout {
            get {
                return this._BPAjout;
            }
            set {
                this._BPAjout = value;
                this.Raise("BPAjout");
            }
        }
        public ObservableCollection<Tuple<UserControl, UserControl>> DonneesDetail {
            get { return _DonneesDetail; }
            set { _DonneesDetail = value; Raise("DonneesDetail"); }
        }
        public ObservableCollection<UserControl> DonneesInformations {
            get { return _DonneesInformations; }
            set { _DonneesInformations = value; Raise("DonneesInformations"); }
        }
        /// <summary>
        /// Typed view of the inherited FHMouvement; the getter yields null if FHMouvement holds
        /// some other subtype. The setter raises only "FHApport".
        /// </summary>
        public EvbeRel.Work.FHApport FHApport { 
            get {
                return this.FHMouvement as EvbeRel.Work.FHApport;
            }
            set {
                this.FHMouvement = value;
                this.Raise("FHApport");
            }
        }
        /// <summary>
        /// Same `as` cast over FHMouvementOld, so it reads null when the stored value is not an
        /// FHApport.
        /// </summary>
        public EvbeRel.Work.FHApport FHApportOld {
            get { return FHMouvementOld as EvbeRel.Work.FHApport; }
            set { FHMouvementOld = value; Raise("FHApportOld"); }
        }

        /// <summary>
        /// Assigned once in the constructor; the setter raises no change notification.
        /// </summary>
        public ICommand CmdAjoutDetail {
            get {
                return _CmdAjoutDetail;
            }

            set {
                _CmdAjoutDetail = value;
            }
        }

        /// <summary>
        /// These labels are loaded once through Messages.getMessage when the type initializes, and
        /// all instances share them. They are reused both as field captions and in validation
        /// messages.
        /// </summary>
        public static string DateHeureLib { get; set; } = EvbeRel.API.Messages.getMessage(11251);
        public static string NumeroLib { get; set; } = EvbeRel.API.Messages.getMessage(11002);
        public static string AnnuleLib { get; set; } = EvbeRel.API.Messages.getMessage(11099);
        public static string ExporteLib { get; set; } = EvbeRel.API.Messages.getMessage(11100);
        public static string SiteLib { get; set; } = EvbeRel.API.Messages.getMessage(10109);
        public static string ProduitLib { get; set; } = EvbeRel.API.Messages.getMessage(11165);
        /// <summary>
        /// The only label given as a literal instead of a message lookup.
        /// </summary>
        public static string InformationsLib { get; set; } = "Informations";
        #endregion

        #region Construtors

        /// <summary>
        /// The fHApport argument is used only when the action is not Ajouter. Parent is kept for
        /// navigation and for the list refresh after a save.
        /// </summary>
        public FUniDetFHApportViewModel(EvbeRel.ENUMS.DetailActions action, EvbeRel.Work.FHApport fHApport, EvbeRel.Frames.BasicFrame parent) {
            this.Parent = parent;
            Action = action;
            this.BPAjout = EvbeRel.API.PRessourceAPI.getRessource("BPAjouter", EvbeRel.ViewModels.TypeRessource.PRessource);
            this.FHApportOld = null;

            try {
                // Resets the inherited worker state before CommunFUniViewModel sets up the
                // activity files. The token is built from Stop, which is false, so it starts
                // uncancelled.
                Started = false;
                SwitchP1 = false;
                Locker = new object();
                Stop = false;
                Token = new CancellationToken(Stop);
                Started = true;
                // Errors during activity-file setup are swallowed, so the screen still opens with
                // whatever parts were set up before the failure.
                try {
                    this.CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier.ActiviteFichierApports);
                } catch (Exception) { }
                // Ajouter starts from a blank record stamped with the current time. That time
                // seeds the DateHeure editor built in CreationDonneesModifiables.
                if (Action == EvbeRel.ENUMS.DetailActions.Ajouter) {
                    this.FHApport = new EvbeRel.Work.FHApport();
                    this.FHApport.DateHeure = DateTime.Now;
                } else {
                    this.FHApport = (EvbeRel.Work.FHApport)fHApport;
                }
                
            } catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }
            

            // Cancel leaves without writing anything back to FHApport.
            this.AnnulerPesee = new BasicCommand(w => EvbeRel.RALVALINWindow.changePFrame(this.Parent, true));
            // Validate navigates back only when ValidationApport returns true. On failure, the
            // user stays on the screen with the popups it showed.
            this.ValiderPesee = new BasicCommand(w => { if (ValidationApport()) EvbeRel.RALVALINWindow.changePFrame(this.Parent, true); });

            // Appends one empty product row: a product search bar limited to active products, and
            // a quantity editor starting at 0. Nothing happens without a record. The counter grows
            // only after the row is added, so a failing creation leaves it unchanged. Example:
            // with 3 loaded details, nombreProduit is 4 and this command can add rows 4 to 19,
            // that is 16 more.
            this.CmdAjoutDetail = new BasicCommand((w) => {
                try {
                    if(this.FHApport != null) {
                        if (nombreProduit < 20) {
                            decimal? qte = 0;
                            Api.EditItemT<EvbeRel.Work.FHApportDetail> ei = new Api.EditItemT<EvbeRel.Work.FHApportDetail>("Quantite", qte, false, "Quantite_" + nombreProduit.ToString());
                            DonneesDetail.Add(new Tuple<UserControl, UserControl>(SearchBarViewModel<EvbeRel.Work.FGProduit>.CreationSearchBar("FGProduit_" + nombreProduit.ToString(), null, false, true, true, false, z => z.Actif, "CalcReference"), new LorriraFramesControls.ItemView(EvbeRel.API.Messages.getMessage(11370), ei.userControl)));
                            nombreProduit++;
                        }
                    }
                }catch(Exception) { }
            });
            // Must run before InitDonneesInformations, which reads the editors it creates. It also
            // defaults V_SiteCreation_Id on the record itself.
            this.CreationDonneesModifiables();

            this.InitDonneesProduits();
            this.InitDonneesInformations();

            // Each activity-file search bar, including the trailer and container multi-selects,
            // becomes read-only in Consulter and editable in the other modes. The single bars are
            // checked for null, but the two lists are iterated directly.
            if (this.FUniPeseeActiviteFichierViewModel.SearchBar != null) this.FUniPeseeActiviteFichierViewModel.SearchBar.IsNotReadOnly = !(Action == EvbeRel.ENUMS.DetailActions.Consulter);
            foreach (ISearchBarViewModel item in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersFacultatifs) item.IsNotReadOnly = !(Action == EvbeRel.ENUMS.DetailActions.Consulter);
            foreach (ISearchBarViewModel item in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires) item.IsNotReadOnly = !(Action == EvbeRel.ENUMS.DetailActions.Consulter);
            if (this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque != null) this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque.IsNotReadOnly = !(Action == EvbeRel.ENUMS.DetailActions.Consulter);
            if (this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer != null) this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer.IsNotReadOnly = !(Action == EvbeRel.ENUMS.DetailActions.Consulter);
            if (this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer != null) this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer.IsNotReadOnly = !(Action == EvbeRel.ENUMS.DetailActions.Consulter);
            if (this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque != null) this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque.IsNotReadOnly = !(Action == EvbeRel.ENUMS.DetailActions.Consulter);
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Rebuilds DonneesDetail from the record's current details, replacing any existing rows.
        /// Each product is looked up again by FGProduit_Id, and an unknown id gives a search bar
        /// with nothing selected.
        /// </summary>
        private void InitDonneesProduits() {
            this.DonneesDetail  = new ObservableCollection<Tuple<UserControl, UserControl>>();
            // Rows are numbered from 1, so the n-th stored detail gets the suffix n, and the add
            // command continues from the next number.
            nombreProduit = 1;
            if (this.FHApport.FHApportDetail != null) {
                foreach (EvbeRel.Work.FHApportDetail detail in this.FHApport.FHApportDetail) {
                    Api.EditItemT<EvbeRel.Work.FHApportDetail> ei = new Api.EditItemT<EvbeRel.Work.FHApportDetail>("Quantite", detail.Quantite, false, "Quantite_" + nombreProduit.ToString() );
                    this.DonneesDetail.Add(new Tuple<UserControl, UserControl>(SearchBarViewModel<EvbeRel.Work.FGProduit>.CreationSearchBar("FGProduit_" + nombreProduit.ToString() , EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGProduit>.findElement(w => w.Id == detail.FGProduit_Id), false, true, true, false, z => z.Actif, "CalcReference"), new LorriraFramesControls.ItemView(EvbeRel.API.Messages.getMessage(11370), ei.userControl)));
                    nombreProduit++;
                }
            }
        }

        /// <summary>
        /// Wraps header editors in captioned ItemViews, in display order. The site search bar goes
        /// in without a wrapper, and it exists only when sites were found.
        /// </summary>
        private void InitDonneesInformations() {
            this.DonneesInformations = new ObservableCollection<UserControl>();
            Api.EditItemT<EvbeRel.Work.FHPesees> ei = getDonneeModifiable("Numero") as Api.EditItemT<EvbeRel.Work.FHPesees>;
            if (ei != null) this.DonneesInformations.Add(new LorriraFramesControls.ItemView(NumeroLib, ei.userControl));
            ei = getDonneeModifiable("DateHeure") as Api.EditItemT<EvbeRel.Work.FHPesees>;
            if (ei != null) this.DonneesInformations.Add(new LorriraFramesControls.ItemView(DateHeureLib, ei.userControl));
            LorriraFramesControls.SearchBar sb = getDonneeModifiable("V_Site") as LorriraFramesControls.SearchBar;
            if (sb != null) this.DonneesInformations.Add(sb);
            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;
            ei = getDonneeModifiable("Annule") as Api.EditItemT<EvbeRel.Work.FHPesees>;
            if (ei != null) this.DonneesInformations.Add(new LorriraFramesControls.ItemView(AnnuleLib, ei.userControl));
            ei = getDonneeModifiable("Exporte") as Api.EditItemT<EvbeRel.Work.FHPesees>;
            if (ei != null) this.DonneesInformations.Add(new LorriraFramesControls.ItemView(ExporteLib, ei.userControl));

        }

        /// <summary>
        /// The third argument of each EditItemT is true for Annule and Exporte only in Consulter.
        /// For Numero, DateHeure and the site it is true in both Modifier and Consulter, so these
        /// three are false only in Ajouter.
        /// </summary>
        private void CreationDonneesModifiables() {
            
            DonneesModifiables.Add(new Api.EditItemT<EvbeRel.Work.FHPesees>("Annule", this.FHApport.Annule, Action == EvbeRel.ENUMS.DetailActions.Consulter, "Annule"));
            DonneesModifiables.Add(new Api.EditItemT<EvbeRel.Work.FHPesees>("Exporte", this.FHApport.Exporte, Action == EvbeRel.ENUMS.DetailActions.Consulter, "Exporte"));
            DonneesModifiables.Add(new Api.EditItemT<EvbeRel.Work.FHPesees>("Numero", this.FHApport.Numero, Action == EvbeRel.ENUMS.DetailActions.Modifier || Action == EvbeRel.ENUMS.DetailActions.Consulter, "Numero"));
            // The site editor is built only when at least one site exists. Without it,
            // ValidationApport neither requires nor writes a site.
            List<EvbeRel.Work.V_Site> list_site = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.V_Site>.findElementsEnd();
            if(list_site != null && list_site.Count > 0) {
                // Defaults the creation site only when none is set. It prefers the current site if
                // that site has ServerType 1, and otherwise takes the first site with ServerType
                // 1. If there is none, the value stays null.
                if (this.FHApport.V_SiteCreation_Id == null) {
                    if (list_site.FirstOrDefault(w => w.ServerType == 1 && w.Id == SiteApi.CurrentSiteId) == null) {
                        EvbeRel.Work.V_Site site = list_site.FirstOrDefault(w => w.ServerType == 1);
                        if (site != null) this.FHApport.V_SiteCreation_Id = site.Id;
                    } else this.FHApport.V_SiteCreation_Id = SiteApi.CurrentSiteId;
                }
                // The search bar is named "V_Site" so getDonneeModifiable and ValidationApport can
                // find it. It preselects the record's creation site and offers only ServerType 1
                // sites.
                DonneesModifiables.Add(SearchBarViewModel<EvbeRel.Work.V_Site>.CreationSearchBar("V_Site", EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.V_Site>.findElement(w => w.Id == this.FHApport.V_SiteCreation_Id), Action == EvbeRel.ENUMS.DetailActions.Modifier || Action == EvbeRel.ENUMS.DetailActions.Consulter, false, true, false, z => z.ServerType == 1, "CalcReference"));
            }
            DonneesModifiables.Add(new Api.EditItemT<EvbeRel.Work.FHPesees>("DateHeure", this.FHApport.DateHeure, Action == EvbeRel.ENUMS.DetailActions.Modifier || Action == EvbeRel.ENUMS.DetailActions.Consulter, "DateHeure"));
        }
        private void SearchBarViewModel_ItemChanged(object sender, PropertyChangedEventArgs e) {
            if (sender is SearchBarViewModel<EvbeRel.Work.FGProduit>) {
                
            }
        }
        /// <summary>
        /// Linear search through DonneesModifiables: editors match on RefChamp, search bars on
        /// Name, and entries of any other type are skipped. The first match wins, and null comes
        /// back when nothing matches. Callers cast the result and treat null as "editor not
        /// present".
        /// </summary>
        private object getDonneeModifiable(string name) {
            object o = null;
            if(DonneesModifiables != null) {
                foreach(object oo in DonneesModifiables) {
                    if(oo is Api.EditItemT<EvbeRel.Work.FHPesees>) {
                        if((oo as Api.EditItemT<EvbeRel.Work.FHPesees>).RefChamp == name) {
                            o = oo;
                            break;
                        } 
                    }else if (oo is LorriraFramesControls.SearchBar) {
                        if ((oo as LorriraFramesControls.SearchBar).Name == name) {
                            o = oo;
                            break;
                        }
                    }
                }
            }
            return o;
        }
        /// <summary>
        /// Returns true only when the record was saved. Nothing is written onto FHApport when any
        /// check fails. The steps are: check required inputs, check text lengths, copy editor and
        /// activity-file values onto the record, rebuild details, then update the record if its Id
        /// exists or add it in Ajouter mode.
        /// </summary>
        private bool ValidationApport() {
            bool ok = false;
            List<string> ManquantesErreur = new List<string>();
            List<string> ErreursFacultatifs = new List<string>();

            // A JustObject bar is satisfied only by a selected object. Other bars also accept
            // non-blank typed text, and their label is listed as missing only when both are
            // absent.
            foreach (ISearchBarViewModel item in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires) {
                if (item.JustObject) {
                    if ((item as dynamic).ItemT == null ) {
                        ManquantesErreur.Add(string.Format("{0}", item.Libelle));
                    }
                } else {
                    if ((item as dynamic).ItemT == null && string.IsNullOrWhiteSpace((item as dynamic).BindingValue)) {
                        ManquantesErreur.Add(string.Format("{0}", item.Libelle));
                    }
                }
            }
            // Length checks run on mandatory and optional bars whose free text was typed without
            // selecting an object. Any exception, such as a table with neither a free-entry nor a
            // reference column, ends the remaining checks silently.
            try {
                foreach (ISearchBarViewModel item in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires) {
                    dynamic o = (item as dynamic).ItemT;
                    dynamic b = (item as dynamic).BindingValue;
                    if (!item.JustObject && o == null) {
                        // Uses the bar's generic type name to find its table map. It prefers the
                        // free-entry column, or the reference column when there is none or the bar
                        // is FullObject. The column name must match a property of FHApport.
                        EvbeRel.Extended.ViewModel.TableMap columMap = EvbeRel.Extended.ViewModel.TableMap.GetTable(item.GetType().GenericTypeArguments[0].Name);
                        EvbeRel.Extended.ViewModel.ColumnMap propertyMap = columMap.ColumnMaps.FirstOrDefault(w => w.IsValeurEnSaisieLibre);
                        if (propertyMap == null || item.FullObject) propertyMap = columMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
                        var property = typeof(EvbeRel.Work.FHApport).GetProperties().FirstOrDefault(w => w.Name == propertyMap.ColumnName);
                        if (b is string) {
                            var maxLengthAttribute = property.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.StringLengthAttribute), false).Cast<System.ComponentModel.DataAnnotations.StringLengthAttribute>().SingleOrDefault();
                            if (maxLengthAttribute != null) {
                                int lng = maxLengthAttribute.MaximumLength;
                                // Example: a StringLength of 50 and 62 typed characters add
                                // "Libelle : <message> (50)". A limit of 0 or less is ignored.
                                // Length errors from mandatory bars also land in
                                // ErreursFacultatifs.
                                if (lng > 0 && (b as string).Length > lng) {
                                    ErreursFacultatifs.Add(string.Format("{0} : {1}", item.Libelle, FUniPeseeViewModel.LongueurMaximaleDepassee + " (" + lng.ToString() + ")"));
                                }
                            }
                        }
                    }
                }
                foreach (ISearchBarViewModel item in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersFacultatifs) {
                    dynamic o = (item as dynamic).ItemT;
                    dynamic b = (item as dynamic).BindingValue;
                    if (!item.JustObject && o == null) {
                        EvbeRel.Extended.ViewModel.TableMap columMap = EvbeRel.Extended.ViewModel.TableMap.GetTable(item.GetType().GenericTypeArguments[0].Name);
                        EvbeRel.Extended.ViewModel.ColumnMap propertyMap = columMap.ColumnMaps.FirstOrDefault(w => w.IsValeurEnSaisieLibre);
                        if (propertyMap == null || item.FullObject) propertyMap = columMap.ColumnMaps.FirstOrDefault(w => w.IsReference);
                        var property = typeof(EvbeRel.Work.FHApport).GetProperties().FirstOrDefault(w => w.Name == propertyMap.ColumnName);
                        if (b is string) {
                            var maxLengthAttribute = property.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.StringLengthAttribute), false).Cast<System.ComponentModel.DataAnnotations.StringLengthAttribute>().SingleOrDefault();
                            if (maxLengthAttribute != null) {
                                int lng = maxLengthAttribute.MaximumLength;
                                if (lng > 0 && (b as string).Length > lng) {
                                    ErreursFacultatifs.Add(string.Format("{0} : {1}", item.Libelle, FUniPeseeViewModel.LongueurMaximaleDepassee + " (" + lng.ToString() + ")"));
                                }
                            }
                        }
                    }
                }
            } catch (Exception) {
            }
            
            // A missing activity blocks the save. The same id is used later to load PAActivite
            // onto the record.
            string id = GetActivityId();
            if (id == null) {
                ErreursFacultatifs.Add(string.Format("{0}", PasDActivite));
            }
            // Date and site are required only when their editors exist; eiDate is reused below for
            // the detail dates and the creation date.
            Api.EditItemT<EvbeRel.Work.FHPesees> eiDate = getDonneeModifiable("DateHeure") as Api.EditItemT<EvbeRel.Work.FHPesees>;
            if (eiDate != null) {
                if(eiDate.getValue() == null) ManquantesErreur.Add(string.Format("{0}", DateHeureLib));
            }
            LorriraFramesControls.SearchBar sbSite = getDonneeModifiable("V_Site") as LorriraFramesControls.SearchBar;
            if (sbSite != null) {
                if((sbSite.DataContext as dynamic).ItemT == null) ManquantesErreur.Add(string.Format("{0}", SiteLib));
            }

            // Any collected message blocks the save; only in this branch are the record, its
            // details and the repository touched.
            if(ManquantesErreur.Count == 0 && ErreursFacultatifs.Count == 0) {
                // Each editor writes its value through its propertyInfo. One failing property is
                // logged and skipped, so the others are still written.
                foreach (object o in DonneesModifiables) {
                    try {
                        if (o is Api.EditItemT<EvbeRel.Work.FHPesees>)
                            (o as Api.EditItemT<EvbeRel.Work.FHPesees>).propertyInfo.SetValue(this.FHApport, (o as Api.EditItemT<EvbeRel.Work.FHPesees>).getValue());
                        else if (o is LorriraFramesControls.SearchBar) {
                            // Only the "V_Site" bar is handled. It sets both the creation site id
                            // and its designation, or clears both when nothing is selected.
                            EvbeRel.Work.V_Site v_Site = ((o as LorriraFramesControls.SearchBar).DataContext as dynamic).ItemT as EvbeRel.Work.V_Site;
                            if ((o as LorriraFramesControls.SearchBar).Name == "V_Site") {
                                if (v_Site != null) {
                                    this.FHApport.V_SiteCreation_Id = v_Site.Id;
                                    this.FHApport.V_SiteCreation_Designation = v_Site.Designation;
                                } else {
                                    this.FHApport.V_SiteCreation_Id = null;
                                    this.FHApport.V_SiteCreation_Designation = null;
                                }
                            }
                        }
                               
                    } catch (Exception en) {
                        Console.WriteLine(en.Message);
                    }
                                
                }
                // For JustObject bars, the selected object is passed as is. Otherwise, if nothing
                // is selected and no text was typed, a new default instance of the bar's TypeOfT
                // is passed. Typed text is passed with the bar's generic type.
                foreach (ISearchBarViewModel item in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires) {

                    dynamic o = (item as dynamic).ItemT;
                    dynamic b = (item as dynamic).BindingValue;
                    if (item.JustObject) {
                        this.SetObjectOnPesee(o, this.FHApport);
                    } else {
                        if (o == null) {
                            if (b == null || b.ToString().Length == 0)
                                this.SetObjectOnPesee<object>(Activator.CreateInstance(item.TypeOfT), this.FHApport);
                            else
                                this.SetObjectOnPesee(item.GetType().GenericTypeArguments[0], this.FHApport, b);
                        } else this.SetObjectOnPesee(o, this.FHApport);
                    }
                }
                // Optional bars follow the non-JustObject rule of the mandatory loop.
                foreach (ISearchBarViewModel item in this.FUniPeseeActiviteFichierViewModel.ActiviteFichiersFacultatifs) {
                    dynamic o = (item as dynamic).ItemT;
                    dynamic b = (item as dynamic).BindingValue;
                    if (o == null) {
                        if (b == null || b.ToString().Length == 0)
                            this.SetObjectOnPesee<object>(Activator.CreateInstance(item.TypeOfT), this.FHApport);
                        else
                            this.SetObjectOnPesee(item.GetType().GenericTypeArguments[0], this.FHApport, b);
                    } else this.SetObjectOnPesee(o, this.FHApport);
                }

                // Runs after the activity files are applied, so the linked fields copied by
                // AffectationDonneesGestionLiees come from the ids just set. Its loop over details
                // sees the old details, because they are replaced only further down.
                this.FHApport.PAActivite = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.PAActivite>.findElement(w => w.Id == id);
                this.AffectationDonneesGestionLiees();

                if (this.FHApport.FHApportDetail == null) this.FHApport.FHApportDetail = new List<EvbeRel.Work.FHApportDetail>();
                else {
                    List<EvbeRel.Work.FHApportDetail> lstA = this.FHApport.FHApportDetail.ToList();
                }

                // Details are rebuilt as new objects from the rows, one per row with a selected
                // product; rows without a product are dropped. Each new detail copies the
                // product's designations, unit and product type directly.
                List<EvbeRel.Work.FHApportDetail> lst = new List<EvbeRel.Work.FHApportDetail>();
                foreach(Tuple<UserControl, UserControl> o in DonneesDetail) {
                    if(o != null) {
                        try {
                            EvbeRel.Work.FGProduit produit = ((o.Item1 as SearchBar).DataContext as dynamic).ItemT as EvbeRel.Work.FGProduit;
                            if(produit != null) {
                                decimal? qte = null;
                                try {
                                    // Reads the quantity from the editor inside the row's
                                    // ItemView; if the chain fails, the quantity stays null and
                                    // the detail is still saved.
                                    qte = ((((o.Item2 as ItemView).DataContext) as ItemViewViewModel).ValueControl.Content as dynamic).Value;
                                } catch (Exception) { }
                                EvbeRel.Work.FHApportDetail f = new EvbeRel.Work.FHApportDetail();
                                f.FGProduit_Id = produit.Id;
                                f.FGProduit_Designation = produit.Designation;
                                f.FGProduit_DesignationComp1 = produit.DesignationComp1;
                                f.FGProduit_DesignationComp2 = produit.DesignationComp2;
                                f.FGProduit_DesignationComp3 = produit.DesignationComp3;
                                f.FGProduit_PolluantOrganiquePersistant = produit.PolluantOrganiquePersistant;
                                if (produit.FGUnite != null) f.FGUnite_Id = produit.FGUnite.Id;
                                if (produit.FGTypeProduit != null) {
                                    f.FGTypeProduit_Id = produit.FGTypeProduit.Id;
                                    f.FGTypeProduit_Designation = produit.FGTypeProduit.Designation;
                                }
                                f.Quantite = qte;
                                // Details take the header date when one is entered, otherwise the
                                // current time.
                                if (eiDate != null && eiDate.getValue() != null) f.DateHeure = (DateTime)eiDate.getValue();
                                else f.DateHeure = DateTime.Now;
                                // A new detail starts with Numero 0, so each one is numbered
                                // through AffectationNumero.
                                if (f.Numero == 0) {
                                    f.AffectationNumero();
                                }
                                lst.Add(f);
                            }
                        } catch (Exception ) { }
                    }
                }
                // When the record belongs to another site, that site id alone goes to the
                // repository call. Example: current site "A" and creation site "B" give ["B"]; a
                // matching site gives null.
                List<String> lstsite = null;
                if (this.FHApport.V_SiteCreation_Id != SiteApi.CurrentSiteId) {
                    lstsite = new List<string>();
                    lstsite.Add(this.FHApport.V_SiteCreation_Id);
                }
                Guid idApport = default(Guid);
                if (this.FHApport != null) idApport = this.FHApport.Id;
                // The branch is chosen by whether the Id is already stored, not by Action. A found
                // record is updated even in Ajouter. A missing record outside Ajouter is neither
                // added nor updated, and ok stays false with no popup.
                bool exist = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FHApport>.findElement(w => w.Id == idApport) != null;
                if (exist) {
                    try {
                        this.FHApport.DateModification = DateTime.Now;
                        this.FHApport.Z_UtilisateurModification_Id = EvbeRel.API.UserApi.CurrentUser.Id;
                        this.FHApport.V_SiteModification_Id = EvbeRel.MultiSite.SiteApi.CurrentSiteId;
                        this.FHApport.V_SiteModification_Designation = EvbeRel.MultiSite.SiteApi.CurrentSiteDesignation;
                    } catch (Exception) { }

                    // Trailers and containers are cleared and rebuilt from the current
                    // multi-selections, so deselected ones disappear.
                    if (this.FUniPeseeActiviteFichierViewModel != null) {
                        this.FHApport.FHMouvement_Remorque.Clear();
                        if (this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque != null && this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque.ItemsT.Count > 0) {
                            foreach (EvbeRel.Work.FGRemorque r in this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque.ItemsT) {
                                this.FHApport.FHMouvement_Remorque.Add(new EvbeRel.Work.FHMouvement_Remorque() {
                                    FGRemorque_Id = r.Id,
                                    FGRemorque_Tare = (r as EvbeRel.Work.FGRemorque).Tare,
                                    FGTypeRemorque_Id = (r as EvbeRel.Work.FGRemorque).FGTypeRemorque != null ? (r as EvbeRel.Work.FGRemorque).FGTypeRemorque.Id : null,
                                    FGTypeRemorque_Designation = (r as EvbeRel.Work.FGRemorque).FGTypeRemorque != null ? (r as EvbeRel.Work.FGRemorque).FGTypeRemorque.Designation : null
                                });
                            }
                        }

                        this.FHApport.FHMouvement_Container.Clear();
                        if (this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer != null && this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer.ItemsT.Count > 0) {
                            foreach (EvbeRel.Work.FGContainer r in this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer.ItemsT) {
                                this.FHApport.FHMouvement_Container.Add(new EvbeRel.Work.FHMouvement_Container() {
                                    FGContainer_Id = r.Id,
                                    FGTypeContainer_Id = (r as EvbeRel.Work.FGContainer).FGTypeContainer != null ? (r as EvbeRel.Work.FGContainer).FGTypeContainer.Id : null,
                                    FGTypeContainer_Designation = (r as EvbeRel.Work.FGContainer).FGTypeContainer != null ? (r as EvbeRel.Work.FGContainer).FGTypeContainer.Designation : null
                                });
                            }
                        }
                        // Containers from the exit selection are added only when their id is not
                        // already listed, so a container selected on both sides appears once.
                        if (this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer != null && this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer.ItemsT.Count > 0) {
                            foreach (EvbeRel.Work.FGContainer r in this.FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer.ItemsT) {
                                EvbeRel.Work.FHMouvement_Container c = this.FHApport.FHMouvement_Container.FirstOrDefault(w => w.FGContainer_Id == r.Id);
                                if (c == null) this.FHApport.FHMouvement_Container.Add(new EvbeRel.Work.FHMouvement_Container() {
                                    FGContainer_Id = r.Id,
                                    FGContainer_Tare = (r as EvbeRel.Work.FGContainer).Tare,
                                    FGTypeContainer_Id = (r as EvbeRel.Work.FGContainer).FGTypeContainer != null ? (r as EvbeRel.Work.FGContainer).FGTypeContainer.Id :null,
                                    FGTypeContainer_Designation = (r as EvbeRel.Work.FGContainer).FGTypeContainer != null ? (r as EvbeRel.Work.FGContainer).FGTypeContainer.Designation : null
                                });
                            }
                        }
                    }

                    // Any change clears the export flag and marks the record "M".
                    if (this.FHApport.Exporte) {
                        this.FHApport.Exporte = false;
                    }
                    this.FHApport.Etat = "M";
                    try {
                        this.FHApport.FHApportDetail = lst;
                    } catch (Exception) { }
                    // ok becomes true here whatever changeElement returns.
                    EvbeRel.Work.FHApport fHApportChange = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FHApport>.changeElement(this.FHApport, lstsite);
                    ok = true;
                }
                else if (Action == EvbeRel.ENUMS.DetailActions.Ajouter) {
                    // Stamps creation date and user, and takes DateHeure from the editor. Errors
                    // in these stamps are swallowed. The record gets a number when it still has 0,
                    // and ok is true only when addElement succeeds.
                    try {
                        this.FHApport.DateCreation = DateTime.Now;
                        this.FHApport.Z_UtilisateurCreation_Id = EvbeRel.API.UserApi.CurrentUser.Id;
                        if (eiDate != null && eiDate.getValue() != null) this.FHApport.DateHeure = (DateTime)eiDate.getValue();
                    } catch (Exception) { }
                    if (this.FHApport.Numero == 0) {
                        this.FHApport.AffectationNumero();
                    }
                    try {
                        this.FHApport.FHApportDetail = lst;
                    } catch (Exception) { }
                    if (EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FHApport>.addElement(this.FHApport, lstsite))
                        ok = true;

                }

                // The parent list is refreshed and the entity reloaded after any save attempt,
                // even one that left ok false.
                if(this.Parent is EvbeRel.Frames.TFrames.Lists.FList<EvbeRel.Work.workEntities, EvbeRel.Work.FHApport>)
                    (this.Parent as EvbeRel.Frames.TFrames.Lists.FList<EvbeRel.Work.workEntities, EvbeRel.Work.FHApport>).fillData(true, true, true);

                EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities>.ReloadEntity(this.FHApport);
            } else { 
                // At most two popups: one listing missing required values, one listing length or
                // activity errors.
                if (ManquantesErreur.Count > 0) EvbeRel.API.PopupApi.ShowModal(EvbeRel.ENUMS.PopupType.Avertissement, false, FUniPeseeViewModel.Erreur, string.Format("{0} : {1}", FUniPeseeViewModel.FichierManquant, string.Join(", ", ManquantesErreur)), EvbeRel.ENUMS.PopupSize.Little);
                if (ErreursFacultatifs.Count > 0) EvbeRel.API.PopupApi.ShowModal(EvbeRel.ENUMS.PopupType.Avertissement, false, FUniPeseeViewModel.Erreur, string.Format("{0} : {1}", FUniPeseeViewModel.Erreurs, string.Join(", ", ErreursFacultatifs)), EvbeRel.ENUMS.PopupSize.Little);
                ok = false;
            }
            // Called only after a successful update or add, once the details have been replaced.
            if(ok) {
                Api.ApportApi.SuppressionApportDetailOrpheline();
            }
            return ok;
        }
        /// <summary>
        /// Affectation de l'adresse (Pays et Type) aux éléments : FGChantier, FGOrigine, FGDestination, FGTiers, FGTransporteur
        /// </summary>
        protected virtual void AffectationDonneesGestionLiees() {
            // Copies country and type data from the linked construction site, origin, destination,
            // third party and carrier, and code data from the product, onto the record. An empty
            // or null id, a failed lookup, or a null sub-object leaves the matching fields as they
            // were. It is virtual, so a subclass can change these copies.
            if (this.FHApport != null) {
                if (this.FHApport.FGChantier_Id != null) {
                    if (this.FHApport.FGChantier_Id.Length > 0) {
                        EvbeRel.Work.FGChantier chantier = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGChantier>.findElement(w => w.Id == this.FHApport.FGChantier_Id);
                        if (chantier != null) {
                            if (chantier.FGPays != null) {
                                this.FHApport.FGChantier_FGPays_Id = chantier.FGPays.Id;
                                this.FHApport.FGChantier_Pays = chantier.FGPays.Pays;
                            }
                            if (chantier.FGTypeChantier != null) {
                                this.FHApport.FGTypeChantier_Id = chantier.FGTypeChantier.Id;
                                this.FHApport.FGTypeChantier_Designation = chantier.FGTypeChantier.Designation;
                            }
                        }
                    }
                }
                if (this.FHApport.FGOrigine_Id != null) {
                    if (this.FHApport.FGOrigine_Id.Length > 0) {
                        EvbeRel.Work.FGOrigine origine = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGOrigine>.findElement(w => w.Id == this.FHApport.FGOrigine_Id);
                        if (origine != null) {
                            if (origine.FGPays != null) {
                                this.FHApport.FGOrigine_FGPays_Id = origine.FGPays.Id;
                                this.FHApport.FGOrigine_Pays = origine.FGPays.Pays;
                            }
                            if (origine.FGTypeOrigine != null) {
                                this.FHApport.FGTypeOrigine_Id = origine.FGTypeOrigine.Id;
                                this.FHApport.FGTypeOrigine_Designation = origine.FGTypeOrigine.Designation;
                            }
                        }
                    }
                }
                if (this.FHApport.FGDestination_Id != null) {
                    if (this.FHApport.FGDestination_Id.Length > 0) {
                        EvbeRel.Work.FGDestination destination = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGDestination>.findElement(w => w.Id == this.FHApport.FGDestination_Id);
                        if (destination != null) {
                            if (destination.FGPays != null) {
                                this.FHApport.FGDestination_FGPays_Id = destination.FGPays.Id;
                                this.FHApport.FGDestination_Pays = destination.FGPays.Pays;
                            }
                            if (destination.FGTypeDestination != null) {
                                this.FHApport.FGTypeDestination_Id = destination.FGTypeDestination.Id;
                                this.FHApport.FGTypeDestination_Designation = destination.FGTypeDestination.Designation;
                            }
                        }
                    }
                }
                if (this.FHApport.FGTiers_Id != null) {
                    if (this.FHApport.FGTiers_Id.Length > 0) {
                        EvbeRel.Work.FGTiers tiers = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGTiers>.findElement(w => w.Id == this.FHApport.FGTiers_Id);
                        if (tiers != null) {
                            if (tiers.FGPays != null) {
                                this.FHApport.FGTiers_FGPays_Id = tiers.FGPays.Id;
                                this.FHApport.FGTiers_Pays = tiers.FGPays.Pays;
                            }
                            if (tiers.FGTypeTiers != null) {
                                this.FHApport.FGTypeTiers_Id = tiers.FGTypeTiers.Id;
                                this.FHApport.FGTypeTiers_Designation = tiers.FGTypeTiers.Designation;
                            }
                        }
                    }
                }
                if (this.FHApport.FGTransporteur_Id != null) {
                    if (this.FHApport.FGTransporteur_Id.Length > 0) {
                        EvbeRel.Work.FGTransporteur transporteur = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGTransporteur>.findElement(w => w.Id == this.FHApport.FGTransporteur_Id);
                        if (transporteur != null) {
                            if (transporteur.FGPays != null) {
                                this.FHApport.FGTransporteur_FGPays_Id = transporteur.FGPays.Id;
                                this.FHApport.FGTransporteur_Pays = transporteur.FGPays.Pays;
                            }
                            if (transporteur.FGTypeTransporteur != null) {
                                this.FHApport.FGTypeTransporteur_Id = transporteur.FGTypeTransporteur.Id;
                                this.FHApport.FGTypeTransporteur_Designation = transporteur.FGTypeTransporteur.Designation;
                            }
                        }
                    }
                }

                // The product supplies its type, ADR, waste nomenclature, ONU and waste treatment
                // codes; the treatment code also supplies its Qualification.
                if (this.FHApport.FGProduit_Id != null) {
                    if (this.FHApport.FGProduit_Id.Length > 0) {
                        EvbeRel.Work.FGProduit produit = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGProduit>.findElement(w => w.Id == this.FHApport.FGProduit_Id);
                        if (produit != null) {
                            if (produit.FGTypeProduit != null) {
                                this.FHApport.FGTypeProduit_Id = produit.FGTypeProduit.Id;
                                this.FHApport.FGTypeProduit_Designation = produit.FGTypeProduit.Designation;
                            }
                            if (produit.FGCodeADR != null) {
                                this.FHApport.FGCodeADR_Id = produit.FGCodeADR.Id;
                                this.FHApport.FGCodeADR_Designation = produit.FGCodeADR.Designation;
                            }
                            if (produit.FGCodeNomenclatureDechet != null) {
                                this.FHApport.FGCodeNomenclatureDechet_Id = produit.FGCodeNomenclatureDechet.Id;
                                this.FHApport.FGCodeNomenclatureDechet_Designation = produit.FGCodeNomenclatureDechet.Designation;
                            }
                            if (produit.FGCodeONU != null) {
                                this.FHApport.FGCodeONU_Id = produit.FGCodeONU.Id;
                                this.FHApport.FGCodeONU_Designation = produit.FGCodeONU.Designation;
                            }
                            if (produit.FGCodeTraitementDechet != null) {
                                this.FHApport.FGCodeTraitementDechet_Id = produit.FGCodeTraitementDechet.Id;
                                this.FHApport.FGCodeTraitementDechet_Designation = produit.FGCodeTraitementDechet.Designation;
                                this.FHApport.FGCodeTraitementDechet_Qualification = produit.FGCodeTraitementDechet.Qualification;
                            }
                        }
                    }
                }


                /*
                 * Sur les dets 
                 */
                if (this.FHApport.FHApportDetail != null) {
                    // Copies the product type onto each current detail whose product can be found;
                    // details with no product id are skipped.
                    foreach (EvbeRel.Work.FHApportDetail det in this.FHApport.FHApportDetail) {
                        if (det.FGProduit_Id != null) {
                            if (det.FGProduit_Id.Length > 0) {
                                EvbeRel.Work.FGProduit produit = EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities, EvbeRel.Work.FGProduit>.findElement(w => w.Id == det.FGProduit_Id);
                                if (produit != null) {
                                    if (produit.FGTypeProduit != null) {
                                        det.FGTypeProduit_Id = produit.FGTypeProduit.Id;
                                        det.FGTypeProduit_Designation = produit.FGTypeProduit.Designation;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

    }
}
