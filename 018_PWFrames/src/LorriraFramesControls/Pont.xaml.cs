/*
 * Code-behind for a Groupe-derived control that loads its XAML layout and gives the inherited
 * SourceName the value "Left".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Interaction logic for Pont.xaml
    /// </summary>
    public partial class Pont : Groupe
    {
        public Pont()
        {
            InitializeComponent();
            // SourceName comes from the Groupe base class; this control uses "Left" where PontMini
            // uses "Right".
            SourceName = "Left";
        }

        private void Peripherics_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void Peripherics_MouseLeave(object sender, MouseEventArgs e)
        {

        }

        private void Peripherics_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }
    }
}
