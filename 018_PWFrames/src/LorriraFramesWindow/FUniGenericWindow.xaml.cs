using System.Windows;
using System.Windows.Controls;

namespace PW.Frames.LorriraFramesWindow
{
    /// <summary>
    /// Fenêtre qui montre un contrôle et son contexte de données
    /// </summary>
    public partial class FUniGenericWindow : Window
    {
        public FUniGenericWindow(string titre, object dataContext, UserControl userControl)
        {
            InitializeComponent();
            Title = titre;
            DataContext = dataContext;
            Contenu.Content = userControl;
        }
    }
}
