/*
 * Loads the entry weighings still waiting for their exit weighing and lets the user pick one to
 * complete. Init queries weighings of type 1 that are not cancelled, have a first weight and no
 * second weight, narrows them to the parent's vehicle and badge when these are set, and sorts them
 * oldest first. FUniPeseeEntreeViewModels wraps each one in an item view model, built again on the
 * first read after each Init. Picking an item, or calling Selection directly, copies the weighing
 * into the parent's FHPesees while ChangeByElement is true, so the parent can tell the change came
 * from this list.
 */
using EvbeRel.MVVM;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Les pesées d'entrée en attente de leur sortie ; celle choisie est complétée par la pesée suivante
    /// </summary>
    public class FUniPeseesEntreeViewModel : Notify
    {
        public FUniPeseeViewModel Parent { get; private set; }

        /// <summary>Vrai pendant qu'une pesée en attente est reprise dans le formulaire</summary>
        public bool ChangeByElement { get; set; }

        /// <summary>Écran de détail : la liste n'est pas chargée</summary>
        public bool Detail { get; private set; }

        /// <summary>
        /// Stays empty in detail mode, because Init returns before querying.
        /// </summary>
        public List<FHPesees> PeseesEnAttente { get; private set; } = new List<FHPesees>();

        public FHPesees PeseeEntreeSelectionnee { get; private set; }

        private ObservableCollection<FUniPeseeEntreeViewModel> _FUniPeseeEntreeViewModels;
        /// <summary>Les vues des entrées en attente, faites à la première lecture après chaque chargement</summary>
        public ObservableCollection<FUniPeseeEntreeViewModel> FUniPeseeEntreeViewModels
        {
            get
            {
                // Init sets the cache to null, so the next read builds the items from the current
                // PeseesEnAttente.
                if (_FUniPeseeEntreeViewModels == null)
                    _FUniPeseeEntreeViewModels = new ObservableCollection<FUniPeseeEntreeViewModel>(PeseesEnAttente.Select(w => new FUniPeseeEntreeViewModel(w, this)));
                return _FUniPeseeEntreeViewModels;
            }
        }

        private FUniPeseeEntreeViewModel _FUniPeseeEntreeViewModel;
        public FUniPeseeEntreeViewModel FUniPeseeEntreeViewModel
        {
            get { return _FUniPeseeEntreeViewModel; }
            set
            {
                // Only one item is marked at a time: the previous item is unmarked before the new
                // one is marked.
                if (_FUniPeseeEntreeViewModel != null) _FUniPeseeEntreeViewModel.Selected = false;
                _FUniPeseeEntreeViewModel = value;
                if (value != null) value.Selected = true;
                // A null value clears PeseeEntreeSelectionnee but leaves the parent's movement as
                // it is.
                Selection(value != null ? value.FHPesees : null);
                Raise("FUniPeseeEntreeViewModel");
            }
        }

        public FUniPeseesEntreeViewModel(FHPesees fHPesees, FUniPeseeViewModel parent, bool detail)
        {
            Parent = parent;
            Detail = detail;
            // In detail mode the pending list is never loaded, but a weighing passed in is still
            // applied to the parent below.
            if (!detail) Init();
            if (fHPesees != null) Selection(fHPesees);
        }

        /// <summary>Recharge les entrées en attente (mode entrée / sortie)</summary>
        public void Init()
        {
            // Cleared before the detail check, so a call in detail mode also drops the current
            // choice.
            PeseeEntreeSelectionnee = null;
            if (Detail) return;
            // The query is deferred: the vehicle and badge filters below are added before it runs
            // at ToList.
            IQueryable<FHPesees> entrees = Repo<workEntities, FHPesees>.findElements(w => w.Type == 1 && !w.Annule && w.Poids1 != null && w.Poids2 == null);
            // When both the vehicle and the badge are set, a weighing must match both.
            string vehiculeId = Parent != null && Parent.FGVehicule != null ? Parent.FGVehicule.Id : null;
            string badgeId = Parent != null && Parent.FGBadge != null ? Parent.FGBadge.Id : null;
            if (vehiculeId != null) entrees = entrees.Where(w => w.FGVehicule_Id == vehiculeId);
            if (badgeId != null) entrees = entrees.Where(w => w.FGBadge_Id == badgeId);
            PeseesEnAttente = entrees.OrderBy(w => w.DateHeure1).ToList();
            // Chosen automatically only when a filter applies and exactly one weighing matches. A
            // vehicle with 1 pending entry gets it; with 2, nothing is chosen. Only the property
            // is set here; Selection is not called, so the parent is not updated.
            if ((vehiculeId != null || badgeId != null) && PeseesEnAttente.Count == 1) PeseeEntreeSelectionnee = PeseesEnAttente[0];
            _FUniPeseeEntreeViewModels = null;
            // Because the cache was just cleared, the bound view reads the collection again and
            // gets freshly built items.
            Raise("FUniPeseeEntreeViewModels");
        }

        /// <summary>Reprend l'entrée choisie dans le mouvement en cours</summary>
        public void Selection(FHPesees entree)
        {
            PeseeEntreeSelectionnee = entree;
            if (Parent == null || entree == null) return;
            // The finally block resets the flag even when the parent's setter or refresh throws.
            ChangeByElement = true;
            try
            {
                Parent.FHPesees = entree;
                // The file-activity refresh is requested only when the parent has that
                // sub-view-model.
                if (Parent.FUniPeseeActiviteFichierViewModel != null) Parent.CommunFUniViewModel(FUniPeseeActiviteFichierViewModel.ETypeActiviteFichier.ActiviteFichierPesee);
            }
            finally { ChangeByElement = false; }
        }
    }
}
