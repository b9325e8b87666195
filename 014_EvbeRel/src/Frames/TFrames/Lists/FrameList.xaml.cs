/*
 * Base WPF list frame. It fills its toolbar buttons with captions and icons from resources, and it
 * lets the user edit the data grid's column layout in a popup. When the grid loads, the code finds
 * a config button inside the grid template and wires it to open and close the popup. It also binds
 * the column combo to the grid's columns. Choosing a column fills the visibility, order and width
 * editors, and changing an editor updates the live column with the same SortMemberPath. Validate
 * copies the live layout into each Z_PersoColonne record and saves it. Cancel restores the grid
 * from those records and saves them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using EvbeRel.API;
using EvbeRel.InputControls;
using EvbeRel.Param;
using EvbeRel.Params;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using Utils;
using WTK.Wpf.Toolkit;
using System.Windows.Media;

namespace EvbeRel.Frames.TFrames.Lists
{
    /// <summary>
    /// Interaction logic for FrameList.xaml
    /// </summary>
    public partial class FrameList : TFrame
    {
        #region Variables membres
        //Paramètre liste de la fenêtre en cours 
        private PFenetre_Liste _PFenetre_Liste;

        //Paramètre liste de l'onglet en cours 
        private POnglet_Liste _POnglet_Liste;

        //Stock le nom de la colonne à tiré 
        private string _KeyToOrder;

        //Stock le sens de l'opération 
        private string _OrderOperation;

        private bool _Inverse;

        //Colonne en cours
        private DataGridTextColumn _CurrentColumnSelected;

        //Liste des colonnes en cours
        private List<TextColumnZColonneViewModel> _TextColumnZColonneViewModels;
        
        #endregion

        #region Accesseurs
        public PFenetre_Liste PFenetre_Liste
        {
            get { return _PFenetre_Liste; }
            set { _PFenetre_Liste = value; }
        }

        public POnglet_Liste POnglet_Liste
        {
            get { return _POnglet_Liste; }
            set { _POnglet_Liste = value; }
        }

        public string KeyToOrder
        {
            get { return _KeyToOrder; }
            set { _KeyToOrder = value; }
        }

        public string OrderOperation
        {
            get { return _OrderOperation; }
            set { _OrderOperation = value; }
        }

        public bool Inverse
        {
            get { return _Inverse; }
            set { _Inverse = value; }
        }

        public DataGridTextColumn CurrentColumnSelected
        {
            get { return _CurrentColumnSelected; }
            set { _CurrentColumnSelected = value; }
        }

        /// <summary>
        /// Must be set before the column popup is used. Every handler matches grid columns to these
        /// entries by SortMemberPath. Validate and Cancel read an entry for every grid column
        /// without a null check, so each column needs one.
        /// </summary>
        public List<TextColumnZColonneViewModel> TextColumnZColonneViewModels
        {
            get { return _TextColumnZColonneViewModels; }
            set { _TextColumnZColonneViewModels = value; }
        }

        public System.Collections.IEnumerable DeleteListOfObject { get; set; }

        public System.Collections.IEnumerable UpdateListOfObject { get; set; }

        #endregion

        #region Fonctions

        /// <summary>
        /// Code à jouer sur appui du bouton Annuler de la fenêtre
        /// </summary>
        public virtual void AnnulationParent()
        {
        }

        /// <summary>
        /// Code à executer sur appui du bouton Valider de la fenêtre fils
        /// </summary>
        public virtual void ValidationParent()
        {
        }
        #endregion

        #region Constructeurs
        /// <summary>
        /// Each button's caption and icon are looked up in resources by the button's Name. The
        /// popup labels come from numeric message ids. Finally it subscribes the handlers that set
        /// up the column popup once the grid exists.
        /// </summary>
        public FrameList(Type typeOfFrame) : base(typeOfFrame)
        {
            this.InitializeComponent();

            //Afficher les libellés et les images des boutons
            LibelleBPA.Text = PRessourceAPI.getMessage(BPAjouter.Name, TypeRessource.PRessource);
            LibelleBPD.Text = PRessourceAPI.getMessage(BPDupliquer.Name, TypeRessource.PRessource);
            LibelleBPM.Text = PRessourceAPI.getMessage(BPModifier.Name, TypeRessource.PRessource);
            LibelleBPC.Text = PRessourceAPI.getMessage(BPConsulter.Name, TypeRessource.PRessource);
            LibelleBPS.Text = PRessourceAPI.getMessage(BPSupprimer.Name, TypeRessource.PRessource);
            LibelleBPI.Text = PRessourceAPI.getMessage(BPImprimer.Name, TypeRessource.PRessource);
            LibelleBPE.Text = PRessourceAPI.getMessage(BPExporter.Name, TypeRessource.PRessource);

            ImageBPA.Source = PRessourceAPI.getImage(BPAjouter.Name, TypeRessource.PRessource);
            ImageBPD.Source = PRessourceAPI.getImage(BPDupliquer.Name, TypeRessource.PRessource);
            ImageBPM.Source = PRessourceAPI.getImage(BPModifier.Name, TypeRessource.PRessource);
            ImageBPC.Source = PRessourceAPI.getImage(BPConsulter.Name, TypeRessource.PRessource);
            ImageBPS.Source = PRessourceAPI.getImage(BPSupprimer.Name, TypeRessource.PRessource);
            ImageBPI.Source = PRessourceAPI.getImage(BPImprimer.Name, TypeRessource.PRessource);
            ImageBPE.Source = PRessourceAPI.getImage(BPExporter.Name, TypeRessource.PRessource);
            ImageBPMO.Source = PRessourceAPI.getImage(BPMonter.Name, TypeRessource.PRessource);
            ImageBPDE.Source = PRessourceAPI.getImage(BPDesendre.Name, TypeRessource.PRessource);

            // The special button's icon is looked up per frame type under the type name plus
            // "_BPSpe", so a frame type named X uses the key "X_BPSpe". If typeOfFrame is null or
            // that lookup returns null, the generic icon for BPSpecifique is used.
            BitmapImage img = null;
            if (typeOfFrame != null)
                img = PRessourceAPI.getImage(typeOfFrame.Name + "_BPSpe", TypeRessource.PRessource);

            if (img == null)
                ImageBPSp.Source = PRessourceAPI.getImage(BPSpecifique.Name, TypeRessource.PRessource);
            else
                ImageBPSp.Source = img;

            //BP ViderFiltres et FiltreLabel
            ImageBPRAF.Source = PRessourceAPI.getImage(BPRemoveAllFilters.Name, TypeRessource.PRessource);
            ValiderColumnsImage.Source = PRessourceAPI.getImage("BPValider", TypeRessource.PRessource);
            ValiderColumnsLibelle.Text = PRessourceAPI.getMessage("BPValider", TypeRessource.PRessource);

            CloseColumnsImage.Source = PRessourceAPI.getImage("BPAnnuler", TypeRessource.PRessource);
            CloseColumnsLibelle.Text = PRessourceAPI.getMessage("BPAnnuler", TypeRessource.PRessource);


            Colonne.Content = Messages.getMessage(24022);
            Position.Content = Messages.getMessage(24037);
            Visible.Content = Messages.getMessage(24038);
            Longueur.Content = Messages.getMessage(24039);
            FiltreLabel.Content = Messages.getMessage(22007);
            LibelleBPSynchro.Text = "  ▼▲ ";
            // The config button lives in the grid's template, so it can only be reached after the
            // grid has loaded.
            GenericDataGrid.Loaded += GenericDataGrid_Loaded;
            ColumnName.SelectionChanged += ColumnName_SelectionChanged;
        }
        #endregion

        #region Events

        /// <summary>
        /// Copies the chosen column's state into the three editors. When the selection is cleared,
        /// SelectedItem is null, CurrentColumnSelected becomes null, and the editors keep their
        /// previous values.
        /// </summary>
        private void ColumnName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentColumnSelected = (sender as ComboBox).SelectedItem as DataGridTextColumn;
            if (CurrentColumnSelected != null)
            {
                //Afficher en cour visible
                VisibleColumn.IsChecked = CurrentColumnSelected.Visibility == Visibility.Visible ? true : false;
                ////Afficher l'ordre d'affichage
                OrdreColumn.Value = CurrentColumnSelected.DisplayIndex + 1;
                //Afficher la longueur
                WidthColumn.Value = CurrentColumnSelected.Width.Value;
            }
        }

        /// <summary>
        /// Walks the template path Border, ScrollViewer, Grid, then takes the grid's first child as
        /// the config button. If that child is not a Button, nothing is wired and the handler stays
        /// subscribed for the next Loaded.
        /// </summary>
        private void GenericDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid generic_dataGrid = sender as DataGrid;

            Border border = VisualTreeHelper.GetChild(generic_dataGrid, 0) as Border;
            ScrollViewer scrollViewer = VisualTreeHelper.GetChild(border, 0) as ScrollViewer;
            Grid grid = VisualTreeHelper.GetChild(scrollViewer, 0) as Grid;
            Button datagridConfig = VisualTreeHelper.GetChild(grid, 0) as Button;
            if (datagridConfig != null)
            {
                datagridConfig.Click += But_Click;
                // Loaded can fire again, for example after the grid is re-attached. Unsubscribing
                // here keeps But_Click from being added to the button twice.
                GenericDataGrid.Loaded -= GenericDataGrid_Loaded;
                ColumnName.ItemsSource = GenericDataGrid.Columns;
                // Selecting index 0 raises SelectionChanged, which fills the editors with the
                // first column. The order maximum equals the column count because positions are
                // one-based, so 5 columns allow 1 to 5.
                if (GenericDataGrid.Columns.Count > 0)
                    ColumnName.SelectedIndex = 0;

                //Valeurs Maximales:
                OrdreColumn.Maximum = GenericDataGrid.Columns.Count;
            }

        }

        /// <summary>
        /// Toggles the column popup. Closing it this way neither saves nor restores anything.
        /// </summary>
        private void But_Click(object sender, RoutedEventArgs e)
        {
            if (ShowHideColumnsPopup.IsOpen)
                ShowHideColumnsPopup.IsOpen = false;
            else
                ShowHideColumnsPopup.IsOpen = true;
        }
        /// <summary>
        /// Applies the checkbox to the live column: Visible when checked, otherwise Hidden. The
        /// change is made only if the column has a view-model entry; temp2 is used just as that
        /// gate.
        /// </summary>
        private void VisibleColumn_Checked(object sender, RoutedEventArgs e)
        {
            //Recupération de la colonne courante
            var temp1 = GenericDataGrid.Columns.FirstOrDefault(w => w.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            var temp2 = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == CurrentColumnSelected.SortMemberPath);

            if (temp2 != null)
            {
                //Changement de la visibilité 
                temp1.Visibility = VisibleColumn.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
 
            }

        }
        /// <summary>
        /// Moves the live column to the chosen one-based position, so a value of 3 sets
        /// DisplayIndex 2. Null or zero values are ignored. The change only applies if the column
        /// has a view-model entry.
        /// </summary>
        private void OrdreColumn_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            //Recupération de la colonne courante
            var temp1 = GenericDataGrid.Columns.FirstOrDefault(w => w.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            var temp2 = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == CurrentColumnSelected.SortMemberPath);


            if (temp2 != null && OrdreColumn.Value != null && OrdreColumn.Value >0)
            {
                //Changement de l'ordre d'affichage 
                temp1.DisplayIndex = OrdreColumn.Value.Value - 1 ; 
            }
        }
        /// <summary>
        /// Any non-negative value becomes the live column's width. The double is converted
        /// implicitly to a pixel DataGridLength, so 150 gives a fixed width of 150.
        /// </summary>
        private void WidthColumn_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            //Recupération de la colonne courante
            var temp1 = GenericDataGrid.Columns.FirstOrDefault(w => w.SortMemberPath == CurrentColumnSelected.SortMemberPath);
            var temp2 = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == CurrentColumnSelected.SortMemberPath);


            if (temp2 != null && WidthColumn.Value != null && WidthColumn.Value >= 0)
            {
                //Changement de la longueur 
                temp1.Width = WidthColumn.Value.Value ;
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Reverts the grid to the saved records. For each column, Ordre 4 gives DisplayIndex 3,
        /// Taille becomes a pixel width, and the Visible flag chooses Visible or Hidden. Each
        /// record is then passed to changeElement. Either branch of the type-name test makes that
        /// call. A failing save is swallowed, so the remaining columns are still processed.
        /// </summary>
        private void CloseColumns_Click(object sender, RoutedEventArgs e)
        {
            var FrameListTypeHashCode = this.GetType().Name;
            // Type.Name of a generic type includes its arity, giving "FList`2". A frame deriving
            // directly as a closed FList<,> reports that same name.
            var FListTypeHashCode = typeof(FList<,>).Name;
            foreach (var item in GenericDataGrid.Columns)
            {
                //Recupération de la colonne courante
                var temp2 = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == item.SortMemberPath);

                item.DisplayIndex = temp2.Z_PersoColonne.Ordre.Value - 1;
                item.Width =new DataGridLength (temp2.Z_PersoColonne.Taille.Value);
                item.Visibility = temp2.Z_PersoColonne.Visible ? Visibility.Visible : Visibility.Hidden;
                try
                {
                    if (FrameListTypeHashCode == FListTypeHashCode)
                        EvbeRel.Repositories.Repo<wParamEntities, Z_PersoColonne>.changeElement(temp2.Z_PersoColonne);
                    else
                        EvbeRel.Repositories.Repo<wParamEntities, Z_PersoColonne>.changeElement(temp2.Z_PersoColonne);

                }catch(Exception)
                {
                    
                }

            }
            // Setting the same index again would not raise SelectionChanged. Going through -1
            // forces the event, so the editors reload from the restored column.
            var currentIndex = ColumnName.SelectedIndex;
            ColumnName.SelectedIndex = -1;
            ColumnName.SelectedIndex = currentIndex;
            ShowHideColumnsPopup.IsOpen = false;

        }

        /// <summary>
        /// Saves the current grid layout into the records, the reverse of the Cancel mapping.
        /// DisplayIndex 0 is stored as Ordre 1. Only Visibility.Visible counts as visible.
        /// </summary>
        private void ValiderColumns_Click(object sender, RoutedEventArgs e)
        {
            var FrameListTypeHashCode = this.GetType().Name;
            var FListTypeHashCode = typeof(FList<,>).Name;
            foreach (var item in GenericDataGrid.Columns)
            {
                //Recupération de la colonne courante
                var temp2 = TextColumnZColonneViewModels.FirstOrDefault(w => w.DataGridTextColumn.SortMemberPath == item.SortMemberPath);
                temp2.Z_PersoColonne.Ordre = item.DisplayIndex + 1;
                // ActualWidth is used, so the rendered pixel width is stored even for auto or star
                // columns. Convert.ToInt32 rounds halves to even: 120.5 gives 120 and 121.5 gives
                // 122.
                temp2.Z_PersoColonne.Taille = Convert.ToInt32(item.ActualWidth);
                temp2.Z_PersoColonne.Visible = item.Visibility == Visibility.Visible;
                try
                {
                    if (FrameListTypeHashCode == FListTypeHashCode)
                        Repositories.Repo<wParamEntities, Z_PersoColonne>.changeElement(temp2.Z_PersoColonne);
                    else
                        Repositories.Repo<wParamEntities, Z_PersoColonne>.changeElement(temp2.Z_PersoColonne);
                }
                catch (Exception)
                {

                }

            }
            // The popup closes even if some saves failed, because their exceptions were swallowed
            // above.
            ShowHideColumnsPopup.IsOpen = false;


        }



        /// <summary>
        /// Filters the combo's list as the user types. Arrow keys leave the filter unchanged, and
        /// Tab or Return clear it.
        /// </summary>
        private void ColumnName_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is FilteredComboBox)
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
                            // narrow the list based on the text inputtet in the editable part of the combobox.
                            if ((sender as FilteredComboBox).Text != (sender as FilteredComboBox).oldFilter)
                            {
                                // The typed text is kept aside and written back after the refresh.
                                // If the selected item's text no longer matches what was typed,
                                // the selection is dropped so the typed text stays in the box.
                                var text = (sender as FilteredComboBox).Text;
                                (sender as FilteredComboBox).RefreshFilter();
                                (sender as FilteredComboBox).Text = text;
                                if ((sender as FilteredComboBox).SelectedIndex != -1 &&
                                    (sender as FilteredComboBox).Text != (sender as FilteredComboBox).Items[(sender as FilteredComboBox).SelectedIndex].ToString())
                                {
                                    (sender as FilteredComboBox).SelectedIndex = -1;
                                    (sender as FilteredComboBox).Text = text;
                                }
                                (sender as FilteredComboBox).IsDropDownOpen = true;
                                (sender as FilteredComboBox).EditableTextBox.SelectionStart = int.MaxValue; //select end of string!
                            }

                            (sender as FilteredComboBox).currentFilter = (sender as FilteredComboBox).Text;
                            // currentFilter holds the last text typed, which Escape in
                            // PreviewKeyDown restores. base.OnKeyUp is the frame's own key
                            // handling, not the combo's.
                            base.OnKeyUp(e);
                            break;
                    }
                }
        }


        /// <summary>
        /// Runs before KeyUp for the same key. Tab or Return close the drop-down. Escape closes it,
        /// clears the selection and puts back currentFilter. Down opens the list.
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
                        // The Down check sits inside default because Down has no case of its own.
                        // The frame's base preview handling still runs for it.
                        base.OnPreviewKeyDown(e);
                        break;
                }

                (sender as FilteredComboBox).oldFilter = (sender as FilteredComboBox).Text;
            }
        }

        #endregion
    }
}
