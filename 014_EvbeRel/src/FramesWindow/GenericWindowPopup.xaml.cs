/*
 * Hosts any UserControl in a window whose size and title label come from the constructor, with
 * SetContent to swap the hosted control later and a button that closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvbeRel.FramesWindow
{
    /// <summary>
    /// Logique d'interaction pour GenericWindowPopup.xaml
    /// </summary>
    public partial class GenericWindowPopup : Window
    {
       
        /// <summary>
        /// Defaults give a 1440 by 900 window, and a null content leaves the host area empty. The
        /// window is owned by the application's main window, so it stays above that window and is
        /// minimized along with it.
        /// </summary>
        public GenericWindowPopup(UserControl content = null, int width = 1440, int height = 900, string titre = "XXXXXX")
        {
            InitializeComponent();
            CustomControl.Content = content;
            this.Width = width;
            this.Height = height;
            Titre.Content = titre;
            // recup la fenetre principale de l'app
            Owner = Application.Current.MainWindow;

           
        } 
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        public void SetContent(UserControl content)
        {
            CustomControl.Content = content;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
