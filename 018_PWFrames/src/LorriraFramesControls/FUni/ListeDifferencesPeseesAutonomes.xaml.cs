/*
 * Shows a titled warning panel: the constructor puts the given title and message into the XAML
 * elements and loads a warning image by resource key.
 */
using EvbeRel.API;
using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesControls.FUni
{
    /// <summary>
    /// Interaction logic for ListeDifferencesPeseesAutonomes.xaml
    /// </summary>
    public partial class ListeDifferencesPeseesAutonomes : UserControl
    {
        public ListeDifferencesPeseesAutonomes(string titre, string message)
        {
            InitializeComponent();
            this.IntituleBox.Content = titre;

            MessageInfoBox.Text = message;
            ImageBox.Source = PRessourceAPI.getImage("EAvertissement");
        }
    }
}
