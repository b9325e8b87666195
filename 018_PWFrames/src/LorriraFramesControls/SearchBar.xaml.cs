/*
 * Code-behind of a search bar whose view model is reached through a dynamic DataContext; losing
 * focus on the value text and double-clicking a list item call the view model's LostFocus and
 * SelectionChangeCommand commands.
 */
using System.Windows.Controls;
using System.Windows.Input;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Barre de recherche d'un fichier (DataContext : SearchBarViewModel&lt;T&gt;)
    /// </summary>
    public partial class SearchBar : UserControl
    {
        public SearchBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides the base property with a dynamic one; the handlers still cast to
        /// ISearchBarViewModel and do nothing for any other object.
        /// </summary>
        public new dynamic DataContext { get => base.DataContext; set => base.DataContext = value; }

        private void ValueText_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as ISearchBarViewModel)?.LostFocus?.Execute(null);
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            (DataContext as ISearchBarViewModel)?.SelectionChangeCommand?.Execute((sender as ListBox)?.SelectedItem);
        }
    }
}
