/*
 * Picks one of two item lists for a collection of search-bar view models: icTodoList for one
 * column and icTodoList2colonnes for two. On each DataContext change, the control shows two
 * columns unless some item has FullObject set. The deuxColonnes setter applies the same switch
 * directly. Each switch sets the hidden list's DataContext to null and clears the visible list's
 * local value.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using PW.Frames.LorriraFramesViewModel;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour SearchBars.xaml
    /// </summary>
    public partial class SearchBars : UserControl
    {
        /// <summary>
        /// Backing field for deuxColonnes; only the setter writes it, so the DataContextChanged
        /// handler never changes it.
        /// </summary>
        public bool _deuxColonnes = false;
        public bool deuxColonnes
        {
            set
            {
                this._deuxColonnes = value;
                if (value)
                {
                    icTodoList.Visibility = Visibility.Collapsed;
                    icTodoList2colonnes.Visibility = Visibility.Visible;
                    icTodoList.DataContext = null;
                    // ClearValue removes the local value, so the shown list inherits the control's
                    // DataContext again instead of staying null from an earlier switch.
                    icTodoList2colonnes.ClearValue(DataContextProperty);
                    icTodoList2colonnes.UpdateLayout();
                }
                else
                {
                    icTodoList.Visibility = Visibility.Visible;
                    icTodoList2colonnes.Visibility = Visibility.Collapsed;
                    icTodoList2colonnes.DataContext = null;
                    icTodoList.ClearValue(DataContextProperty);
                    icTodoList.UpdateLayout();
                }
            }
            get { return this._deuxColonnes; }
        }
        public SearchBars()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Starts at two columns, so an empty collection stays two-column; for example, items
            // with FullObject false, false, true give one column.
            bool deuxColonnes = true;
            try
            {
                if (this.DataContext != null && this.DataContext is ObservableCollection<ISearchBarViewModel>)
                {
                    foreach (ISearchBarViewModel item in this.DataContext as ObservableCollection<ISearchBarViewModel>)
                    {
                        if (item.FullObject == true)
                        {
                            deuxColonnes = false;
                            break;
                        }
                    }
                }
                else
                {
                    // A null context or any other type keeps the mode last set through the
                    // property, which is false by default.
                    deuxColonnes = this.deuxColonnes;
                }
            }
            catch (System.Exception)
            {
                // An exception while reading the items also falls back to the property's current
                // mode.
                deuxColonnes = this.deuxColonnes;
            }
            if (deuxColonnes)
            {
                icTodoList.Visibility = Visibility.Collapsed;
                icTodoList2colonnes.Visibility = Visibility.Visible;
                icTodoList.DataContext = null;
                icTodoList2colonnes.ClearValue(DataContextProperty);
                icTodoList2colonnes.UpdateLayout();
            }
            else
            {
                icTodoList.Visibility = Visibility.Visible;
                icTodoList2colonnes.Visibility = Visibility.Collapsed;
                icTodoList2colonnes.DataContext = null;
                icTodoList.ClearValue(DataContextProperty);
                icTodoList.UpdateLayout();
            }
        }

        }
}
