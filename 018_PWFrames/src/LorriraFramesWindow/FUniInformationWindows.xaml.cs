/*
 * Window bound to a FUniInformationWindowsViewModel created anew for each window instance.
 */
using System.Windows;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesWindow
{
    public partial class FUniInformationWindows : Window
    {
        public FUniInformationWindows()
        {
            InitializeComponent();
            DataContext = new FUniInformationWindowsViewModel();
        }
    }
}
