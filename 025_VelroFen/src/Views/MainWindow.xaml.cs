/*
 * Main wizard window; App sets its data context after creating it.
 */
using System.Windows;

namespace VelroFen.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
