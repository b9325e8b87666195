/*
 * Code-behind that only builds the control's XAML content and sets no data context or handlers of
 * its own.
 */
using System.Windows.Controls;


namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour PeseeChariotControl.xaml
    /// </summary>
    public partial class PeseeChariotControl : UserControl
    {
        public PeseeChariotControl()
        {
            InitializeComponent();
            var tr = this.DataContext;
        }
    }
}
