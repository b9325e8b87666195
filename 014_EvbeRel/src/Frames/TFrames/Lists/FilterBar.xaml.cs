/*
 * Builds a filter bar for a list window. The constructor reflects over the window's entity type
 * and offers each text column whose field has a PDicoChamp entry as a ColumnNavigation choice.
 * Choosing a column in ColumnName creates a matching input control, and its ValueChange callback
 * stores the typed value in ObjectValue. ValiderFiltre_Click turns the column, the chosen
 * operation and that value into a ReflectionSelectorItem at the head of WhereOperations. Every
 * add, remove or clear then goes through refreshFilters, which hands the list to FenetreListe and
 * asks it to reload, while the two key handlers give ColumnName type-ahead filtering through the
 * shared oldFilter and currentFilter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using EvbeRel.API;
using EvbeRel.Delegates;
using EvbeRel.InputControls;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using System.Data.Entity;

namespace EvbeRel.Frames.TFrames.Lists
{
    /// <summary>
    /// Logique d'interaction pour FilterBar.xaml
    /// </summary>
    public partial class FilterBar : UserControl
    {
        /// <summary>
        /// Chooses the refresh path in refreshFilters: when true, the window's FenetreUnique lists
        /// are refreshed instead of calling fillData. The constructor sets it to false.
        /// </summary>
        bool _IsLorrira;
        public bool IsLorrira
        {
            get { return _IsLorrira; }
            set
            {
                _IsLorrira = value;
            }
        }
        /// <summary>
        /// Active filters, newest first. SourceFilter is bound to this exact instance, so changes
        /// made in place only appear after SourceFilter.Items.Refresh.
        /// </summary>
        protected List<ReflectionSelectorItem> _WhereOperations = new List<ReflectionSelectorItem>();
        private ReflectedClass ReflectedOb { get; set; }
        public BitmapImage AnnulerImage { get; set; }
        public List<ReflectionSelectorItem> WhereOperations
        {
            get
            {
                return _WhereOperations;
            }

            set
            {
                _WhereOperations = value;
            }
        }
        /// <summary>
        /// Filterable columns built by the constructor; addfiltersInLoad looks up restored filters
        /// here by property name.
        /// </summary>
        public List<ColumnNavigation> Columns { get; set; }
        /// <summary>
        /// Last value reported by the input control; it is read when a filter is validated.
        /// </summary>
        protected object ObjectValue { get; set; }
        /// <summary>
        /// Input control shown at index 2 of OperationContainer; it is replaced each time the
        /// selected column changes.
        /// </summary>
        protected BaseControl InputControl = new BaseControl();
        protected ColumnNavigation CurrentColumnNav { get; set; }
        protected FrameList _FenetreListe;
        public FrameList FenetreListe
        {
            get
            {
                return _FenetreListe;
            }

            set
            {
                _FenetreListe = value;
            }
        }

        /// <summary>
        /// PTypeChamp_Id values whose direct-property columns are left out of the column choices.
        /// </summary>
        [Obsolete]
        string[] notUsableType = { "ListeTable", "ListeSystemRsImp", "text" };
        public FilterBar(FrameList fenetreListe)
        {
            InitializeComponent();
            IsLorrira = false;
            FenetreListe = fenetreListe;

            // Icons and captions come from named resources; when a resource is missing, the
            // matching image and caption are left unchanged.
            PRessourceViewModel image = PRessourceAPI.getRessource("BPAnnuler", TypeRessource.PRessource);
            PRessourceViewModel imageAjouter = PRessourceAPI.getRessource("BPAjouter", TypeRessource.PRessource);
            PRessourceViewModel imageValider = PRessourceAPI.getRessource("BPValider", TypeRessource.PRessource);
            
            if (imageAjouter != null)
                ImageBPA.Source = imageAjouter.Icone;

            if (image!=null)
            {
                // AnnulerImage is kept so that each new filter item can show it as its remove
                // icon.
                AnnulerImage = image.Icone;
                AnnulerButtonImage.Source = image.Icone;
                AnnulerButtonLibelle.Text = image.Message;
            }

            if (imageValider != null)
            {
                ValiderButtonImage.Source = imageValider.Icone;
                ValiderButtonLibelle.Text = imageValider.Message;
            }

            SourceFilter.ItemsSource = WhereOperations;

            // The column list is only built when ColumnName has no items source yet.
            if (ColumnName.ItemsSource == null)
            {
                Columns = new List<ColumnNavigation>();
                ReflectedOb = ReflectionAPI.getReflectedClass(FenetreListe.TypeOfFrame, true);

                // Only DataGridTextColumn columns are considered. Each column's SortMemberPath
                // names either a direct property of TypeOfFrame or a dotted path through related
                // entities.
                foreach (DataGridTextColumn item in FenetreListe.GenericDataGrid.Columns.OfType<DataGridTextColumn>().ToList())
                {
                    // A null result means SortMemberPath is not a direct property of the reflected
                    // type, which sends the column to the navigation branch below.
                    object idChamp = ReflectedOb.getPropertyType(item.SortMemberPath);

                    if (idChamp != null)
                    {
                        Type fieldtype = ReflectedOb.getPropertyType(item.SortMemberPath).PropertyType;
                        // The PDicoChamp entry is matched on the field name and the entity type
                        // name; a column with no entry is not offered.
                        var dicoChamp = Repo<paramsEntities, PDicoChamp>.findElement(w => w.RefChamp == item.SortMemberPath
                        && w.RefTable == FenetreListe.TypeOfFrame.Name);

                        if (dicoChamp != null)
                        {
                            // Nullable types are unwrapped so Type holds the underlying name; for
                            // example, a DateTime? property yields "DateTime" rather than
                            // "Nullable`1".
                            if(fieldtype.Name == "Nullable`1")
                            {
                                fieldtype = Nullable.GetUnderlyingType(fieldtype);
                            }

                            if(!notUsableType.Contains(dicoChamp.PTypeChamp_Id))
                                Columns.Add(new ColumnNavigation
                                {
                                    Column = item,
                                    Type = fieldtype.Name,
                                    Header = item.Header.ToString(),
                                    PropertyInfo = ReflectedOb.getPropertyType(item.SortMemberPath),
                                    PChamp = dicoChamp
                                });
                        }
                    }
                    else //lien entite
                    {
                        // Walks the dotted path to its last segment. The property and its
                        // PDicoChamp entry are then taken from the parent at that step, with the
                        // parent's CurrentPosition used as RefTable. The notUsableType exclusion
                        // is not applied in this branch.
                        NavigationObject nav = new NavigationObject(ReflectedOb.getObject(), item.SortMemberPath, true);

                        while (nav.Navigation.Child != null)
                            nav.Next();

                        Type fieldtype = nav.Navigation.Parent.Object.getPropertyType(nav.Navigation.CurrentPosition).PropertyType;
                        PropertyInfo pinfo = nav.Navigation.Parent.Object.getPropertyType(nav.Navigation.CurrentPosition);

                        var dicoChamp = Repo<paramsEntities, PDicoChamp>.findElement(w => w.RefChamp == nav.Navigation.CurrentPosition
                        && w.RefTable == nav.Navigation.Parent.CurrentPosition);

                        if (dicoChamp != null)
                        {
                            if (fieldtype.Name == "Nullable`1")
                            {
                                fieldtype = Nullable.GetUnderlyingType(fieldtype);
                            }
                            // Moves the navigation back to its root before the column is stored.
                            while (nav.Navigation.Parent != null)
                                nav.Previus();
                            Columns.Add(new ColumnNavigation
                            {
                                Column = item,
                                Type = fieldtype.Name,
                                Header = item.Header.ToString(),
                                PropertyInfo = pinfo,
                                PChamp = dicoChamp
                            });
                        }
                    }
                }

                // When no column is usable, ColumnName gets no items source and nothing is
                // selected.
                if (Columns.Count > 0)
                {
                    ColumnName.ItemsSource = Columns;
                    // Selecting the first column runs ColumnName_SelectionChanged, which builds
                    // the input control and opens PopupColumn.
                    ColumnName.SelectedIndex = 0;
                }

                // Closes the popup so the bar starts collapsed, even though the selection above
                // opened it.
                PopupColumn.IsOpen = false;
            }
        }

        /// <summary>
        /// Restores saved filters. Each selector whose Key matches a column's property name is
        /// inserted at the head of WhereOperations, keyed by the column's SortMemberPath and
        /// captioned with the operation found by LogicalOperationName. Selectors with no matching
        /// column are skipped, and because each one goes in at index 0, they end up in reverse
        /// order. Filters reach the window without reloading data, and a null list does nothing.
        /// </summary>
        public void addfiltersInLoad(List<ReflectionSelector> reflectionSelectors)
        {
            if (reflectionSelectors != null)
            {               
                foreach (ReflectionSelector reflectionSelector in reflectionSelectors)
                {
                    ColumnNavigation cn = Columns.FirstOrDefault(w => w.PropertyInfo.Name == reflectionSelector.Key);
                    if (cn != null)
                    {
                        OperationsSelector operation = OperationsApi.OperationsSelectorRepository.FirstOrDefault(w => w.LogicalOperationName == reflectionSelector.TypeOfExpression);

                        string type = cn.Type;
                        // The caption is header, operation name and quoted value; for example,
                        // header Name, an operation named X and value 5 give "Name X : '5'".
                        string libelle = cn.Header.ToString() + " " + operation.OperationName + " : '" + reflectionSelector.Value + "'";

                        WhereOperations.Insert(0,
                            new ReflectionSelectorItem
                            {
                                Key = cn.Column.SortMemberPath,
                                TypeOfExpression = operation.LogicalOperationName,
                                Value = reflectionSelector.Value,
                                Image = AnnulerImage,
                                Libelle = libelle
                            });
                    }
                }

                refreshFilters(false);
                SourceFilter.Items.Refresh();
            }
        }

        /// <summary>
        /// Adds a filter from the selected column, the chosen operation and ObjectValue, then
        /// reloads the window. Any exception is written to the console, and SourceFilter is
        /// refreshed either way; nothing happens when no column is selected.
        /// </summary>
        private void ValiderFiltre_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CurrentColumnNav != null)
            {
                try
                {
                    bool isDate = false;
                    object objvalue = ObjectValue;

                    // An Equal test on a DateTime field whose value is at midnight is widened to
                    // the whole day, so objvalue becomes the next midnight. A value that is not a
                    // DateTime gives a null Nullable<DateTime>, so HasValue is false and the plain
                    // path is used.
                    if (CurrentColumnNav.PChamp.PTypeChamp_Id == "DateTime" 
                        && (Operations.SelectedItem as OperationsSelector).LogicalOperationName == "Equal"
                        && (ObjectValue as Nullable<DateTime>).HasValue
                        && (ObjectValue as Nullable<DateTime>).Value.TimeOfDay == new TimeSpan())

                    {
                        isDate = true;
                        objvalue = (objvalue as Nullable<DateTime>).Value.AddDays(1);
                    }

                    PopupColumn.IsOpen = false;

                    string libelle = CurrentColumnNav.Column.Header.ToString() + " " + (Operations.SelectedItem as OperationsSelector).OperationName + " : '" + ObjectValue.ToString() + "'";

                    // The day becomes two filters: >= the entered midnight and < the next
                    // midnight. The LessThan filter is inserted first, so the GreaterThanOrEqual
                    // filter ends up ahead of it. An entry at midnight of day D matches rows from
                    // D 00:00 up to, but not including, D+1 00:00.
                    if (isDate)
                    {
                        // The captions for the two halves come from Messages.getMessage instead of
                        // the operation name.
                        libelle = CurrentColumnNav.Column.Header.ToString() + " " + Messages.getMessage(22002) + " : '" + objvalue.ToString() + "'";
                        WhereOperations.Insert(0,
                        new ReflectionSelectorItem
                        {
                            Key = CurrentColumnNav.Column.SortMemberPath,
                            TypeOfExpression = "LessThan",
                            Value = objvalue,
                            Image = AnnulerImage,
                            Libelle = libelle
                        });

                        libelle = CurrentColumnNav.Column.Header.ToString() + " " + Messages.getMessage(22003) + " : '" + ObjectValue.ToString() + "'";
                        WhereOperations.Insert(0,
                        new ReflectionSelectorItem
                        {
                            Key = CurrentColumnNav.Column.SortMemberPath,
                            TypeOfExpression = "GreaterThanOrEqual",
                            Value = ObjectValue,
                            Image = AnnulerImage,
                            Libelle = libelle
                        });
                    }
                    else
                    {
                        // In every other case, the chosen operation's LogicalOperationName is
                        // stored with the raw value.
                        WhereOperations.Insert(0,
                        new ReflectionSelectorItem
                        {
                            Key = CurrentColumnNav.Column.SortMemberPath,
                            TypeOfExpression = (Operations.SelectedItem as OperationsSelector).LogicalOperationName,
                            Value = ObjectValue,
                            Image = AnnulerImage,
                            Libelle = libelle
                        });
                    }
                    refreshFilters(true);
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                }

                SourceFilter.Items.Refresh();
            }
        }

        /// <summary>
        /// Passes the active filters to the window as a List&lt;ReflectionSelector&gt;, keeping
        /// only entries that are ReflectionSelector instances. Members are resolved at run time
        /// through dynamic, so a window without WhereOperations, fillData or FenetreUnique fails
        /// only when this runs. When fillData and IsLorrira are both false, only the filter list is
        /// updated; when IsLorrira is true, RefreshLists runs whatever fillData is.
        /// </summary>
        public void refreshFilters(bool fillData = true)
        {
            ((dynamic)FenetreListe).WhereOperations = WhereOperations.OfType<ReflectionSelector>().ToList();
            
            if (fillData && !IsLorrira)
                ((dynamic)FenetreListe).fillData(true, true);

            if (IsLorrira)
                ((dynamic)FenetreListe).FenetreUnique.RefreshLists();
        }

        /// <summary>
        /// Toggles PopupColumn and closes ColumnsMenu; when isInitialFilter is true, it does
        /// nothing.
        /// </summary>
        public void addFilter(bool isInitialFilter = false)
        {
            if (!isInitialFilter)
            {
                ColumnsMenu.IsOpen = false;
                PopupColumn.IsOpen = !PopupColumn.IsOpen;
            }    
        }

        private void AddFilter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            addFilter();
        }

        /// <summary>
        /// The clicked button's DataContext is the filter item it belongs to; if that is not a
        /// ReflectionSelectorItem, Remove gets null and nothing is removed. The window then reloads
        /// with the remaining filters.
        /// </summary>
        public void RemoveFilter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WhereOperations.Remove((sender as Button).DataContext as ReflectionSelectorItem);
            SourceFilter.Items.Refresh();
            refreshFilters();
        }

        /// <summary>
        /// Callback passed to CreateControlApi.controlFormat; each new value replaces ObjectValue.
        /// </summary>
        private void InputControl_ValueChange(string propertyName, object objet, BaseControl control)
        {
            ObjectValue = objet;
        }

        private void AnnulerFiltre_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PopupColumn.IsOpen = false;
            ColumnsMenu.IsOpen = false;
        }

        private void PopupColumn_Opened(object sender, EventArgs e)
        {
            if(ColumnName.Focusable)
                ColumnName.Focus();
        }

        /// <summary>
        /// Rebuilds the value input for the newly selected column, using OperationContainer's child
        /// at index 2 as the input slot. The old control is removed, and controlFormat builds a new
        /// one from the column, the Operations box, the previous control and the ValueChange
        /// callback. The new control goes back at index 2 and grid row 2, the operation resets to
        /// the first entry, and the popup opens. A null selection changes nothing.
        /// </summary>
        private void ColumnName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentColumnNav = (sender as ComboBox).SelectedItem as ColumnNavigation;

            if(CurrentColumnNav !=null)
            {
                if (OperationContainer.Children.Count > 2)
                    OperationContainer.Children.RemoveAt(2);

                InputControl = CreateControlApi.controlFormat(CurrentColumnNav, Operations, InputControl, InputControl_ValueChange);

                OperationContainer.Children.Insert(2, InputControl);
                Grid.SetRow(InputControl, 2);

                Operations.SelectedIndex = 0;

                PopupColumn.IsOpen = true;
                ColumnsMenu.IsOpen = false;
            }
        }

        /// <summary>
        /// Empties the filter list and reloads the window with no filters.
        /// </summary>
        public void clearAllFilters()
        {
            WhereOperations.Clear();
            SourceFilter.Items.Refresh();
            refreshFilters();
        }

        /// <summary>
        /// Type-ahead for ColumnName. Up and Down are left to the list, while Tab and Return drop
        /// the filter. Other keys refilter only when the text differs from oldFilter, which
        /// ColumnName_PreviewKeyDown saved before the key took effect.
        /// </summary>
        private void ColumnName_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is FilteredComboBox)
            {
                if ((sender as FilteredComboBox).EditableTextBox != null)
                {
                    switch (e.Key)
                    {
                        case Key.Up:
                        case Key.Down:
                            break;
                        case Key.Tab:
                        case Key.Return:
                            (sender as FilteredComboBox).ClearFilter();
                            break;
                        default:
                            if ((sender as FilteredComboBox).Text != (sender as FilteredComboBox).oldFilter)
                            {
                                // RefreshFilter may change Text, so the typed text is saved first
                                // and put back afterwards.
                                var textSave = (sender as FilteredComboBox).Text;
                                (sender as FilteredComboBox).RefreshFilter();
                                (sender as FilteredComboBox).Text = textSave;

                                // When the selected item's text no longer equals the typed text,
                                // the selection is cleared and the typed text is written back.
                                if ((sender as FilteredComboBox).SelectedIndex != -1
                                    && (sender as FilteredComboBox).Text != (sender as FilteredComboBox).Items[(sender as FilteredComboBox).SelectedIndex].ToString())
                                {
                                    (sender as FilteredComboBox).SelectedIndex = -1;
                                    (sender as FilteredComboBox).Text = textSave;
                                }
                                (sender as FilteredComboBox).IsDropDownOpen = true;
                                (sender as FilteredComboBox).EditableTextBox.SelectionStart = System.Int32.MaxValue;
                            }
                            (sender as FilteredComboBox).currentFilter = (sender as FilteredComboBox).Text;
                            // Here base is this UserControl's own OnKeyUp, not the combo box's.
                            // The currentFilter set just above is what Escape restores in
                            // ColumnName_PreviewKeyDown.
                            base.OnKeyUp(e);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the key changes the text. Tab and Return close the drop-down; Escape closes
        /// it, clears the selection and restores the last filter text; Down opens it. Text is then
        /// saved as oldFilter for the change test in ColumnName_KeyUp.
        /// </summary>
        private void ColumnName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is FilteredComboBox)
            {
                switch (e.Key)
                {
                    case Key.Tab:
                    case Key.Return:
                        (sender as FilteredComboBox).IsDropDownOpen = false;
                        break;
                    case Key.Escape:
                        (sender as FilteredComboBox).IsDropDownOpen = false;
                        (sender as FilteredComboBox).SelectedIndex = -1;
                        (sender as FilteredComboBox).Text = (sender as FilteredComboBox).currentFilter;
                        break;
                    default:
                        if (e.Key == Key.Down)
                            (sender as FilteredComboBox).IsDropDownOpen = true;
                        // As in ColumnName_KeyUp, this calls the UserControl's own handler rather
                        // than the combo box's.
                        base.OnPreviewKeyDown(e);
                        break;
                }

                (sender as FilteredComboBox).oldFilter = (sender as FilteredComboBox).Text;
            }
        }
    }
}
