/*
 * Keeps one shared view model per type argument T that links a search bar view model with an
 * item's search mapping and decides whether references are shown. Each call to Set reuses that
 * instance, overwrites its values and returns it.
 */
using EvbeRel.MVVM;
using PW.Frames.LorriraFramesApi;
using PW.Frames.LorriraFramesModel;
using System.Windows;

namespace PW.Frames.LorriraFramesViewModel
{
    public class ItemSearchViewModel<T> : Notify
    {
        private ISearchBarViewModel _SearchBarViewModel;
        public ISearchBarViewModel SearchBarViewModel
        {
            get
            {
                return _SearchBarViewModel;
            }
            set
            {
                // Unlike the other two setters, this one raises no change notification.
                _SearchBarViewModel = value;
            }
        }

        private ItemsSearchModel _ItemsSearchModel;
        public ItemsSearchModel ItemsSearchModel
        {
            get
            {
                return _ItemsSearchModel;
            }
            set
            {
                _ItemsSearchModel = value;
                Raise("ItemsSearchModel");
            }
        }

        private Visibility _ReferencesVisibility;
        public Visibility ReferencesVisibility
        {
            get
            {
                return _ReferencesVisibility;
            }
            set
            {
                _ReferencesVisibility = value;
                Raise("ReferencesVisibility");
            }
        }

        /// <summary>
        /// The private constructor leaves Set as the only way to get an instance.
        /// </summary>
        private ItemSearchViewModel() { }
        /// <summary>
        /// Each closed type, such as T as string or int, keeps its own separate instance.
        /// </summary>
        private static ItemSearchViewModel<T> Instance { get; set; }

        public static ItemSearchViewModel<T> Set(ISearchBarViewModel searchBarViewModel, T itemT)
        {
            if (Instance == null) Instance = new ItemSearchViewModel<T>();
            Instance.SearchBarViewModel = searchBarViewModel;
            Instance.ItemsSearchModel = ItemSearchApi<T>.getMapping(itemT);
            // References show only when the mapping and its relational list exist and the list is
            // non-empty; a null mapping or zero entries gives Collapsed.
            if(Instance.ItemsSearchModel != null && Instance.ItemsSearchModel.RelationnalItemSearchModels != null)
            {
                if(Instance.ItemsSearchModel.RelationnalItemSearchModels.Count > 0)
                    Instance.ReferencesVisibility = Visibility.Visible;
                else
                    Instance.ReferencesVisibility = Visibility.Collapsed;
            }
            else
                Instance.ReferencesVisibility = Visibility.Collapsed;
            return Instance;
        }
    }
}
