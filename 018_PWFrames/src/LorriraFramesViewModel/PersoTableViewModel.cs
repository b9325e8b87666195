using EvbeRel.MVVM;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Une table personnalisable (Z_PersoTable) : son libellé, son icône et si elle est active
    /// </summary>
    public class PersoTableViewModel : Notify
    {
        private string _Libelle;
        private bool _Actif;
        private object _Icone;

        public string Id { get; set; }
        public string MessageTable { get; set; }
        public string Libelle { get => _Libelle; set { _Libelle = value; Raise(nameof(Libelle)); } }
        public bool Actif { get => _Actif; set { _Actif = value; Raise(nameof(Actif)); } }
        public object Icone { get => _Icone; set { _Icone = value; Raise(nameof(Icone)); } }
    }
}
