/*
 * Sets up the detail screen for one weighing record (FHPesees) when it is added, edited or viewed.
 * The constructor works in a fixed order. It loads the trolley list, then resets the shared static
 * Started and Locker from the base view model. It then prepares the record and decides which
 * weights are entered by hand, and picks the weighing mode from the record's Type. After that it
 * wires resources, trolley change handlers and the cancel, validate and advanced-mode commands,
 * reads the net-weight calculation mode, and builds the editable data before the Init methods.
 * getDonneeModifiable then finds entries in that editable data by field reference or search bar
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using EvbeRel;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using System.Windows;
using PW.Frames.LorriraFramesControls;
using EvbeRel.Frames;
using EvbeRel.Param;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Repositories;
using PW.Api;
using EvbeRel.MVVM;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniDetFHPeseesViewModel : FUniPeseeViewModel
    {
        /// <summary>
        /// Created in the constructor before the try block, so its ItemList exists even when the
        /// later setup throws.
        /// </summary>
        private PeseeChariotViewModel _PeseeChariotViewModel;
        public PeseeChariotViewModel PeseeChariotViewModel
        {
            get { return _PeseeChariotViewModel; }
            set { _PeseeChariotViewModel = value; Raise("PeseeChariotViewModel"); }
        }

        public List<FGChariot> FGChariots { get; set; } = new List<FGChariot>();

        public string ChariotLib { get; set; }

        public BitmapImage ChariotImage { get; set; }

        private UserControl _PoidsNetFinalControl;
        public UserControl PoidsNetFinalControl
        {
            get { return _PoidsNetFinalControl; }
            set { _PoidsNetFinalControl = value; Raise("PoidsNetFinalControl"); }
        }

        private UserControl _PoidsNetBaseControl;
        public UserControl PoidsNetBaseControl
        {
            get { return _PoidsNetBaseControl; }
            set { _PoidsNetBaseControl = value; Raise("PoidsNetBaseControl"); }
        }

        /// <summary>
        /// Declared static with new, so one image is shared by every instance and hides the base
        /// member; each construction reassigns it.
        /// </summary>
        public static new BitmapImage PeseeImage { get; set; }

        public static new BitmapImage DonneesImage { get; set; }

        public PRessourceViewModel BPModeAvance { get; set; }

        private ICommand _ModeAvance;
        public ICommand ModeAvance { get { return _ModeAvance; } set { _ModeAvance = value; } }

        /// <summary>
        /// Frame that hosts this screen: the cancel and validate commands return to it, and
        /// ModeAvance calls into it through dynamic.
        /// </summary>
        private BasicFrame Parent;
        private DetailActions Action;

        /// <summary>
        /// Set only in the constructor. When true, both weights are entered by hand; the P2 flag
        /// means only the second weighing is. Either flag decides whether the trailer and container
        /// search bars stay editable outside the Ajouter action.
        /// </summary>
        private bool PeseeSaisiePoidsManuelle;
        private bool PeseeSaisiePoidsManuelleP2;

        /// <summary>
        /// Stays 0 when no PGParametre row exists or reading it throws.
        /// </summary>
        private int ModeCalculPoidsNet;

        /// <summary>
        /// Holds EditItemT&lt;FHPesees&gt; and SearchBar objects, which getDonneeModifiable
        /// searches by name.
        /// </summary>
        private List<object> DonneesModifiables = new List<object>();

        public Visibility BPValiderVisibility
        {
            get
            {
                // Hidden keeps the button's layout space, unlike Collapsed. In MODIFIER_EN_ATTENTE
                // the separate ValiderEnAttente command is offered instead. The getter computes
                // the value at each read and the empty setter ignores assignments.
                if (Action == DetailActions.MODIFIER_EN_ATTENTE) return Visibility.Hidden;
                else return Visibility.Visible;
            }
            private set { }
        }

        public bool TabChariotIsEnabled
        {
            get
            {
                // Enabled only for Type 2 records, and false while FHPesees is null. No change
                // notification is raised, so bindings see the value as of their last read.
                if (FHPesees != null) return FHPesees.Type == 2;
                else return false;
            }
            private set { }
        }

        public Visibility TabChariotVisibility
        {
            get
            {
                // Re-evaluated on every read from the FLstFGChariot activation flag.
                if (Z_PersoTableApi.getActif("FLstFGChariot")) return System.Windows.Visibility.Visible;
                else return System.Windows.Visibility.Collapsed;
            }
            private set { }
        }

        private ICommand _ValiderEnAttente;
        public ICommand ValiderEnAttente
        {
            get { return _ValiderEnAttente; }
            set { _ValiderEnAttente = value; }
        }

        private ObservableCollection<UserControl> _DonneesPoids;
        private ObservableCollection<UserControl> _DonneesInformations;
        private ObservableCollection<UserControl> _DonneesPesee1;
        private ObservableCollection<UserControl> _DonneesPesee2;
        private ObservableCollection<UserControl> _DonneesPoidsComplementaires;

        /// Constructeurs ///

        public FUniDetFHPeseesViewModel(DetailActions action, FHPesees fHPesees, BasicFrame parent)
        {
            Parent = parent;

            Action = action;

            PeseeChariotViewModel = new PeseeChariotViewModel();
            // One ItemPeseeChariot per FGChariot in the repository, labelled with its Id and with
            // no quantities set yet.
            PeseeChariotViewModel.ItemList = Repo<workEntities, FGChariot>.findElements().Select(w => new ItemPeseeChariot() { Label = w.Id, FGChariot = w }).ToList();

            try
            {
                // Started stays false until the end of the try block, so any exception in between
                // leaves it false. Locker is static, so a new object here replaces the lock shared
                // with every other instance.
                FUniPeseeViewModel.Started = false;
                SwitchP1 = false;

                FUniPeseeViewModel.Locker = new Object();

                // Peseé en saisie
                if (action == DetailActions.Ajouter)
                {
                    // Ajouter is manual entry unless the source record has Type 4. A non-Type-4
                    // source has its DSD1, DSD2, NumeroJournalier and, outside SQLite, its Id
                    // cleared, so these values are not carried over from it.
                    PeseeSaisiePoidsManuelle = true;
                    if (fHPesees != null)
                    {
                        FHPesees = fHPesees;

                        if (fHPesees.Type == 4)
                        {
                            PeseeSaisiePoidsManuelle = false;
                        }
                        else
                        {
                            FHPesees.DSD1 = null;
                            FHPesees.DSD2 = null;
                            FHPesees.NumeroJournalier = null;

                            if (workEntities.IsSQLiteDataBase == false) FHPesees.Id = Guid.Empty;
                        }
                    }
                    //Nouvelle pesée en mode chariot et conteneurs vides
                    else
                    {
                        // A blank record gets both timestamps set to now and Type 2.
                        FHPesees = new FHPesees();
                        FHPesees.DateHeure1 = DateTime.Now;
                        FHPesees.DateHeure2 = DateTime.Now;

                        FHPesees.Type = 2;
                    }
                }
                else
                {
                    FHPesees = (fHPesees != null) ? fHPesees : new FHPesees();

                    // Example: a record with neither DSD set gives full manual entry. Type 2 with
                    // DSD1 set and DSD2 null sets only P2. Type 3 with DSD1 set leaves both flags
                    // false.
                    if (FHPesees.DSD1 == null && FHPesees.DSD2 == null) PeseeSaisiePoidsManuelle = true;
                    else if (FHPesees.Type == 1 || (FHPesees.Type == 2 && FHPesees.DSD2 == null)) PeseeSaisiePoidsManuelleP2 = true;

                    // Copies each saved trolley line's Quantite1 and Quantite2 onto the list item
                    // with the same FGChariot Id, and skips lines with no match. The OnValueChange
                    // handlers are attached later, so these assignments do not call
                    // majPoidsChariot.
                    if (FHPesees.FHPesees_Chariot != null && PeseeChariotViewModel != null)
                    {
                        foreach (FHPesees_Chariot itemChariot in FHPesees.FHPesees_Chariot)
                        {
                            ItemPeseeChariot selectedChariot = PeseeChariotViewModel.ItemList.FirstOrDefault(w => w.FGChariot.Id == itemChariot.FGChariot.Id);
                            if (selectedChariot != null)
                            {
                                selectedChariot.IntEnChar = itemChariot.Quantite1;
                                selectedChariot.IntSoChar = itemChariot.Quantite2;
                            }
                        }
                    }
                }

                Stop = false;

                PontViewModels = FUniSupervisionViewModel.getPonts();

                FUniPeseesEntreeViewModel = new FUniPeseesEntreeViewModel(null, this, true);

                ModePesee = FUniPeseeViewModel.ModePesee1;
                SelectedPontViewModel = PontViewModels.FirstOrDefault();
                // Stop is false here, so the token is never cancelled; changing Stop later does
                // not affect this token.
                Token = new CancellationToken(Stop);
                PontSelection = false;

                // Record Type maps to mode key: 2 gives 1, 3 gives 2, and 1 or any other value
                // gives 0.
                switch (FHPesees.Type)
                {
                    case 2:
                        ModePeseeSelection = ModePesee.FirstOrDefault(w => w.Key == 1);
                        break;
                    case 3:
                        ModePeseeSelection = ModePesee.FirstOrDefault(w => w.Key == 2);
                        break;
                    case 1:
                    default:
                        ModePeseeSelection = ModePesee.FirstOrDefault(w => w.Key == 0);
                        break;
                }

                FUniPeseeViewModel.Started = true;
                // Any exception from the block above is only printed, and construction continues
                // with whatever state was reached.
                CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier.ActiviteFichierPesee);
            }
            catch (Exception e) { Console.WriteLine(e.Message); }

            BPModeAvance = new PRessourceViewModel()
            {
                Type = TypeRessource.PRessource,
                Id = "BPModeAvance",
                Icone = PRessourceAPI.getRessource("BPModifier").Icone,
                Message = "Mode avancé"
            };

            PeseeImage = PRessourceAPI.getImage("FUniPesee", TypeRessource.PRessource);
            PW.Frames.LorriraFramesViewModel.FUniDetFHPeseesViewModel.DonneesImage = PRessourceAPI.getImage("25", TypeRessource.PRessource);

            // The label comes from the dictionary entry for the FGChariot table and falls back to
            // "Chariot". The image stays null when the entry or its Icone is missing.
            PDicoTable dico = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == "FGChariot");
            if (dico != null && dico.PMessage_Id != null)
            {
                ChariotLib = Messages.getMessage(dico.PMessage_Id);
            }
            else ChariotLib = "Chariot";

            if (dico != null && dico.Icone != null) ChariotImage = PRessourceAPI.getImage(dico.Icone);

            // Replaces a null flag with false so later reads of GestionChariotActive need no null
            // check.
            if (FHPesees != null && FHPesees.GestionChariotActive == null) FHPesees.GestionChariotActive = false;

            // From here on, every quantity change on a trolley item calls majPoidsChariot.
            foreach (ItemPeseeChariot item in PeseeChariotViewModel.ItemList)
                item.OnValueChange += new ItemPeseeChariot.ValueChangeDelegate(majPoidsChariot);

            // Returns to the parent frame without calling ValidationPesee.
            AnnulerPesee = new BasicCommand(w => {
                RALVALINWindow.changePFrame(Parent, true);
            });

            // Leaves the screen only when ValidationPesee returns true. Failures while refreshing
            // the supervision list are ignored, so they never block the return to Parent.
            ValiderPesee = new BasicCommand(w =>
            {
                if (ValidationPesee())
                {
                    try
                    {
                        FUniSupervisionViewModel.RefreshListeFHPesees();
                    }
                    catch (Exception){ }
                    RALVALINWindow.changePFrame(Parent, true);
                }
            });

            // la pesée est enregistrée ; le bon de livraison reste en attente (FUniLstV_BL_EnAttente)
            ValiderEnAttente = ValiderPesee;

            // Calls actionSwitcher on the parent through dynamic with the Consulter action. If the
            // parent lacks those members, the runtime binder exception is caught and printed.
            ModeAvance = new BasicCommand(w =>
            {
                try
                {
                    ((dynamic)Parent).actionSwitcher(DetailActions.Consulter, ((dynamic)Parent).PFenetre_Liste.BPConsulter, (int)DetailActions.Consulter);
                }
                catch (Exception e) { Console.WriteLine(e.Message); }
            });

            try
            {
                // Takes the mode from the first PGParametre found, if any.
                PGParametre parametre = Repo<workEntities, PGParametre>.findElement();
                if (parametre != null) ModeCalculPoidsNet = parametre.ModeCalculPoidsNet;
            }
            catch (Exception) { }

            // Runs after FHPesees, both manual-entry flags and ModeCalculPoidsNet are set, so
            // these builders see their final values.
            CreationDonneesModifiables();
            InitDonneesPoids();
            InitDonneesInformations();
            InitDonneesPesee1();
            InitDonneesPesee2();
            InitDonneesPoidsComplementaires();

            // In MODIFIER_EN_ATTENTE every activity search bar becomes read-only, and in all other
            // actions it is editable.
            if (FUniPeseeActiviteFichierViewModel.SearchBar != null) FUniPeseeActiviteFichierViewModel.SearchBar.IsNotReadOnly = Action != DetailActions.MODIFIER_EN_ATTENTE;
            foreach (ISearchBarViewModel item in FUniPeseeActiviteFichierViewModel.ActiviteFichiersFacultatifs)item.IsNotReadOnly = Action != DetailActions.MODIFIER_EN_ATTENTE;
            foreach (ISearchBarViewModel item in FUniPeseeActiviteFichierViewModel.ActiviteFichiersObligatoires) item.IsNotReadOnly = Action != DetailActions.MODIFIER_EN_ATTENTE;

            // Example: Consulter on a Type 3 record with DSD1 set leaves both flags false, so
            // these four bars are read-only. The same record under Ajouter keeps them editable.
            if (PeseeSaisiePoidsManuelle || PeseeSaisiePoidsManuelleP2)
            {
                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque.IsNotReadOnly = (Action != DetailActions.MODIFIER_EN_ATTENTE);
                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer.IsNotReadOnly = (Action != DetailActions.MODIFIER_EN_ATTENTE);

                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer.IsNotReadOnly = (Action != DetailActions.MODIFIER_EN_ATTENTE);
                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque.IsNotReadOnly = (Action != DetailActions.MODIFIER_EN_ATTENTE);
            }
            else
            {
                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGRemorque.IsNotReadOnly = (Action == DetailActions.Ajouter);
                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelFGContainer.IsNotReadOnly = (Action == DetailActions.Ajouter);

                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGContainer.IsNotReadOnly = (Action == DetailActions.Ajouter);
                if (FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque != null) FUniPeseeActiviteFichierViewModel.MultiSearchBarViewModelSortieFGRemorque.IsNotReadOnly = (Action == DetailActions.Ajouter);
            }
        }

        /// <summary>
        /// Raise fires only when a collection is replaced. Adding or removing controls relies on
        /// the ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<UserControl> DonneesPoids
        {
            get { return _DonneesPoids; }
            set { _DonneesPoids = value; Raise("DonneesPoids"); }
        }

        public ObservableCollection<UserControl> DonneesInformations
        {
            get { return _DonneesInformations; }
            set { _DonneesInformations = value; Raise("DonneesInformations"); }
        }

        public ObservableCollection<UserControl> DonneesPesee1
        {
            get { return _DonneesPesee1; }
            set { _DonneesPesee1 = value; Raise("DonneesPesee1"); }
        }

        public ObservableCollection<UserControl> DonneesPesee2
        {
            get { return _DonneesPesee2; }
            set { _DonneesPesee2 = value; Raise("DonneesPesee2"); }
        }

        public ObservableCollection<UserControl> DonneesPoidsComplementaires
        {
            get { return _DonneesPoidsComplementaires; }
            set { _DonneesPoidsComplementaires = value; Raise("DonneesPoidsComplementaires"); }
        }

        /// Méthodes ///

        private object getDonneeModifiable(string name)
        {
            // Returns the first EditItemT whose RefChamp equals name, or the first SearchBar whose
            // Name equals it. The string comparison is ordinal and case-sensitive. Other item
            // types are skipped, and the result is null when nothing matches or the list is null.
            object retour = null;

            if (DonneesModifiables != null)
            {
                foreach (object item in DonneesModifiables)
                {
                    if (item is EditItemT<FHPesees>)
                    {
                        if ((item as EditItemT<FHPesees>).RefChamp == name)
                        {
                            retour = item;
                            break;
                        }
                    }
                    else if (item is SearchBar)
                    {
                        if ((item as SearchBar).Name == name)
                        {
                            retour = item;
                            break;
                        }
                    }
                }
            }

            return retour;
        }
    }
}
