using System.Windows.Media;

namespace EvbeRel
{
    /// <summary>
    /// Icône et libellé d'une fenêtre du menu
    /// </summary>
    public class IconLibelle
    {
        public ImageSource Image { get; set; }

        public string Libelle { get; set; }
    }
}
