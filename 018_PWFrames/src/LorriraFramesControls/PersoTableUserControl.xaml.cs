using EvbeRel.API;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour PersoTableUserControl.xaml
    /// </summary>
    public partial class PersoTableUserControl : UserControl
    {
        public PersoTableUserControl()
        {
            InitializeComponent();
            ImageBPDE.Source = PRessourceAPI.getImage("BPModifier");
            ImageBPEF.Source = PRessourceAPI.getImage("BPAnnuler");
        }
    }
}
