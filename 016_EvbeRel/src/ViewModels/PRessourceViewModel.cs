/*
 * Carries an identifier, message text, type and bitmap icon for displaying one item.
 */
using System.Windows.Media.Imaging;

namespace EvbeRel.ViewModels {
    public class PRessourceViewModel {

        public string Id { get; set; }

        public string Message { get; set; }

        public TypeRessource Type { get; set; }

        public BitmapImage Icone { get; set; }
    }
}
