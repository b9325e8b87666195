/*
 * Ticket reprint window. It builds a ReeditionTicketRDLC view model from the given FHPesees and a
 * null second argument, and sets it as the DataContext so the XAML bindings use it. It also fills
 * the title, terminal and printer labels with texts from Messages.
 */
using EvbeRel.API;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Work;
using System.Windows;

namespace EvbeRel.Extended.Views {
	/// <summary>
	/// Logique d'interaction pour ReeditionTicketRDLCView.xaml
	/// </summary>
	public partial class ReeditionTicketRDLCView : Window {
		public ReeditionTicketRDLC ReeditionTicketRDLC { get; private set; }

		public ReeditionTicketRDLCView(FHPesees fHPesees) {
			InitializeComponent();
			// The view model is exposed publicly so the code that opens this window can read it.
			this.ReeditionTicketRDLC = new ReeditionTicketRDLC(fHPesees, null);
			this.DataContext = this.ReeditionTicketRDLC;

			LabelReeditionTicket.Content = Messages.getMessage(24071);
			LabelBorne.Content = Messages.getMessage(10076) + " :";
			LabelImprimante.Content = Messages.getMessage(24040) + " :";
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {

		}
	}
}
