/*
 * Frame bound to a FUniPriseTareViewModel that either comes from the caller or, with the
 * parameterless constructor, is created on first load; the Loaded and Unloaded handlers switch the
 * view model's EcranVisible on and off.
 */
using EvbeRel.API;
using PW.Frames.LorriraFramesViewModel;
using System.Windows.Controls;
using EvbeRel.Frames.LorriraFrames;
using System.Windows;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniPriseTare.xaml
    /// </summary>
    public partial class FUniPriseTare : LorriraFrame
    {
        /// <summary>
        /// True only for frames built without a view model; it lets the Loaded handler create one.
        /// </summary>
        private bool Generated { get; set; } = false;
        public FUniPriseTare(FUniPriseTareViewModel fUniPriseTareViewModel)
        {
            InitializeComponent();
            Generated = false;
            this.DataContext = fUniPriseTareViewModel;
        }
        public FUniPriseTare()
        {
            InitializeComponent();
            Generated = true;
        }

        /// <summary>
        /// A view model created here on first load gets no EcranVisible(true) during that load;
        /// later loads take the first branch.
        /// </summary>
        private void LorriraFrame_Loaded(object sender, RoutedEventArgs e)
        {
            // la vue modèle est gardée d'un affichage à l'autre ; la lecture du poids reprend
            if (DataContext is FUniPriseTareViewModel vueModele)
                vueModele.EcranVisible(true);
            else if (Generated)
                this.DataContext = new FUniPriseTareViewModel();
        }

        private void LorriraFrame_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as FUniPriseTareViewModel)?.EcranVisible(false);
        }
    }
}
