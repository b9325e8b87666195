/*
 * Wraps a FUniParametrageSynchroServiceUserControl in a frame: the frame takes the control's
 * DataContext as its own, so frame bindings and the embedded control share one view model, then
 * shows the control in CustomControl.
 */
using PW.Frames.LorriraFramesViewModel;
using System.Windows;
using EvbeRel.Frames.LorriraFrames;
using PWSpecificControlLibrary;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniParametrageSynchroService.xaml
    /// </summary>
    public partial class FUniParametrageSynchroService : LorriraFrame
    {
        public FUniParametrageSynchroService()
        {
            InitializeComponent();

            FUniParametrageSynchroServiceUserControl fUniParametrageNumerotationUC = new FUniParametrageSynchroServiceUserControl();
            this.DataContext = fUniParametrageNumerotationUC.DataContext;

            this.CustomControl.Content = fUniParametrageNumerotationUC;
        }


    }
}
