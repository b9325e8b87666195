/*
 * Holds one set of navigation values as plain get/set properties with no logic of their own: a
 * nullable MenuUp value and two table/action slots, each table slot having a nullable number plus
 * a free-text variant.
 */
namespace EvbeRel.ViewModels
{
    public class ArianeElement
    {
        /// <summary>
        /// All fields start null and nothing here sets defaults.
        /// </summary>
        private int? _MenuUp;
        private int? _TableName;
        private string _TableNamePerso;
        private int? _ActionName;
        private int? _TableName2;
        private string _TableName2Perso;
        private int? _ActionName2;

        public int? MenuUp
        {
            get { return _MenuUp; }
            set { _MenuUp = value; }
        }        
        public int? TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }
        public string TableNamePerso
        {
            get { return _TableNamePerso; }
            set { _TableNamePerso = value; }
        }
        public int? ActionName
        {
            get { return _ActionName; }
            set { _ActionName = value; }
        }
        public int? TableName2
        {
            get { return _TableName2; }
            set { _TableName2 = value; }
        }
        public string TableName2Perso
        {
            get { return _TableName2Perso; }
            set { _TableName2Perso = value; }
        }
        public int? ActionName2
        {
            get { return _ActionName2; }
            set { _ActionName2 = value; }
        }
    }
}
