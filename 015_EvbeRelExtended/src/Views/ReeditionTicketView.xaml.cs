/*
 * Builds a window whose data context is a ReeditionTicketViewModel and whose labels take their
 * text from Messages by numeric id; the PontId constructor runs the parameterless one first, then
 * replaces the view model and the title label.
 */
using System.Windows;
using System.Windows.Controls;
using EvbeRel.Extended.ViewModel;
using EvbeRel.API;

namespace EvbeRel.Extended.Views
{
    /// <summary>
    /// Logique d'interaction pour ReeditionTicketView.xaml
    /// </summary>
    public partial class ReeditionTicketView : Window
    {
        public ReeditionTicketView()
        {
            InitializeComponent();
            ReeditionTicketViewModel = new ReeditionTicketViewModel();
            DataContext = ReeditionTicketViewModel;
            LabelReeditionTicket.Content = Messages.getMessage(24071, false);
            LabelBorne.Content = Messages.getMessage(10076, false) + " :";
            LabelPont.Content = Messages.getMessage(11017, false) + " :";
        }
        /// <summary>
        /// Because this() runs first, the view model, DataContext and LabelReeditionTicket text set
        /// here overwrite the defaults, while LabelBorne and LabelPont keep the text set there.
        /// </summary>
        public ReeditionTicketView(int PontId) : this()
        {
            ReeditionTicketViewModel = new ReeditionTicketViewModel(PontId);
            DataContext = ReeditionTicketViewModel;
            LabelReeditionTicket.Content = Messages.getMessage(90055, false);
        }

        public ReeditionTicketViewModel ReeditionTicketViewModel { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
