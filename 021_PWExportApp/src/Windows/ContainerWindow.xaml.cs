using System.Windows;

namespace PWExportApp.Windows
{
    /// <summary>
    /// Fenêtre qui accueille le formulaire d'un BaseViewViewModel (Container) avec ses boutons valider / fermer
    /// </summary>
    public partial class ContainerWindow : Window
    {
        public ContainerWindow()
        {
            InitializeComponent();
        }
    }
}
