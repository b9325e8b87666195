/*
 * Window with no logic beyond loading its XAML content.
 */
using System.Windows;

namespace PW.Frames.LorriraFramesWindow
{
    public partial class FUniAffectationPontPoste : Window
    {
        public FUniAffectationPontPoste()
        {
            InitializeComponent();
        }
    }
}
