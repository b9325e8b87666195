/*
 * Groups two collections of ItemSearchModel under one label. Each setter calls Raise with its
 * property name, so bindings see a collection that is swapped in. Additions and removals inside a
 * collection are reported by ObservableCollection itself.
 */
using System.Collections.ObjectModel;

namespace PW.Frames.LorriraFramesModel
{
    public class ItemsSearchModel: EvbeRel.MVVM.Notify
    {
        /// <summary>
        /// Neither collection has an initializer, so both stay null until they are assigned.
        /// </summary>
        private ObservableCollection<ItemSearchModel> _ItemSearchModels;
        private ObservableCollection<ItemSearchModel> _RelationnalItemSearchModels;
        private string _Libelle;
        public ObservableCollection<ItemSearchModel> ItemSearchModels
        {
            get { return _ItemSearchModels; }
            set {
                _ItemSearchModels = value;
                Raise("ItemSearchModels");
            }
        }
        public ObservableCollection<ItemSearchModel> RelationnalItemSearchModels
        {
            get { return _RelationnalItemSearchModels; }
            set { 
                _RelationnalItemSearchModels = value;
                Raise("RelationnalItemSearchModels");
            }
        }

        public string Libelle
        {
            get { return _Libelle; }
            set { 
                _Libelle = value;
                Raise("Libelle");

            }
        }

    }
}
