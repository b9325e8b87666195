/*
 * Groupe-derived control that loads its XAML and sets the inherited SourceName to "Right".
 */
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Interaction logic for PontMini.xaml
    /// </summary>
    public partial class PontMini : Groupe
    {
        public PontMini()
        {
            InitializeComponent();
            SourceName = "Right";
        }
    }
}
