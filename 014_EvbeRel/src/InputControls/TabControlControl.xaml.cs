using System.Windows.Controls;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour TabControlControl.xaml : les onglets (listes filles) d'une fenêtre détail
    /// </summary>
    public partial class TabControlControl : UserControl
    {
        public TabControlControl()
        {
            InitializeComponent();
        }
    }
}
