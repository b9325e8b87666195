using System.Windows;
using System.Windows.Controls;

using System.Diagnostics.Contracts;

using System.Data.Entity.SqlServer;
using EvbeRel.ViewModels;
using EvbeRel.Work;


namespace PW.Frames.LorriraFramesViews
{
	/// <summary>
	/// Interaction logic for FUniPesee.xaml
	/// </summary>
	public partial class FUniPesee : EvbeRel.Frames.LorriraFrames.LorriraFrame
	{
		private bool Generated { get; set; }

		// Crée une FUniPesee avec un FUniPeseeViewModel tout fait
		public FUniPesee(PW.Frames.LorriraFramesViewModel.FUniPeseeViewModel fUniPeseeViewModel)
		{
			InitializeComponent();
			Generated = false;
			this.DataContext = fUniPeseeViewModel;
		}

		public FUniPesee()
		{
			InitializeComponent();
			Generated = true;
		}

		public void FenetreUnique_Loaded(object sender, RoutedEventArgs e)
		{
			// la vue modèle est gardée d'un affichage à l'autre (la saisie en cours aussi) ; la lecture du poids reprend
			if (DataContext is PW.Frames.LorriraFramesViewModel.FUniPeseeViewModel vueModele)
				vueModele.EcranVisible(true);
			else if (Generated)
				{ var fUniPeseeViewModel = new PW.Frames.LorriraFramesViewModel.FUniPeseeViewModel(); fUniPeseeViewModel.Init(); this.DataContext = fUniPeseeViewModel; }
		}

		public void FenetreUnique_Unloaded(object sender, RoutedEventArgs e)
		{
			(DataContext as PW.Frames.LorriraFramesViewModel.FUniPeseeViewModel)?.EcranVisible(false);
		}
	}
}
