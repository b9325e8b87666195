/*
 * Code-behind for a frame that, when built, sets the validate and cancel buttons' uppercased
 * captions and images from resources, sets three tab labels from message ids, and attaches a new
 * view model.
 */
using EvbeRel.API;
using PW.Frames.LorriraFramesViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PW.Frames.LorriraFramesControls.FUniSpecifique
{
    /// <summary>
    /// Logique d'interaction pour FUniDetZ_PersoTable.xaml
    /// </summary>
    public partial class FUniDetZ_PersoTable : EvbeRel.Frames.LorriraFrames.LorriraFrame
    {
        public FUniDetZ_PersoTable()
        {
            InitializeComponent();
            // Resource keys are the buttons' element names, so renaming a button changes which
            // text and image are fetched.
            LibelleBPV.Text = PRessourceAPI.getMessage(BPValider.Name).ToUpper();
            LibelleBPA.Text = PRessourceAPI.getMessage(BPAnnuler.Name).ToUpper();
            ImageBPV.Source = (ImageSource)PRessourceAPI.getImage(BPValider.Name);
            ImageBPA.Source = (ImageSource)PRessourceAPI.getImage(BPAnnuler.Name);

            LabelGestion.Content = Messages.getMessage(28002).ToUpper();
            LabelHistorique.Content = Messages.getMessage(24074).ToUpper();
            LabelParametres.Content = Messages.getMessage(10011).ToUpper();
            DataContext = new FUniDetZ_PersoTableViewModel();
        }
    }
}
