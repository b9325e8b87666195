/*
 * Manual weighing entry window that builds its view model from an optional number and site. It
 * then copies the date format, date and weight into the two input controls and mirrors later edits
 * back.
 */
using System.Windows;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesWindow
{
    /// <summary>
    /// Saisie manuelle d'une pesée : date, poids et site (FUniPeseeSaisieManuelleViewModel)
    /// </summary>
    public partial class FUniPeseeSaisieManuelle : Window
    {
        public FUniPeseeSaisieManuelleViewModel ViewModel { get; private set; }

        public FUniPeseeSaisieManuelle(int? numero = null, string site = null)
        {
            InitializeComponent();
            DataContext = ViewModel = new FUniPeseeSaisieManuelleViewModel(numero, site);
            DatePesee.FormatString = ViewModel.DateFormat;
            DatePesee.Value = ViewModel.DatePesee;
            PoidsSaisi.Value = ViewModel.PoidsSaisi;
            // Handlers are attached after the initial values are set, so those assignments don't
            // write back; afterwards each edit, null included, is copied into the view model.
            DatePesee.ValueChanged += (sender, e) => ViewModel.DatePesee = DatePesee.Value;
            PoidsSaisi.ValueChanged += (sender, e) => ViewModel.PoidsSaisi = PoidsSaisi.Value;
        }
    }
}
