/*
 * Label and id pairs for selection lists, with colorSelector also holding a WPF SolidColorBrush.
 */
using System.Windows.Media;

namespace DLL_RDLCGenerateur
{
    public class colorSelector
    {

        public string Libelle { get; set; }
        public SolidColorBrush Color { get; set; }
        public int id { get; set; }
    }

    public class OrientationSelector
    {
        public string Libelle { get; set; }
        public int id { get; set; }
    }
}
