/*
 * A view model for the activity-file part of a weighing screen. NewActiviteFichier reads the first
 * PGParametre row and uses its ModeFonctionnementActivite to choose which derived view model to
 * build. It then attaches the parent FUniPeseeViewModel, the requested ETypeActiviteFichier and
 * the parameter row to that instance. Each instance holds three observable lists of search bars
 * whose group visibilities CheckVisibility derives from their counts. It also holds four multi
 * search bars for containers and trailers, and each one's setter also sets its own visibility.
 * ClearActiviteFichier empties all of this and asks the parent to rebuild its entries collection.
 */
using EvbeRel.API;
using EvbeRel.Extended.ViewModel;
using EvbeRel.MVVM;
using EvbeRel.ReflectionApi;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniPeseeActiviteFichierViewModel : Notify
    {
        #region Static methods
        /// <summary>
        /// Instancie un nouveau FUniPeseeActiviteFichierViewModel inséré dans le parent spécifié
        /// selon le paramétrage de l'application
        /// </summary>
        public static FUniPeseeActiviteFichierViewModel NewActiviteFichier(FHMouvement pesee, FUniPeseeViewModel fUniPeseeViewModel, ETypeActiviteFichier typeActiviteFichier)
        {
            // Stays null when the parameter table has no row, so callers must handle a null
            // return.
            FUniPeseeActiviteFichierViewModel result = null;
            using (workEntities workEntities = new workEntities())
            {
                // Only the first parameter row is read; no ordering is applied, so with several
                // rows the one used depends on the query.
                PGParametre fGParametre = workEntities.PGParametre.FirstOrDefault();
                if (fGParametre != null)
                {
                    int mode = fGParametre.ModeFonctionnementActivite;
                    string idActivite = null;
                    // idActivite stays null when no default activity is linked, and it is passed
                    // on only in mode 0.
                    if (fGParametre.PAActivite != null)
                        idActivite = fGParametre.PAActivite.Id;
                    // Mode 0 builds the FUniPeseeActiviteFichierActiviteViewModel variant with
                    // idActivite, mode 1 the Produit variant and mode 2 the Tiers variant.
                    switch (mode)
                    {
                        case 0: result = FUniPeseeActiviteFichierActiviteViewModel.New(fUniPeseeViewModel, idActivite); break;
                        case 1: result = FUniPeseeActiviteFichierProduitViewModel.New(fUniPeseeViewModel); break;
                        case 2: result = FUniPeseeActiviteFichierTiersViewModel.New(fUniPeseeViewModel); break;
                        default: break;
                    }
                    result.Parent = fUniPeseeViewModel;
                }
                // This guard covers the case where no parameter row was found, which skips the
                // assignments below.
                if (result != null)
                {
                    result.TypeActiviteFichier = typeActiviteFichier;
                    // The parameter row is kept in the private PGParametre property after the
                    // context that loaded it is disposed at the end of the using block.
                    result.PGParametre = fGParametre;
                }
                return result;
            }
        }
        #endregion
        /// <summary>
        /// A field initializer, so each new instance loads the WorkEntities assembly and lists all
        /// its types before the constructor body runs.
        /// </summary>
        internal Type[] Types = Assembly.Load("WorkEntities").GetTypes();

        #region Internal members
        /// <summary>
        /// The factory assigns this after construction. ClearActiviteFichier dereferences it, so it
        /// must be set before that method is called.
        /// </summary>
        internal FUniPeseeViewModel Parent { get; set; }
        private PGParametre PGParametre { get; set; }
        #region Internal members ViewModel

        /// <summary>
        /// Calls InitActiviteFichier first so the three collections exist before any binding or
        /// CheckVisibility reads their Count.
        /// </summary>
        internal FUniPeseeActiviteFichierViewModel()
        {
            this.InitActiviteFichier();
            PoidsAnnonceVisibility = Visibility.Collapsed;
            // Overrides the Hidden field initializer with Collapsed. The getter still reports
            // Collapsed regardless while nePasAfficherGestionBL is true.
            BPEnAttenteVisibility = Visibility.Collapsed;
            // The stored value is returned only when nePasAfficherGestionBL is false. Otherwise
            // the getter looks the resource up again on every read.
            BPValider = EvbeRel.API.PRessourceAPI.getRessource("BPValider");
        }

        /// <summary>
        /// Resolves the table name through TableMap and invokes, through ReflectionAPI, the public
        /// static NewSearchBarViewModel on ISearchBarViewModel. It passes the table's mapped type
        /// and the arguments "CalcReference", null, null, then casts the returned object to
        /// ISearchBarViewModel.
        /// </summary>
        internal ISearchBarViewModel CreateGenericSearchBar(string table)
        {
            TableMap map = TableMap.GetTable(table);
            return (ISearchBarViewModel)ReflectionAPI.invokeMethod(typeof(ISearchBarViewModel),
                "NewSearchBarViewModel",
                BindingFlags.Static | BindingFlags.Public,
                new Type[] { map.Type },
                new Object[] { "CalcReference", null, null });
        }

        /// <summary>
        /// Assigns new collection instances through the setters, so bindings are notified of the
        /// replacement. It hides all three groups until CheckVisibility is run on filled lists.
        /// </summary>
        internal void InitActiviteFichier()
        {
            ActiviteFichiersObligatoires = new ObservableCollection<ISearchBarViewModel>();
            ActiviteFichiersARenseigner = new ObservableCollection<ISearchBarViewModel>();
            ActiviteFichiersFacultatifs = new ObservableCollection<ISearchBarViewModel>();
            ActiviteFichiersARenseignerVisible = Visibility.Collapsed;
            ActiviteFichiersFacultatifsVisible = Visibility.Collapsed;
            ActiviteFichiersObligatoiresVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// Unlike InitActiviteFichier, this keeps the same collection instances and clears them, so
        /// existing bindings stay attached. The group visibility flags are not recomputed here;
        /// CheckVisibility must be called afterwards.
        /// </summary>
        internal void ClearActiviteFichier()
        {
            {
                ActiviteFichiersObligatoires.Clear();
                ActiviteFichiersARenseigner.Clear();
                ActiviteFichiersFacultatifs.Clear();
                // Setting the four multi search bars to null also collapses their visibility
                // properties through their setters.
                MultiSearchBarViewModelFGContainer = null;
                MultiSearchBarViewModelFGRemorque = null;
                MultiSearchBarViewModelSortieFGContainer = null;
                MultiSearchBarViewModelSortieFGRemorque = null;
                // Throws if Parent has not been assigned yet.
                Parent.InitFUniPeseeEntreesViewModelCollection();
            }
        }

        /// <summary>
        /// Each group is shown only when its list is non-empty. For example, two mandatory bars and
        /// zero optional ones give Obligatoires Visible and Facultatifs Collapsed. Nothing calls
        /// this automatically when items are added.
        /// </summary>
        internal void CheckVisibility()
        {
            ActiviteFichiersObligatoiresVisible = ActiviteFichiersObligatoires.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            ActiviteFichiersARenseignerVisible = ActiviteFichiersARenseigner.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            ActiviteFichiersFacultatifsVisible = ActiviteFichiersFacultatifs.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #endregion

        private MultiSearchBarViewModel<FGContainer> _MultiSearchBarViewModelFGContainer;
        /// <summary>
        /// The setter keeps the bar and its visibility in step: null gives Collapsed and any
        /// instance gives Visible. The visibility change is raised before the bar's own change
        /// notification.
        /// </summary>
        public MultiSearchBarViewModel<FGContainer> MultiSearchBarViewModelFGContainer
        {
            get { return _MultiSearchBarViewModelFGContainer; }
            set
            {
                _MultiSearchBarViewModelFGContainer = value;
                this.MultiSearchBarViewModelFGContainerVisibility
                    = value == null ? Visibility.Collapsed : Visibility.Visible;
                Raise(() => MultiSearchBarViewModelFGContainer);
            }
        }
        private MultiSearchBarViewModel<FGContainer> _MultiSearchBarViewModelSortieFGContainer;
        /// <summary>
        /// Same coupling as MultiSearchBarViewModelFGContainer, applied to the exit container bar
        /// and its visibility.
        /// </summary>
        public MultiSearchBarViewModel<FGContainer> MultiSearchBarViewModelSortieFGContainer
        {
            get { return _MultiSearchBarViewModelSortieFGContainer; }
            set
            {
                _MultiSearchBarViewModelSortieFGContainer = value;
                this.MultiSearchBarViewModelSortieFGContainerVisibility
                    = value == null ? Visibility.Collapsed : Visibility.Visible;
                Raise(() => MultiSearchBarViewModelSortieFGContainer);
            }
        }
        private MultiSearchBarViewModel<FGRemorque> _MultiSearchBarViewModelFGRemorque;
        /// <summary>
        /// Same coupling as MultiSearchBarViewModelFGContainer, applied to the trailer bar.
        /// </summary>
        public MultiSearchBarViewModel<FGRemorque> MultiSearchBarViewModelFGRemorque
        {
            get { return _MultiSearchBarViewModelFGRemorque; }
            set
            {
                _MultiSearchBarViewModelFGRemorque = value;
                this.MultiSearchBarViewModelFGRemorqueVisibility
                    = value == null ? Visibility.Collapsed : Visibility.Visible;
                Raise(() => MultiSearchBarViewModelFGRemorque);
            }
        }
        private MultiSearchBarViewModel<FGRemorque> _MultiSearchBarViewModelSortieFGRemorque;
        /// <summary>
        /// Same coupling as MultiSearchBarViewModelFGContainer, applied to the exit trailer bar.
        /// </summary>
        public MultiSearchBarViewModel<FGRemorque> MultiSearchBarViewModelSortieFGRemorque
        {
            get { return _MultiSearchBarViewModelSortieFGRemorque; }
            set
            {
                _MultiSearchBarViewModelSortieFGRemorque = value;
                this.MultiSearchBarViewModelSortieFGRemorqueVisibility
                    = value == null ? Visibility.Collapsed : Visibility.Visible;
                Raise(() => MultiSearchBarViewModelSortieFGRemorque);
            }
        }

        private Visibility _MultiSearchBarViewModelFGContainerVisibility;
        /// <summary>
        /// This visibility property is also publicly settable, so a direct assignment can disagree
        /// with whether the matching bar is null until that bar's setter runs again.
        /// </summary>
        public Visibility MultiSearchBarViewModelFGContainerVisibility
        {
            get { return _MultiSearchBarViewModelFGContainerVisibility; }
            set { _MultiSearchBarViewModelFGContainerVisibility = value; Raise(() => MultiSearchBarViewModelFGContainerVisibility); }
        }
        private Visibility _MultiSearchBarViewModelSortieFGContainerVisibility;
        public Visibility MultiSearchBarViewModelSortieFGContainerVisibility
        {
            get { return _MultiSearchBarViewModelSortieFGContainerVisibility; }
            set { _MultiSearchBarViewModelSortieFGContainerVisibility = value; Raise(() => MultiSearchBarViewModelSortieFGContainerVisibility); }
        }
        private Visibility _MultiSearchBarViewModelSortieFGRemorqueVisibility;
        public Visibility MultiSearchBarViewModelSortieFGRemorqueVisibility
        {
            get { return _MultiSearchBarViewModelSortieFGRemorqueVisibility; }
            set { _MultiSearchBarViewModelSortieFGRemorqueVisibility = value; Raise(() => MultiSearchBarViewModelSortieFGRemorqueVisibility); }
        }
        private Visibility _MultiSearchBarViewModelFGRemorqueVisibility;
        public Visibility MultiSearchBarViewModelFGRemorqueVisibility
        {
            get { return _MultiSearchBarViewModelFGRemorqueVisibility; }
            set { _MultiSearchBarViewModelFGRemorqueVisibility = value; Raise(() => MultiSearchBarViewModelFGRemorqueVisibility); }
        }
        private ISearchBarViewModel _SearchBar;
        public ISearchBarViewModel SearchBar
        {
            get { return _SearchBar; }
            set { _SearchBar = value; Raise(() => SearchBar); }
        }
        /// <summary>
        /// The filter expression properties have plain setters with no change notification, so the
        /// UI is not told when they are replaced.
        /// </summary>
        private Expression<Func<PAActivite, bool>> _ExpressionActivite;
        public Expression<Func<PAActivite, bool>> ExpressionActivite
        {
            get { return _ExpressionActivite; }
            set { _ExpressionActivite = value; }
        }
        private Expression<Func<PAActivite_Fichier, bool>> _ExpressionActiviteFichier;
        public Expression<Func<PAActivite_Fichier, bool>> ExpressionActiviteFichier
        {
            get { return _ExpressionActiviteFichier; }
            set { _ExpressionActiviteFichier = value; }
        }

        /// <summary>
        /// Starts as ActiviteFichierPesee. NewActiviteFichier overwrites it with the caller's value
        /// whenever it returns an instance.
        /// </summary>
        private ETypeActiviteFichier _TypeActiviteFichier = ETypeActiviteFichier.ActiviteFichierPesee;
        public ETypeActiviteFichier TypeActiviteFichier
        {
            get { return _TypeActiviteFichier; }
            set { _TypeActiviteFichier = value; }
        }

        private Expression<Func<PAActivite_Fichier_Apport, bool>> _ExpressionActiviteFichierApport;
        public Expression<Func<PAActivite_Fichier_Apport, bool>> ExpressionActiviteFichierApport
        {
            get { return _ExpressionActiviteFichierApport; }
            set { _ExpressionActiviteFichierApport = value; }
        }
        private Expression<Func<PAActivite_Fichier_Acces, bool>> _ExpressionActiviteFichierAcces;
        public Expression<Func<PAActivite_Fichier_Acces, bool>> ExpressionActiviteFichierAcces
        {
            get { return _ExpressionActiviteFichierAcces; }
            set { _ExpressionActiviteFichierAcces = value; }
        }
        /// <summary>
        /// Replacing a list through a setter raises a change notification. Adding or clearing items
        /// relies on ObservableCollection's own notifications instead.
        /// </summary>
        private ObservableCollection<ISearchBarViewModel> _ActiviteFichiersObligatoires;
        public ObservableCollection<ISearchBarViewModel> ActiviteFichiersObligatoires
        {
            get { return _ActiviteFichiersObligatoires; }
            set { _ActiviteFichiersObligatoires = value; Raise(() => ActiviteFichiersObligatoires); }
        }
        private ObservableCollection<ISearchBarViewModel> _ActiviteFichiersARenseigner;
        public ObservableCollection<ISearchBarViewModel> ActiviteFichiersARenseigner
        {
            get
            {
                return _ActiviteFichiersARenseigner;
            }
            set
            {
                _ActiviteFichiersARenseigner = value;
                Raise(() => ActiviteFichiersARenseigner);
            }
        }
        private ObservableCollection<ISearchBarViewModel> _ActiviteFichiersFacultatifs;
        public ObservableCollection<ISearchBarViewModel> ActiviteFichiersFacultatifs
        {
            get { return _ActiviteFichiersFacultatifs; }
            set { _ActiviteFichiersFacultatifs = value; Raise(() => ActiviteFichiersFacultatifs); }
        }

        /// <summary>
        /// Set to Collapsed by InitActiviteFichier and recomputed from the list count by
        /// CheckVisibility.
        /// </summary>
        private Visibility _ActiviteFichiersObligatoiresVisible;
        public Visibility ActiviteFichiersObligatoiresVisible
        {
            get { return _ActiviteFichiersObligatoiresVisible; }
            set { _ActiviteFichiersObligatoiresVisible = value; Raise(() => ActiviteFichiersObligatoiresVisible); }
        }

        private Visibility _ActiviteFichiersARenseignerVisible;
        public Visibility ActiviteFichiersARenseignerVisible
        {
            get
            {
                return _ActiviteFichiersARenseignerVisible;
            }
            set
            {
                _ActiviteFichiersARenseignerVisible = value;
                Raise(() => ActiviteFichiersARenseignerVisible);
            }
        }
        private Visibility _ActiviteFichiersFacultatifsVisible;
        public Visibility ActiviteFichiersFacultatifsVisible
        {
            get { return _ActiviteFichiersFacultatifsVisible; }
            set { _ActiviteFichiersFacultatifsVisible = value; Raise(() => ActiviteFichiersFacultatifsVisible); }
        }

        private Visibility _PoidsAnnonceVisibility = Visibility.Collapsed;
        public Visibility PoidsAnnonceVisibility
        {
            get { return _PoidsAnnonceVisibility; }
            set { _PoidsAnnonceVisibility = value; Raise(() => PoidsAnnonceVisibility); }
        }

        /// <summary>
        /// Initialized to true. While it is true, BPEnAttenteVisibility reports Collapsed and
        /// BPValider returns a fresh resource lookup, ignoring their stored values.
        /// </summary>
        private bool nePasAfficherGestionBL = true;

        private Visibility _BPEnAttenteVisibility = Visibility.Hidden;
        public Visibility BPEnAttenteVisibility
        {
            // The setter is protected, so only this class and derived view models can change the
            // stored value.
            protected set { _BPEnAttenteVisibility = value; Raise(() => BPEnAttenteVisibility); }
            get
            {
                if (nePasAfficherGestionBL)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return _BPEnAttenteVisibility;
                }
            }
        }


        private EvbeRel.ViewModels.PRessourceViewModel _BPValider;
        public EvbeRel.ViewModels.PRessourceViewModel BPValider
        {
            set { _BPValider = value; Raise(() => BPValider); }
            // The setter still stores and raises its value, but the stored value is returned only
            // when nePasAfficherGestionBL is false.
            get
            {
                if (nePasAfficherGestionBL)
                {
                    return EvbeRel.API.PRessourceAPI.getRessource("BPValider");
                }
                else
                {
                    return _BPValider;
                }
            }
        }



        /// <summary>
        /// The badge and vehicle search bars raise a change notification when replaced, with no
        /// visibility property coupled to them.
        /// </summary>
        private SearchBarViewModel<FGBadge> _SearchBarViewModelFGBadge;
        public SearchBarViewModel<FGBadge> SearchBarViewModelFGBadge
        {
            get { return _SearchBarViewModelFGBadge; }
            set { _SearchBarViewModelFGBadge = value; Raise(() => SearchBarViewModelFGBadge); }
        }

        private SearchBarViewModel<FGVehicule> _SearchBarViewModelFGVehicule;
        public SearchBarViewModel<FGVehicule> SearchBarViewModelFGVehicule
        {
            get { return _SearchBarViewModelFGVehicule; }
            set { _SearchBarViewModelFGVehicule = value; Raise(() => SearchBarViewModelFGVehicule); }
        }
    }
}
