using EvbeRel.Frames;
using EvbeRel.MVVM;
using System.Windows;
using System.Windows.Media;

namespace EvbeRel
{
    /// <summary>
    /// Bouton du menu de la fenêtre principale (MenuBuilder) : un bloc (niveau 1) ou une fenêtre (niveau 2)
    /// </summary>
    public abstract class TabButton : Notify
    {
        private ImageSource _Image;
        private string _Libelle;
        private bool _IsVisible;
        private Style _TypeOfButton;

        public ImageSource Image
        {
            get { return _Image; }
            set { _Image = value; Raise("Image"); }
        }

        public string Libelle
        {
            get { return _Libelle; }
            set { _Libelle = value; Raise("Libelle"); }
        }

        public bool IsVisible
        {
            get { return _IsVisible; }
            set { _IsVisible = value; Raise("IsVisible"); }
        }

        public Style TypeOfButton
        {
            get { return _TypeOfButton; }
            set { _TypeOfButton = value; Raise("TypeOfButton"); }
        }

        /// <summary>
        /// Identifiant de la fenêtre ouverte (PFenetre_Id), null pour un bloc
        /// </summary>
        public string TrueLibelle { get; set; }

        public int PositionNiveau1 { get; set; }

        public int? PositionNiveau2 { get; set; }

        public int Niveau { get; set; }

        public BasicFrame UserControlDyn { get; set; }
    }

    /// <summary>
    /// Bouton qui ouvre une fenêtre
    /// </summary>
    public class TabButtonFenetre : TabButton
    {
    }

    /// <summary>
    /// Bouton d'un bloc du menu : montre ou cache les fenêtres du bloc
    /// </summary>
    public class TabButtonSimple : TabButton
    {
    }
}
