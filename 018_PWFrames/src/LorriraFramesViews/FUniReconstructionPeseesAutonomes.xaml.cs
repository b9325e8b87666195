/*
 * A WPF frame lists FHPesees records of Type 4, optionally together with entry records, lets the
 * user mark two of them in the grid, and builds from that pair one new exit-type record that opens
 * in a FUniDetFHPesees detail frame. Loading queries the repository through fillFuni, caches the
 * result in source, and narrows it with the conditions of the FilterBar built over fList. Clicking
 * rows fills the two static selection slots in turn; BPReconstruire_Click reads these slots to
 * merge the pair. When the frame loads again with both slots still set and a matching exit record
 * found, both source records are marked as cancelled and the list is reloaded. A popup edits the
 * order, visibility and width of each grid column and stores them in Z_PersoColonne rows.
 */
using EvbeRel;
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended.ViewModel;
using EvbeRel.Frames.LorriraFrames;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using PW.Frames.LorriraFramesControls;
using PW.Frames.LorriraFramesControls.FUni;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EvbeRel.Frames.TFrames.Lists;

namespace PW.Frames.LorriraFramesViews
{
    public partial class FUniReconstructionPeseesAutonomes : LorriraFrame
    {
        /// <summary>
        /// Type value that every query in this frame filters on, alongside TypePasse.Entree when
        /// entry records are included.
        /// </summary>
        private const int TypePassePeseeAutonome = 4;

        /// <summary>
        /// Column currently chosen in the ColumnName combo; the order, visibility and width editors
        /// read from and write to this column, matched by SortMemberPath.
        /// </summary>
        public DataGridTextColumn CurrentColumnSelected { get; set; }

        /// <summary>
        /// Column configurations loaded for "FLstFHPesees", one per grid column built in the
        /// constructor; the popup handlers find the entry for a column by comparing SortMemberPath.
        /// </summary>
        public List<TextColumnZColonneViewModel> TextColumnZColonneViewModels { get; set; }

        /// <summary>
        /// Filter bar built over fListe; its WhereOperations are turned into a predicate by
        /// fillFuni and RefreshLists.
        /// </summary>
        public FilterBar<workEntities, FHPesees> FilterBarA { get; set; }

        private FList<workEntities, FHPesees> fListe = null;
        /// <summary>
        /// Unfiltered result of the last repository query in fillFuni; RefreshLists filters this
        /// cached list instead of querying again.
        /// </summary>
        private List<FHPesees> source = null;

        //FHPesees utilisé pour les peseés autonomes
        private static FHPesees _FHPesees1Selected;
        /// <summary>
        /// Both slots are static, so the chosen pair outlives this instance and is still set when
        /// the frame is loaded again after the detail frame; fillFuni resets them to null.
        /// </summary>
        private static FHPesees _FHPesees2Selected;

        /// <summary>
        /// First slot of the pair; after BPReconstruire_Click it holds the record with the earlier
        /// DateHeure1.
        /// </summary>
        public FHPesees FHPesees1Selected
        {
            get { return _FHPesees1Selected; }
            set { _FHPesees1Selected = value; }
        }

        /// <summary>
        /// Second slot of the pair; its side-1 values become side 2 of the new record.
        /// </summary>
        public FHPesees FHPesees2Selected
        {
            get { return _FHPesees2Selected; }
            set { _FHPesees2Selected = value; }
        }

        /// <summary>
        /// Set while the handler changes the grid selection itself, because UnselectAll and
        /// IsSelected raise SelectedCellsChanged again and would otherwise toggle the slots a
        /// second time.
        /// </summary>
        private bool _disableSelectedCellsChanged = false;


        /// <summary>
        /// Sets the localised texts and images, builds one grid column per configured column, then
        /// creates the list and filter bar pair and places the bar in column 1 of FilterContent.
        /// </summary>
        public FUniReconstructionPeseesAutonomes()
        {
            InitializeComponent();
            LibelleBPS.Text = EvbeRel.API.Messages.getMessage(30171);

            ImageBPS.Source = PRessourceAPI.getImage("BPValider");
            ImageBPRAF.Source = PRessourceAPI.getImage(BPRemoveAllFilters.Name);
            ValiderColumnsImage.Source = PRessourceAPI.getImage("BPValider");
            ValiderColumnsLibelle.Text = PRessourceAPI.getMessage("BPValider");
            CloseColumnsImage.Source = PRessourceAPI.getImage("BPAnnuler");
            CloseColumnsLibelle.Text = PRessourceAPI.getMessage("BPAnnuler");

            Colonne.Content = Messages.getMessage(24022);
            Position.Content = Messages.getMessage(24037);
            Visible.Content = Messages.getMessage(24038);
            Longueur.Content = Messages.getMessage(24039);

            LabelAfficherToutesPeseesAutonomes.Content = Messages.getMessage(30174);
            LabelAfficherPeseesEntrees.Content = Messages.getMessage(30175);

            GenericDataGrid.Loaded += GenericDataGrid_Loaded;
            ColumnName.SelectionChanged += ColumnName_SelectionChanged;

            // Grid columns are added in the order of this list, which is also the order the popup
            // handlers search.
            TextColumnZColonneViewModels = EvbeRel.API.ColumnMapApi.getCalculatedColumns("FLstFHPesees");

            foreach (TextColumnZColonneViewModel txt in TextColumnZColonneViewModels)
            {
                GenericDataGrid.Columns.Add(EvbeRel.API.ColumnStylesApi.columnBuilder(txt));
            }

            fListe = new FList<workEntities, FHPesees>();
            fListe.FenetreUnique = this;
            // The filter bar is bound to fListe, whose WhereOperations are later read by fillFuni
            // and RefreshLists.
            FilterBarA = new FilterBar<workEntities, FHPesees>(fListe);
            FilterBarA.IsLorrira = true;

            FilterContent.Children.Add(FilterBarA);
            Grid.SetColumn(FilterBarA, 1);

            // Subscribed last, after the columns exist, so the slot logic runs only on user clicks
            // on a filled grid.
            GenericDataGrid.SelectedCellsChanged += GenericDataGrid_SelectedCellsChanged;
        }

        /// <summary>
        /// Makes the grid act as a two-slot toggle instead of a normal selection: a click removes
        /// the record if it already sits in a slot, else fills the first free slot, else shifts the
        /// second slot into the first and puts the new record second. Example: click A gives (A,
        /// null); B gives (A, B); C gives (B, C); clicking B again gives (null, C); then D gives
        /// (D, C).
        /// </summary>
        private void GenericDataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Ignores the events raised by the reselection below.
            if (!_disableSelectedCellsChanged)
            {
                // Clearing the selection also raises this event with no selected item; nothing
                // changes then.
                if (GenericDataGrid.SelectedItem != null)
                {
                    if (FHPesees1Selected == GenericDataGrid.SelectedItem as FHPesees)
                    {
                        FHPesees1Selected = null;
                    }
                    else if (FHPesees2Selected == GenericDataGrid.SelectedItem as FHPesees)
                    {
                        FHPesees2Selected = null;
                    }
                    else if (FHPesees1Selected == null)
                    {
                        FHPesees1Selected = GenericDataGrid.SelectedItem as FHPesees;
                    }
                    else if (FHPesees2Selected == null)
                    {
                        FHPesees2Selected = GenericDataGrid.SelectedItem as FHPesees;
                    }
                    else
                    {
                        // Both slots are full, so the oldest choice is dropped and the new one
                        // goes second.
                        FHPesees1Selected = FHPesees2Selected;
                        FHPesees2Selected = GenericDataGrid.SelectedItem as FHPesees;
                    }

                    // The grid's own selection is rebuilt to show exactly the slot records, with
                    // the guard set so these changes do not re-enter the toggle logic.
                    _disableSelectedCellsChanged = true;
                    GenericDataGrid.UnselectAll();
                    if (FHPesees1Selected != null)
                    {
                        // ContainerFromItem returns null for a record whose row has no generated
                        // container, such as one scrolled out of a virtualised grid; that row is
                        // then simply not highlighted while the slot still holds it.
                        DataGridRow row1 = (DataGridRow)GenericDataGrid.ItemContainerGenerator.ContainerFromItem(FHPesees1Selected);

                        if (row1 != null)
                            row1.IsSelected = true;

                    }

                    if (FHPesees2Selected != null)
                    {
                        DataGridRow row2 = (DataGridRow)GenericDataGrid.ItemContainerGenerator.ContainerFromItem(FHPesees2Selected);

                        if (row2 != null)
                            row2.IsSelected = true;
                    }
                    // Reset so the next user click is handled again.
                    _disableSelectedCellsChanged = false;
                }
            }
        }

        /// <summary>
        /// Public entry point that re-applies the filter bar's conditions to the cached source
        /// without a new query; when no predicate can be built or nothing has been loaded yet it
        /// falls back to fillFuni. Nothing in this frame calls it.
        /// </summary>
        public void RefreshLists()
        {
            // Turns the filter bar's current conditions into a predicate over FHPesees; null means
            // no predicate, in which case the unfiltered list is shown.
            var predicate = ReflectionAPI.selectorObjectByT<FHPesees>(fListe.WhereOperations);

            if (predicate != null && source != null)
            {
                List<FHPesees> listOfPesees = source.AsQueryable().Where(predicate).ToList();
                GenericDataGrid.ItemsSource = listOfPesees;
            }
            else
                fillFuni();
        }

        /// <summary>
        /// Queries the repository according to the two checkboxes, clears the selection slots,
        /// shows the result and then narrows it with the filter bar predicate. Every branch
        /// excludes records with Annule set.
        /// </summary>
        public void fillFuni()
        {
            // Checked shows every Type 4 record; unchecked keeps only those with
            // ErreurReconstruction set. The entry checkbox adds records of TypePasse.Entree in
            // both cases.
            if (CheckBoxAfficherToutesPeseesAutonomes.IsChecked == true)
            {
                if (CheckBoxAfficherPeseesEntrees.IsChecked == true)
                    source = Repo<workEntities, FHPesees>.findElementsEnd(w => (w.Type == TypePassePeseeAutonome || w.Type == (int)TypePasse.Entree) && w.Annule == false);

                else
                    source = Repo<workEntities, FHPesees>.findElementsEnd(w => w.Type == TypePassePeseeAutonome && w.Annule == false);
            }
            else
            {
                // Because && binds tighter than ||, this reads as (Type 4 with
                // ErreurReconstruction) or (any entry record), then not Annule, so entry records
                // are listed whatever their ErreurReconstruction value.
                if (CheckBoxAfficherPeseesEntrees.IsChecked == true)
                    source = Repo<workEntities, FHPesees>.findElementsEnd(w => (w.Type == TypePassePeseeAutonome && w.ErreurReconstruction == true || w.Type == (int)TypePasse.Entree) && w.Annule == false);

                else
                    source = Repo<workEntities, FHPesees>.findElementsEnd(w => w.Type == TypePassePeseeAutonome && w.Annule == false && w.ErreurReconstruction == true);
            }
            // A reload always empties the pair, so a choice never points at a record that may no
            // longer be listed.
            FHPesees1Selected = null;
            FHPesees2Selected = null;

            // The unfiltered list is shown first and replaced below when a predicate exists.
            GenericDataGrid.ItemsSource = source;
            GenericDataGrid.UnselectAll();
            var predicate = ReflectionAPI.selectorObjectByT<FHPesees>(fListe.WhereOperations);

            if (predicate != null && source != null)
            {
                List<FHPesees> listOfPesees = source.AsQueryable().Where(predicate).ToList();
                GenericDataGrid.ItemsSource = listOfPesees;
            }
        }

        /// <summary>
        /// On load, if both slots are still set, checks whether an exit record built from this pair
        /// exists, that is one whose side 1 equals the first slot's side 1 and whose side 2 equals
        /// the second slot's side 1 (the layout BPReconstruire_Click gives the new record). Only
        /// then are both source records cancelled. The list is reloaded in every case, which also
        /// clears the slots.
        /// </summary>
        private void LorriraFrame_Loaded(object sender, RoutedEventArgs e)
        {

            if(FHPesees1Selected != null && FHPesees2Selected != null)
            {
                // DSD, date-time and weight together identify each side; if no such exit record is
                // found, for example when the detail frame was left without saving, nothing is
                // cancelled.
                if(Repo<workEntities, FHPesees>
                    .findElement(w => w.Type == (int)TypePasse.Sortie && w.DSD1 == FHPesees1Selected.DSD1 && w.DateHeure1 == FHPesees1Selected.DateHeure1 && w.Poids1 == FHPesees1Selected.Poids1 && w.DSD2 == FHPesees2Selected.DSD1 && w.DateHeure2 == FHPesees2Selected.DateHeure1 && w.Poids2 == FHPesees2Selected.Poids1) 
                    != null)
                {
                    // Source record for side 1, looked up by the first slot's side-1 values among
                    // Type 4 and entry records.
                    var reconstructedElement = Repo<workEntities, FHPesees>
                    .findElement(w => (w.Type == TypePassePeseeAutonome || w.Type == (int)TypePasse.Entree) && w.DSD1 == FHPesees1Selected.DSD1 && w.DateHeure1 == FHPesees1Selected.DateHeure1 && w.Poids1 == FHPesees1Selected.Poids1);

                    // Source record for side 2, looked up by the second slot's side-1 values among
                    // the same types.
                    FHPesees initialElement = Repo<workEntities, FHPesees>
                    .findElement(w => (w.Type == TypePassePeseeAutonome || w.Type == (int)TypePasse.Entree)  && w.DSD1 == FHPesees2Selected.DSD1 && w.DateHeure1 == FHPesees2Selected.DateHeure1 && w.Poids1 == FHPesees2Selected.Poids1);

                    // Each source record is handled on its own, so one that is not found does not
                    // stop the other from being cancelled.
                    if(reconstructedElement != null)
                    {
                        reconstructedElement.Annule = true;
                        reconstructedElement.ErreurReconstruction = false; //On marque l'erreur résolue
                        Repo<workEntities, FHPesees>.changeElement(reconstructedElement); //On passe la pesée reconstruite de sortie en annulée
                    }

                    if(initialElement != null)
                    {
                        initialElement.Annule = true;
                        initialElement.ErreurReconstruction = false; //On marque l'erreur résolue
                        Repo<workEntities, FHPesees>.changeElement(initialElement); //On passe la pesée initiale d'entrée en annulée
                    }

                }
            }

            //Mise à jour des listes
            fillFuni();
        }

        /// <summary>
        /// Loads the editors from the chosen column; a null selection, as during the reset in
        /// CloseColumns_Click, leaves the editors unchanged.
        /// </summary>
        private void ColumnName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentColumnSelected = (sender as ComboBox).SelectedItem as DataGridTextColumn;
            if (CurrentColumnSelected != null)
            {
                // Hidden and Collapsed both show as unchecked.
                VisibleColumn.IsChecked = CurrentColumnSelected.Visibility != Visibility.Visible ? false : true;
                // The editor shows a 1-based position while DisplayIndex is 0-based: DisplayIndex
                // 2 shows as 3.
                OrdreColumn.Value = CurrentColumnSelected.DisplayIndex + 1;
                WidthColumn.Value = CurrentColumnSelected.Width.Value;
            }
        }

        /// <summary>
        /// Moves the chosen column to the position typed by the user, converting back from 1-based:
        /// 3 becomes DisplayIndex 2.
        /// </summary>
        private void OrdreColumn_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DataGridColumn column = GenericDataGrid.Columns.FirstOrDefault(w => w.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            TextColumnZColonneViewModel fldCfgViewModel = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            // Values of zero or less, or an empty editor, are ignored, so the first position is 1.
            if (fldCfgViewModel != null && OrdreColumn.Value != null && OrdreColumn.Value > 0)
            {
                // The value is already above zero here, so the fallback to 0 is never taken.
                column.DisplayIndex = OrdreColumn.Value.Value - 1 >= 0 ? OrdreColumn.Value.Value - 1 : 0;
            }
        }

        /// <summary>
        /// Shows or hides the chosen column from the checkbox; unchecking uses Hidden, so the
        /// column keeps its layout slot.
        /// </summary>
        private void VisibleColumn_Checked(object sender, RoutedEventArgs e)
        {
            DataGridColumn column = GenericDataGrid.Columns.FirstOrDefault(w => w.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            TextColumnZColonneViewModel fldCfgViewModel = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            // Only columns that have a configuration entry are changed.
            if (fldCfgViewModel != null)
                column.Visibility = VisibleColumn.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Applies the typed width in pixels to the chosen column; empty or negative values are
        /// ignored.
        /// </summary>
        private void WidthColumn_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DataGridColumn column = GenericDataGrid.Columns.FirstOrDefault(w => w.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            TextColumnZColonneViewModel fldCfgViewModel = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            if (fldCfgViewModel != null && WidthColumn.Value != null && WidthColumn.Value >= 0)
                column.Width = WidthColumn.Value.Value;
        }

        /// <summary>
        /// Stores the grid's current layout for every column into its Z_PersoColonne row: 1-based
        /// order, rendered width rounded to an int, and visibility, then closes the popup.
        /// </summary>
        private void ValiderColumns_Click(object sender, RoutedEventArgs e)
        {
            string assemblyName = this.GetType().Name;
            string subclassName = typeof(FList<,>).Name;

            // Walks all grid columns, not just the chosen one, so changes made to several columns
            // before confirming are all stored.
            foreach (DataGridColumn item in GenericDataGrid.Columns)
            {
                TextColumnZColonneViewModel fldCfgViewModel = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == item.SortMemberPath);
                fldCfgViewModel.Z_PersoColonne.Ordre = item.DisplayIndex + 1;
                // ActualWidth is the rendered width, so a column at 120.6 pixels is stored as 121
                // by Convert.ToInt32 rounding.
                fldCfgViewModel.Z_PersoColonne.Taille = Convert.ToInt32(item.ActualWidth);
                fldCfgViewModel.Z_PersoColonne.Visible = item.Visibility == Visibility.Visible ? true : false;
                try
                {
                    if (assemblyName == subclassName)
                        Repo<wParamEntities, Z_PersoColonne>.changeElement(fldCfgViewModel.Z_PersoColonne);
                    else
                        Repo<wParamEntities, Z_PersoColonne>.changeElement(fldCfgViewModel.Z_PersoColonne);
                }
                catch (Exception)
                {
                }
            }
            ShowHideColumnsPopup.IsOpen = false;
        }

        /// <summary>
        /// Cancels the popup by applying the stored Z_PersoColonne values back to every grid
        /// column, then saves those unchanged rows and closes the popup.
        /// </summary>
        private void CloseColumns_Click(object sender, RoutedEventArgs e)
        {
            string assemblyName = this.GetType().Name;
            string subclassName = typeof(FList<,>).Name;

            foreach (DataGridColumn item in GenericDataGrid.Columns)
            {
                TextColumnZColonneViewModel fldCfgViewModel = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == item.SortMemberPath);
                // Stored order is 1-based: an Ordre of 1 becomes DisplayIndex 0.
                item.DisplayIndex = fldCfgViewModel.Z_PersoColonne.Ordre.Value - 1;
                item.Width = new DataGridLength(fldCfgViewModel.Z_PersoColonne.Taille.Value);
                item.Visibility = fldCfgViewModel.Z_PersoColonne.Visible ? Visibility.Visible : Visibility.Hidden;
                try
                {
                    if (assemblyName == subclassName)
                        Repo<wParamEntities, Z_PersoColonne>.changeElement(fldCfgViewModel.Z_PersoColonne);
                    else
                        Repo<wParamEntities, Z_PersoColonne>.changeElement(fldCfgViewModel.Z_PersoColonne);
                }
                catch (Exception)
                {
                }
            }
            // Setting the same index again would raise no SelectionChanged, so the combo passes
            // through -1 first to make ColumnName_SelectionChanged reload the editors from the
            // restored column.
            int index = ColumnName.SelectedIndex;
            ColumnName.SelectedIndex = -1;
            ColumnName.SelectedIndex = index;
            ShowHideColumnsPopup.IsOpen = false;
        }

        /// <summary>
        /// Clears every filter and queries the repository again instead of reusing source.
        /// </summary>
        private void BPRemoveAllFilters_Click(object sender, RoutedEventArgs e)
        {
            FilterBarA.clearAllFilters();
            fillFuni();

        }

        /// <summary>
        /// Toggles the column popup from the grid's corner button, hooked in
        /// GenericDataGrid_Loaded.
        /// </summary>
        private void But_Click(object sender, RoutedEventArgs e)
        {
            if (ShowHideColumnsPopup.IsOpen)
                ShowHideColumnsPopup.IsOpen = false;
            else
                ShowHideColumnsPopup.IsOpen = true;
        }

        /// <summary>
        /// Reaches into the grid's template through Border, ScrollViewer and Grid to find the first
        /// child of that grid and, when it is a Button, makes it open the column popup. This needs
        /// the template to be applied, which is why it runs on Loaded.
        /// </summary>
        private void GenericDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            // Each step takes child 0 only and assumes this template shape.
            Border DataGridBorder = VisualTreeHelper.GetChild(dg, 0) as Border;
            ScrollViewer DataGridScrollViewer = VisualTreeHelper.GetChild(DataGridBorder, 0) as ScrollViewer;
            Grid DataGridGrid = VisualTreeHelper.GetChild(DataGridScrollViewer, 0) as Grid;
            // If no Button is found, the handler stays subscribed and tries again on the next
            // Loaded.
            Button headerButton = VisualTreeHelper.GetChild(DataGridGrid, 0) as Button;
            if (headerButton != null)
            {
                headerButton.Click += But_Click;
                // Unsubscribed once wired, so the click handler is not attached twice when the
                // grid is loaded again.
                GenericDataGrid.Loaded -= GenericDataGrid_Loaded;
                // The combo lists the grid's column objects themselves, so
                // ColumnName_SelectionChanged receives the DataGridTextColumn directly.
                ColumnName.ItemsSource = GenericDataGrid.Columns;
                if (GenericDataGrid.Columns.Count > 0)
                    ColumnName.SelectedIndex = 0;
                // The order editor is capped at the column count, matching the 1-based positions.
                OrdreColumn.Maximum = GenericDataGrid.Columns.Count;
            }
        }

        /// <summary>
        /// Merges the two chosen records into one new exit-type record and opens it in the detail
        /// frame; nothing is saved here. Differing reference data is not copied and is listed for
        /// the user instead. Without two chosen records a warning popup is shown. Any exception
        /// ends the method with no message.
        /// </summary>
        private void BPReconstruire_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (FHPesees1Selected != null && FHPesees2Selected != null)
                {
                    // Starts from an empty record so that fields left out below, such as Id and
                    // Numero, keep their defaults.
                    FHPesees nouvelleEntree = new FHPesees(); //Creation d'une nouvelle entrée vide
                                                              //si la deuxieme entrée est antérieure à la premiere alors on inverse l'ordre des entrées
                    if (FHPesees2Selected.DateHeure1 < FHPesees1Selected.DateHeure1)
                    {
                        // The swap changes the static slots, so the earlier record stays first
                        // afterwards, the order the exit record check in LorriraFrame_Loaded
                        // relies on. If either DateHeure1 is null the comparison is false and
                        // nothing is swapped.
                        var tempEntree = FHPesees1Selected;
                        FHPesees1Selected = FHPesees2Selected;
                        FHPesees2Selected = tempEntree;
                    }

                    // One line per reference whose id differs between the two records, shown
                    // beside the detail frame.
                    List<string> listeDeDonneesDifferentes = new List<string>();

                    //On parcours les propriétés de la nouvelle entrée
                    foreach (PropertyInfo property in typeof(FHPesees).GetProperties())
                    {
                        //D'abord on verifie si la prorpriété à remplir est accessible en ecriture
                        bool isWritable = false;

                        // Decides per property whether to copy the first record's value;
                        // properties not named here are always copied.
                        switch(property.Name)
                        {
                            // Never copied, so the new record gets its own values.
                            case "Id":
                            case "Numero":
                                isWritable = false;
                                break;

                            // Badge and vehicle report their raw ids; the other reference cases
                            // report "id-designation".
                            case "FGBadge_Id":
                                if (FHPesees1Selected.FGBadge_Id == FHPesees2Selected.FGBadge_Id)
                                    isWritable = true;
                                else
                                {
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGBadge),FHPesees1Selected.FGBadge_Id, FHPesees2Selected.FGBadge_Id));
                                }
                                break;

                            case "FGProduit_Id":
                            case "FGProduit_Designation":
                                // A pair of Id and Designation is copied only when the ids match;
                                // the difference is reported only on the _Id property so each
                                // differing reference gives one line, not two.
                                if (FHPesees1Selected.FGProduit_Id == FHPesees2Selected.FGProduit_Id)
                                    isWritable = true;
                                else if(property.Name == "FGProduit_Id")
                                {
                                    // Same label lookup as creationMessageDonneesDifferentes,
                                    // built inline here.
                                    string assemblyName = "";
                                    TableMap t = TableMap.GetTable(nameof(FGProduit));
                                    if (t != null)
                                        assemblyName = t.Message;
                                    else
                                        assemblyName = PRessourceAPI.getRessource(nameof(FGProduit), TypeRessource.PDicoTable).Message;
                                    listeDeDonneesDifferentes.Add($"{assemblyName} : {FHPesees1Selected.FGProduit_Id}-{FHPesees1Selected.FGProduit_Designation} / {FHPesees2Selected.FGProduit_Id}-{FHPesees2Selected.FGProduit_Designation}");
                                }
                                break;
                            case "FGChantier_Id":
                            case "FGChantier_Designation":
                                if (FHPesees1Selected.FGChantier_Id == FHPesees2Selected.FGChantier_Id)
                                    isWritable = true;
                                else if (property.Name == "FGChantier_Id")
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGChantier), FHPesees1Selected.FGChantier_Id + "-" + FHPesees1Selected.FGChantier_Designation, FHPesees2Selected.FGChantier_Id + "-" + FHPesees2Selected.FGChantier_Designation));
                                break;
                            case "FGDestination_Id":
                            case "FGDestination_Designation":
                                if (FHPesees1Selected.FGDestination_Id == FHPesees2Selected.FGDestination_Id)
                                    isWritable = true;
                                else if (property.Name == "FGDestination_Id")
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGDestination), FHPesees1Selected.FGDestination_Id + "-" + FHPesees1Selected.FGDestination_Designation, FHPesees2Selected.FGDestination_Id + "-" + FHPesees2Selected.FGDestination_Designation));
                                break;
                            case "FGFichier1_Id":
                            case "FGFichier1_Designation":
                                if (FHPesees1Selected.FGFichier1_Id == FHPesees2Selected.FGFichier1_Id)
                                    isWritable = true;
                                else if (property.Name == "FGFichier1_Id")
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGFichier1), FHPesees1Selected.FGFichier1_Id + "-" + FHPesees1Selected.FGFichier1_Designation, FHPesees2Selected.FGFichier1_Id + "-" + FHPesees2Selected.FGFichier1_Designation));
                                break;
                            case "FGFichier2_Id":
                            case "FGFichier2_Designation":
                                // Differences in FGFichier2 to FGFichier9 leave the fields empty
                                // but add no line to the difference list.
                                isWritable = FHPesees1Selected.FGFichier2_Id == FHPesees2Selected.FGFichier2_Id;
                                break;
                             case "FGFichier3_Id":
                             case "FGFichier3_Designation":
                                isWritable = FHPesees1Selected.FGFichier3_Id == FHPesees2Selected.FGFichier3_Id;
                                break;
                            case "FGFichier4_Id":
                            case "FGFichier4_Designation":
                                isWritable = FHPesees1Selected.FGFichier4_Id == FHPesees2Selected.FGFichier4_Id;
                                break;

                            case "FGFichier5_Id":
                            case "FGFichier5_Designation":
                                isWritable = FHPesees1Selected.FGFichier5_Id == FHPesees2Selected.FGFichier5_Id;
                                break;

                            case "FGFichier6_Id":
                            case "FGFichier6_Designation":
                                isWritable = FHPesees1Selected.FGFichier6_Id == FHPesees2Selected.FGFichier6_Id;
                                break;

                            case "FGFichier7_Id":
                            case "FGFichier7_Designation":
                                isWritable = FHPesees1Selected.FGFichier7_Id == FHPesees2Selected.FGFichier7_Id;
                                break;

                            case "FGFichier8_Id":
                            case "FGFichier8_Designation":
                                isWritable = FHPesees1Selected.FGFichier8_Id == FHPesees2Selected.FGFichier8_Id;
                                break;

                            case "FGFichier9_Id":
                            case "FGFichier9_Designation":
                                isWritable = FHPesees1Selected.FGFichier9_Id == FHPesees2Selected.FGFichier9_Id;
                                break;

                            case "FGOrigine_Id":
                            case "FGOrigine_Designation":
                                if (FHPesees1Selected.FGOrigine_Id == FHPesees2Selected.FGOrigine_Id)
                                    isWritable = true;
                                else if (property.Name == "FGOrigine_Id")
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGOrigine), FHPesees1Selected.FGOrigine_Id + "-" + FHPesees1Selected.FGOrigine_Designation, FHPesees2Selected.FGOrigine_Id + "-" + FHPesees2Selected.FGOrigine_Designation));
                                break;

                            case "FGTiers_Id":
                            case "FGTiers_Designation":
                                if (FHPesees1Selected.FGTiers_Id == FHPesees2Selected.FGTiers_Id)
                                    isWritable = true;
                                else if (property.Name == "FGTiers_Id")
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGTiers), FHPesees1Selected.FGTiers_Id + "-" + FHPesees1Selected.FGTiers_Designation, FHPesees2Selected.FGTiers_Id + "-" + FHPesees2Selected.FGTiers_Designation));
                                break;

                            case "FGTransporteur_Id":
                            case "FGTransporteur_Designation":
                                if (FHPesees1Selected.FGTransporteur_Id == FHPesees2Selected.FGTransporteur_Id)
                                    isWritable = true;
                                else if (property.Name == "FGTransporteur_Id")
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGTransporteur), FHPesees1Selected.FGTransporteur_Id + "-" + FHPesees1Selected.FGTransporteur_Designation, FHPesees2Selected.FGTransporteur_Id + "-" + FHPesees2Selected.FGTransporteur_Designation));
                                break;
                            case "FGVehicule_Id":
                                if (FHPesees1Selected.FGVehicule_Id == FHPesees2Selected.FGVehicule_Id)
                                    isWritable = true;
                                else
                                    listeDeDonneesDifferentes.Add(creationMessageDonneesDifferentes(nameof(FGVehicule), FHPesees1Selected.FGVehicule_Id, FHPesees2Selected.FGVehicule_Id));
                                break;

                            // Covers every other property, including side 1 and side 2 fields; the
                            // side 2 fields copied from the first record are overwritten below.
                            default:
                                isWritable = true;
                                break;
                        }

                        if (isWritable)//Si écriture possible
                        {
                            //On recupere la valeur de la premiere entrée et on la copie dans notre nouvelle entrée
                            var value = property.GetValue(FHPesees1Selected);
                            // Copies the first record's value as is, with no conversion.
                            property.SetValue(nouvelleEntree, value);
                        }
                    }

                    //Bindings du type de pesée pour la nouvelle entrée avec celle reconstruite
                    nouvelleEntree.DSD2 = FHPesees2Selected.DSD1;
                    // Side 2 of the new record is filled from side 1 of the second record, with
                    // the DSD2 set just above: weight, date-time, passage point, indicator and
                    // terminal.
                    nouvelleEntree.Poids2 = FHPesees2Selected.Poids1;
                    nouvelleEntree.DateHeure2 = FHPesees2Selected.DateHeure1;
                    nouvelleEntree.PMPointPassage2_Id = FHPesees2Selected.PMPointPassage1_Id;
                    nouvelleEntree.PMPointPassage2_Designation = FHPesees2Selected.PMPointPassage1_Designation;
                    nouvelleEntree.PMIndicateur2_Id = FHPesees2Selected.PMIndicateur1_Id;
                    nouvelleEntree.PMIndicateur2_Designation = FHPesees2Selected.PMIndicateur1_Designation;
                    nouvelleEntree.PMBorne2_Id = FHPesees2Selected.PMBorne1_Id;
                    nouvelleEntree.PMBorne2_Designation = FHPesees2Selected.PMBorne1_Designation;
                    // Only overwritten when the second record has a value; otherwise the value
                    // copied from the first record by the loop stays.
                    if (FHPesees2Selected.FHRadioactivite1 != null)
                    {
                        nouvelleEntree.FHRadioactivite2 = FHPesees2Selected.FHRadioactivite1;
                    }
                    if (FHPesees2Selected.FHCameraLAPI1 != null)
                    {
                        nouvelleEntree.FHCameraLAPI2 = FHPesees2Selected.FHCameraLAPI1;
                    }
                    // Gross is the larger of the two weights and tare the smaller: Poids1 12000
                    // and Poids2 30000 give gross 30000 and tare 12000, and swapping the two
                    // weights gives the same result.
                    if (nouvelleEntree.Poids2 != null && nouvelleEntree.Poids1 != null)
                    {
                        if (nouvelleEntree.Poids2 > nouvelleEntree.Poids1)
                        {
                            nouvelleEntree.PoidsBrut = nouvelleEntree.Poids2;
                            nouvelleEntree.PoidsTare = nouvelleEntree.Poids1;
                        }
                        else
                        {
                            nouvelleEntree.PoidsBrut = nouvelleEntree.Poids1;
                            nouvelleEntree.PoidsTare = nouvelleEntree.Poids2;
                        }
                    }
                    // The record's date-time is the time of the second weighing.
                    nouvelleEntree.DateHeure = nouvelleEntree.DateHeure2;//Forcer la date heure
                    // Stores the interval as a DateTime counted from DateTime.MinValue: a gap of 1
                    // h 30 gives 01:30 on day one. The swap above keeps DateHeure1 no later than
                    // DateHeure2 when both were set.
                    if(nouvelleEntree.DateHeure1 != null && nouvelleEntree.DateHeure2 != null)
                        nouvelleEntree.Duree = new DateTime((nouvelleEntree.DateHeure2.Value - nouvelleEntree.DateHeure1.Value).Ticks);//Forcer la Durée

                    //Calcul du poids net
                    PGParametre p = Repo<workEntities, PGParametre>.findElement();
                    // Mode 1 is used when no PGParametre row exists.
                    int mode = 1;
                    if(p != null)
                        mode = p.ModeCalculPoidsNet;
                    // With Poids1 12000 and Poids2 30000, modes 0 and 1 give 18000 and mode 2
                    // gives -18000; with Poids1 30000 and Poids2 12000, mode 0 gives -18000 while
                    // modes 1 and 2 give 18000.
                    switch (mode)
                    {
                        // Any mode value other than 1 and 2 also takes this second minus first
                        // rule.
                        case 0:
                        default:
                            {
                                if (nouvelleEntree.Poids2 != null && nouvelleEntree.Poids1 != null)
                                {
                                    nouvelleEntree.PoidsNet = nouvelleEntree.Poids2.Value - nouvelleEntree.Poids1.Value;
                                }
                                break;
                            }

                        case 2:
                            {
                                if (nouvelleEntree.Poids2 != null && nouvelleEntree.Poids1 != null)
                                {
                                    nouvelleEntree.PoidsNet = nouvelleEntree.Poids1.Value - nouvelleEntree.Poids2.Value;
                                }
                                break;
                            }

                        // Gross minus tare, so the net is never negative when both weights are
                        // set.
                        case 1:
                            {
                                if (nouvelleEntree.PoidsBrut != null && nouvelleEntree.PoidsTare != null)
                                {
                                    nouvelleEntree.PoidsNet = nouvelleEntree.PoidsBrut.Value - nouvelleEntree.PoidsTare.Value;
                                }
                                break;
                            }
                    }

                    // Marked as a live exit record with no reconstruction error, which is what
                    // LorriraFrame_Loaded searches for.
                    nouvelleEntree.Type = (int)TypePasse.Sortie;//Type de passe de type Sortie
                    nouvelleEntree.Annule = false;
                    nouvelleEntree.ErreurReconstruction = false;
                    // The detail frame gets this frame as its third argument.
                    FUniDetFHPesees frame = new FUniDetFHPesees(DetailActions.LORRIRA_RECONSTRUCTION_PESEES, nouvelleEntree, this);
                    // The differences panel is added only when at least one reference differed;
                    // the lines are joined with CRLF.
                    if (listeDeDonneesDifferentes.Count > 0)
                        frame.setCustomControl(new ListeDifferencesPeseesAutonomes(EvbeRel.API.Messages.getMessage(30173), String.Join("\r\n", listeDeDonneesDifferentes)));
                    RALVALINWindow.changePFrame(frame, true); 
                }
                else
                {
                    // Shown when fewer than two records are chosen.
                    EvbeRel.API.PopupApi.ShowModal(EvbeRel.ENUMS.PopupType.Avertissement, false, EvbeRel.API.Messages.getMessage(30171), EvbeRel.API.Messages.getMessage(30172), EvbeRel.ENUMS.PopupSize.Middle, false, null, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one difference line "label : a / b", taking the label from the TableMap message
        /// for nomTable, or else from the PDicoTable resource. Example: ids 3 and 7 with
        /// designations A and B give "label : 3-A / 7-B".
        /// </summary>
        public string creationMessageDonneesDifferentes(string nomTable, string donnee1, string donnee2)
        {
            string assemblyName = "";
            TableMap t = TableMap.GetTable(nomTable);
            if (t != null)
                assemblyName = t.Message;
            else
                assemblyName = PRessourceAPI.getRessource(nomTable, TypeRessource.PDicoTable).Message;
            return $"{assemblyName} : {donnee1} / {donnee2}";
        }

        /// <summary>
        /// Each checkbox click queries the repository again with the new combination and clears the
        /// chosen pair.
        /// </summary>
        private void CheckBoxAfficherPeseesEntrees_Click(object sender, RoutedEventArgs e)
        {
            fillFuni();
        }

        private void CheckBoxAfficherToutesPeseesAutonomes_Click(object sender, RoutedEventArgs e)
        {
            fillFuni();
        }
    }
}
