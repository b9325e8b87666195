/*
 * Window bound to a new FUniMaintenanceViewModel; its behaviour comes from the markup and that
 * view model.
 */
using System.Windows;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesWindow
{
    public partial class FUniMaintenance : Window
    {
        public FUniMaintenance()
        {
            InitializeComponent();
            DataContext = new FUniMaintenanceViewModel();
        }
    }
}
