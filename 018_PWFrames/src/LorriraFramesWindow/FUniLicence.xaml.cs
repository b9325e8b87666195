/*
 * Window made of its XAML markup only, with no logic.
 */
using System.Windows;

namespace PW.Frames.LorriraFramesWindow
{
    public partial class FUniLicence : Window
    {
        public FUniLicence()
        {
            InitializeComponent();
        }
    }
}
