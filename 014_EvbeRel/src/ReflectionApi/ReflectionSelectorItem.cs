using System.Windows.Media.Imaging;

namespace EvbeRel.ReflectionApi
{
    /// <summary>
    /// Filtre affiché dans la barre des filtres : son libellé et l'image du bouton qui le retire
    /// </summary>
    public class ReflectionSelectorItem : ReflectionSelector
    {
        public BitmapImage Image { get; set; }

        public string Libelle { get; set; }
    }
}
