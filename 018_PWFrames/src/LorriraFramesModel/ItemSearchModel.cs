/*
 * Describes one search entry: a label, a path, an arbitrary object and a list of PropertyInfo.
 * Only Libelle and ObjectT call Raise, so replacing Path or Property sends no change notice.
 */
using System.Collections.ObjectModel;
using System.Reflection;

namespace PW.Frames.LorriraFramesModel
{
    public class ItemSearchModel: EvbeRel.MVVM.Notify
    {

        private string _Libelle;
        private object _ObjectT;
        public string Libelle
        {
            get { return _Libelle; }
            set { 
                _Libelle = value;
                Raise("Libelle");
            }
        }
        public string Path { get; set; }
        public object ObjectT
        {
            get { return _ObjectT; }
            set
            {
                _ObjectT = value;
                Raise("ObjectT");

            }
        }
        /// <summary>
        /// Starts as an empty collection, so callers can add to it without creating one first.
        /// </summary>
        public ObservableCollection<PropertyInfo> Property { get; set; }=new ObservableCollection<PropertyInfo>();
    }
}
