/*
 * Code-behind for a user control whose constructor only loads its XAML layout and reads the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls
{
    public partial class PeseesEntree : UserControl
    {
        public PeseesEntree()
        {
            InitializeComponent();
            object obj = DataContext;
        }
    }
}
