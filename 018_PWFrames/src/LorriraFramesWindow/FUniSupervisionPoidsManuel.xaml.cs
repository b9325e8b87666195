/*
 * Creates its own FUniSupervisionPoidsManuelViewModel, uses it as the DataContext and exposes it
 * through a property that only this class can set.
 */
using PW.Frames.LorriraFramesViewModel;
using System.Windows;

namespace PW.Frames.LorriraFramesWindow
{
    /// <summary>
    /// Logique d'interaction pour FUniSupervisionPoidsManuel.xaml
    /// </summary>
    public partial class FUniSupervisionPoidsManuel : Window
    {
        public FUniSupervisionPoidsManuelViewModel FUniSupervisionPoidsManuelViewModel { get; private set; }
        public FUniSupervisionPoidsManuel()
        {
            InitializeComponent();

            this.FUniSupervisionPoidsManuelViewModel = new FUniSupervisionPoidsManuelViewModel();
            this.DataContext = this.FUniSupervisionPoidsManuelViewModel;
            // Pushes each new Poids control value into the view model; this handler copies only in
            // that direction.
            Poids.ValueChanged += (s, e) => this.FUniSupervisionPoidsManuelViewModel.Poids = Poids.Value;
        }
    }
}
