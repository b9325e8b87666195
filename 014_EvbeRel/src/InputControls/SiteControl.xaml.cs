using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour SiteControl.xaml : les sites de synchronisation (SiteViewModel) à cocher pour un enregistrement
    /// </summary>
    public partial class SiteControl : UserControl
    {
        public SiteControl()
        {
            InitializeComponent();
        }
    }
}
