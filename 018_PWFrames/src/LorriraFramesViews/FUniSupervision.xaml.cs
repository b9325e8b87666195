using System.Windows;

using EvbeRel.Work;
using EvbeRel.ViewModels;
using EvbeRel.MVVM;
using PW.Frames.LorriraFramesViewModel;


namespace PW.Frames.LorriraFramesViews
{
	/// <summary>
	/// Interaction logic for FUniSupervision.xaml
	/// </summary>
	public partial class FUniSupervision : EvbeRel.Frames.LorriraFrames.LorriraFrame
	{
		private FUniSupervisionViewModel FUniSupervisionViewModel { get; set; }
		public FUniSupervision()
		{
			InitializeComponent();

			FUniSupervisionViewModel = new FUniSupervisionViewModel();
			this.DataContext = FUniSupervisionViewModel;

			// Chargement en fin de contructeur
			FUniSupervisionViewModel.LoadMaterials();
		}


		// la lecture de l'état des ponts et points d'accès tourne tant que la supervision est affichée
		private void LorriraFrame_Loaded(object sender, RoutedEventArgs e)
		{
			FUniSupervisionViewModel.StartTask();
		}


		private void LorriraFrame_Unloaded(object sender, RoutedEventArgs e)
		{
			FUniSupervisionViewModel.StopTask();
		}

		// une tuile glissée vers les tuiles réduites, ou ramenée à gauche (Groupe.SourceName : "Left", "Right")
		private void PanelRight_Drop(object sender, DragEventArgs e)
		{
			FUniSupervisionViewModel.Deplacer(e.Data.GetData("Left"), true);
		}

		private void PanelLeft_Drop(object sender, DragEventArgs e)
		{
			FUniSupervisionViewModel.Deplacer(e.Data.GetData("Right"), false);
		}

		/// <summary>
		/// Gérer la visibilité de la supervision
		/// Ouverture de la vue
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LorriraFrame_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// RG : On s'assure que le viewmodel n'est pas vide
			// On évite des erreurs liées à des appuis multiples sur le bouton supervision qui peuvent lancer cet évènement et agir en visibilité
			// Sans faire arriver lvm sur une instance en cours d'initialisation
			// Constat : Quand l'application démarre pour ouvrir la supervision, la première ouverture arrive avec un IsVisibleChanged à True
			// Ensuite un deuxième à False puis à True
			// L'instanciation n'est pas encore terminée et lvm est à null
			if (FUniSupervisionViewModel != null)
				if (this.IsVisible)
				{
					FUniSupervisionViewModel.SuspendTask(false);
				}
				else
				{
					FUniSupervisionViewModel.SuspendTask(true);
				}
		}
	}
}
