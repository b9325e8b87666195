/*
 * Holds the state of three parts, Barriere, FeuEntree and FeuSortie, each a DataAccesItem with an
 * int State and a bool Result. Every setter stores the value and then calls Raise with its
 * property name. Bindings therefore refresh when a whole item is replaced, and also when an item's
 * own State or Result changes. ToString folds the three items into one three-line text.
 */
namespace PW.Frames.LorriraFramesModel
{
    public class DataAcces : EvbeRel.MVVM.Notify
    {
        private DataAccesItem _Barriere;
        private DataAccesItem _FeuEntree;
        private DataAccesItem _FeuSortie;

        public DataAccesItem Barriere
        {
            get { return this._Barriere; }
            set
            {
                this._Barriere = value;
                this.Raise("Barriere");
            }
        }

        public DataAccesItem FeuEntree
        {
            get { return this._FeuEntree; }
            set
            {
                this._FeuEntree = value;
                this.Raise("FeuEntree");
            }
        }

        public DataAccesItem FeuSortie
        {
            get { return this._FeuSortie; }
            set
            {
                this._FeuSortie = value;
                this.Raise("FeuSortie");
            }
        }

        /// <summary>
        /// All three items are created here so that ToString can read them straight away; assigning
        /// null to one later would make ToString throw.
        /// </summary>
        public DataAcces()
        {
            this.Barriere = new DataAccesItem();
            this.FeuEntree = new DataAccesItem();
            this.FeuSortie = new DataAccesItem();
        }

        public override string ToString()
        {
            // Each part reads "State - Result". For example, Barriere with State 2 and Result true
            // gives "Barrière : 2 - True;" followed by CRLF.
            return string.Format("Barrière : {0};\r\nFeu d'entrée : {1};\r\nFeu de sortie : {2};",
                string.Format("{0} - {1}", Barriere.State, Barriere.Result),
                string.Format("{0} - {1}", FeuEntree.State, FeuEntree.Result),
                string.Format("{0} - {1}", FeuSortie.State, FeuSortie.Result)
                );
        }
    }

    public class DataAccesItem : EvbeRel.MVVM.Notify
    {
        private int _State;
        private bool _Result;

        public int State
        {
            get { return this._State; }
            set
            {
                this._State = value;
                this.Raise("State");
            }
        }

        public bool Result
        {
            get { return this._Result; }
            set
            {
                this._Result = value;
                this.Raise("Result");
            }
        }
    }
}
