/*
 * Builds three search-bar view models that select a tiers, a produit or an activité, and turn the
 * selection into four filter expressions over PAActivite and its fichier, apport and accès
 * records, all matched by activité id. Each constructor sets Parent, creates a search bar limited
 * by a root filter, stores the expressions, attaches SearchBar_ItemChanged, may preselect an item
 * from a new workEntities context, and only then assigns SearchBar. The expressions read
 * searchBar.ItemT when they are evaluated, so they follow the current selection rather than the
 * item present at construction.
 */
using EvbeRel.MVVM;
using EvbeRel.Work;
using System.Linq;
using System.Linq.Expressions;

namespace PW.Frames.LorriraFramesViewModel
{
    public partial class FUniPeseeActiviteFichierViewModel : Notify
    {
        #region Enums

        public enum ETypeActiviteFichier { ActiviteFichierPesee, ActiviteFichierAcces, ActiviteFichierApports }

        #endregion
    }

    /// <summary>
    /// Picks a tiers, whose activité is reached through tiers, then type tiers, then activité.
    /// </summary>
    public class FUniPeseeActiviteFichierTiersViewModel : FUniPeseeActiviteFichierViewModel
    {
        #region Constructors

        public static FUniPeseeActiviteFichierTiersViewModel New(FUniPeseeViewModel fUniPeseeViewModel) { return new FUniPeseeActiviteFichierTiersViewModel(fUniPeseeViewModel); }
        private FUniPeseeActiviteFichierTiersViewModel(FUniPeseeViewModel fUniPeseeViewModel)
        {
            Parent = fUniPeseeViewModel;
            // With a null parent, none of the search bar or expression properties are assigned
            // here.
            if (fUniPeseeViewModel != null)
            {
                Expression<System.Func<FGTiers, bool>> expCurrent;
                Expression<System.Func<FGTiers, bool>> expRoot = w => w.Actif && w.FGTypeTiers != null && w.FGTypeTiers.PAActivite != null && w.FGTypeTiers.PAActivite.Actif;
                // When a mouvement is present, the preselection narrows to the tiers id stored on
                // that mouvement.
                if (fUniPeseeViewModel.FHMouvement != null) expCurrent = w => w.Actif && w.FGTypeTiers != null && w.FGTypeTiers.PAActivite != null && w.FGTypeTiers.PAActivite.Actif && w.Id == fUniPeseeViewModel.FHMouvement.FGTiers_Id; else expCurrent = w => w.FGTypeTiers != null && w.FGTypeTiers.PAActivite != null && w.FGTypeTiers.PAActivite.Actif;
                var searchBar = ISearchBarViewModel.NewSearchBarViewModel<FGTiers>(nameof(FGTiers.CalcReference), 0, expRoot);
                // Each lambda captures searchBar itself, not its current item, so changing the
                // selection changes what these filters match.
                ExpressionActiviteFichier = (PAActivite_Fichier w) => w.PAActivite.Id == searchBar.ItemT.FGTypeTiers.PAActivite.Id;
                ExpressionActiviteFichierApport = (PAActivite_Fichier_Apport w) => w.PAActivite.Id == searchBar.ItemT.FGTypeTiers.PAActivite.Id;
                ExpressionActiviteFichierAcces = (PAActivite_Fichier_Acces w) => w.PAActivite.Id == searchBar.ItemT.FGTypeTiers.PAActivite.Id;
                ExpressionActivite = (PAActivite w) => w.Id == searchBar.ItemT.FGTypeTiers.PAActivite.Id;

                // Attached before the preselection below sets ItemT.
                searchBar.ItemChanged += SearchBar_ItemChanged;

                if (fUniPeseeViewModel.FHMouvement != null)
                {
                    var workEntities = new EvbeRel.Work.workEntities();
                    // FirstOrDefault gives null when the mouvement's tiers is inactive or its type
                    // has no active activité, leaving the bar without a selection.
                    searchBar.ItemT = workEntities.FGTiers.FirstOrDefault(expCurrent);
                }

                // Assigned last, so SearchBar is exposed only after the expressions and the
                // handler are in place.
                SearchBar = searchBar;
            }
        }
        #endregion
    }

    /// <summary>
    /// Same flow as the tiers model, with the activité reached through the produit's type.
    /// </summary>
    public class FUniPeseeActiviteFichierProduitViewModel : FUniPeseeActiviteFichierViewModel
    {
        #region Constructors

        public static FUniPeseeActiviteFichierProduitViewModel New(FUniPeseeViewModel fUniPeseeViewModel) { return new FUniPeseeActiviteFichierProduitViewModel(fUniPeseeViewModel); }
        private FUniPeseeActiviteFichierProduitViewModel(FUniPeseeViewModel fUniPeseeViewModel)
        {
            Parent = fUniPeseeViewModel;
            if (fUniPeseeViewModel != null)
            {
                Expression<System.Func<FGProduit, bool>> expCurrent;
                Expression<System.Func<FGProduit, bool>> expRoot = w => w.Actif && w.FGTypeProduit != null && w.FGTypeProduit.PAActivite != null && w.FGTypeProduit.PAActivite.Actif;

                // Without a mouvement the root filter is reused as is.
                if (fUniPeseeViewModel.FHMouvement != null) expCurrent = w => w.Actif && w.FGTypeProduit != null && w.FGTypeProduit.PAActivite != null && w.FGTypeProduit.PAActivite.Actif && w.Id == fUniPeseeViewModel.FHMouvement.FGProduit_Id; else expCurrent = expRoot;
                var searchBar = ISearchBarViewModel.NewSearchBarViewModel<FGProduit>(nameof(FGProduit.CalcReference), 0, expRoot);
                ExpressionActiviteFichier = (PAActivite_Fichier w) => w.PAActivite.Id == searchBar.ItemT.FGTypeProduit.PAActivite.Id;
                ExpressionActiviteFichierApport = (PAActivite_Fichier_Apport w) => w.PAActivite.Id == searchBar.ItemT.FGTypeProduit.PAActivite.Id;
                ExpressionActiviteFichierAcces = (PAActivite_Fichier_Acces w) => w.PAActivite.Id == searchBar.ItemT.FGTypeProduit.PAActivite.Id;
                ExpressionActivite = (PAActivite w) => w.Id == searchBar.ItemT.FGTypeProduit.PAActivite.Id;

                searchBar.ItemChanged += SearchBar_ItemChanged;

                if (fUniPeseeViewModel.FHMouvement != null)
                {
                    var workEntities = new EvbeRel.Work.workEntities();
                    // Example: a mouvement whose FGProduit_Id points to an inactive produit yields
                    // null here.
                    searchBar.ItemT = workEntities.FGProduit.FirstOrDefault(expCurrent);
                }

                SearchBar = searchBar;
            }
        }
        #endregion
    }

    /// <summary>
    /// Selects an activité directly, so the filters compare against the selected item's own Id with
    /// no type in between.
    /// </summary>
    public class FUniPeseeActiviteFichierActiviteViewModel : FUniPeseeActiviteFichierViewModel
    {
        #region Constructors

        public static FUniPeseeActiviteFichierActiviteViewModel New(FUniPeseeViewModel fUniPeseeViewModel, string ActiviteId = null) { return new FUniPeseeActiviteFichierActiviteViewModel(fUniPeseeViewModel,ActiviteId); }
        /// <summary>
        /// Unlike the other two models, this one builds its search bar even when the parent is
        /// null.
        /// </summary>
        private FUniPeseeActiviteFichierActiviteViewModel(FUniPeseeViewModel fUniPeseeViewModel, string ActiviteId = null)
        {
            Parent = fUniPeseeViewModel;
            Expression<System.Func<PAActivite, bool>> expCurrent;
            Expression<System.Func<PAActivite, bool>> expRoot = w => w.Actif;
            // A given ActiviteId is matched by id alone, so an inactive activité can still be
            // preselected.
            if (ActiviteId != null) expCurrent = w => w.Id == ActiviteId; else expCurrent = expRoot;

            var searchBar = ISearchBarViewModel.NewSearchBarViewModel<PAActivite>(nameof(PAActivite.CalcReference), 0, expRoot);
            ExpressionActiviteFichier = (PAActivite_Fichier w) => w.PAActivite.Id == searchBar.ItemT.Id;
            ExpressionActiviteFichierApport = (PAActivite_Fichier_Apport w) => w.PAActivite.Id == searchBar.ItemT.Id;
            ExpressionActiviteFichierAcces = (PAActivite_Fichier_Acces w) => w.PAActivite.Id == searchBar.ItemT.Id;
            ExpressionActivite = (PAActivite w) => w.Id == searchBar.ItemT.Id;

            searchBar.ItemChanged += SearchBar_ItemChanged;

            {
                var workEntities = new EvbeRel.Work.workEntities();
                // Unlike the other models, a preselection is always attempted: the activité with
                // the given id, or else the first active activité.
                if (ActiviteId != null) searchBar.ItemT = workEntities.PAActivite.FirstOrDefault(expCurrent);
                else searchBar.ItemT = workEntities.PAActivite.FirstOrDefault(expRoot);
            }

            SearchBar = searchBar;
        }
        #endregion
    }
}
