/*
 * Shows the detail screen for a piece and lets the user reorder its lines by drag and drop.
 * MouseMove packs the selected LignePieceViewModel and its ListBox under the "firstLevel" format.
 * DragEnter refuses data without that format, or data coming from the control itself. Drop finds
 * the line under the pointer and passes its index and the dragged line to the view model's
 * DropLigne. Cancel reloads the piece from the repository, except when adding. Validate saves
 * unless in read-only mode, then returns to the parent frame and refills its list.
 */
using EvbeRel.ENUMS;
using EvbeRel.Frames;
using EvbeRel.Frames.TFrames;
using EvbeRel.Frames.LorriraFrames;
using PW.Frames.LorriraFramesViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using PW;

namespace PW.Frames.LorriraFramesControls
{
    /// <summary>
    /// Logique d'interaction pour FUniDetFHPiece.xaml
    /// </summary>
    public partial class FUniDetFHPiece : LorriraFrame
    {
        #region Propiete
        /// <summary>
        /// point de départ du drag and drag
        /// </summary>
        private Point startPoint { get; set; }
        #endregion
        #region Constructeur
        public FUniDetFHPiece(DetailActions action, EvbeRel.Work.FHPiece fHPiece, BasicFrame parent)
        {
            // ParentControl is set before InitializeComponent, so it is already available when the
            // buttons later switch back to the parent frame.
            if (parent is TFrame) ParentControl = parent as TFrame;
            //Initialise le composant
            InitializeComponent();
            //Rafraichie la vue courante
            DataContext = new FUniDetFHPieceViewModel(action, fHPiece, parent);
        }

        public FUniDetFHPiece()
        {
            InitializeComponent();
        }
        #endregion

        #region MethodeEvent

        #endregion
        #region Method

        /// <summary>
        /// Déplace la ligne déposée à la position de la ligne sous la souris
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void ListBoxLignes_Drop(object sender, DragEventArgs e)
        {
            try
            {
                Point pt = e.GetPosition(this);

                //recuperer l'element qui etait sous le souris pendant le drop
                HitTestResult result = VisualTreeHelper.HitTest(this, pt);

                if (e.Data.GetDataPresent("firstLevel"))
                {
                    Object[] data = e.Data.GetData("firstLevel") as Object[];
                    if (data[0] != null)
                    {
                        // recuperer l'objet qui est dans listbox
                        FrameworkElement listBoxItem = null;
                        // A hit on the text of a line lands on a TextBlock, three visual levels
                        // below the element whose DataContext is the LignePieceViewModel, so this
                        // depends on the item template's depth.
                        if (result.VisualHit.GetType() == typeof(TextBlock))
                            listBoxItem = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(result.VisualHit))) as FrameworkElement;
                        else
                            listBoxItem = result.VisualHit as FrameworkElement;

                        // If no container matches, GetCurrentRowIndex returns 0, so the line goes
                        // to the top. Dropping onto the third line gives 2.
                        int positionDeplace = GetCurrentRowIndex(listBoxItem.DataContext as LignePieceViewModel, ListBoxLignes);
                        LignePieceViewModel pL = (data[0] as LignePieceViewModel);
                        // Any exception in this block, such as a drop where no element was hit, is
                        // caught and ignored, and the order stays unchanged.
                        if (((DataContext as FUniDetFHPieceViewModel) != null))
                            (DataContext as FUniDetFHPieceViewModel).DropLigne(positionDeplace, pL);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// reacgit au dragenter pour savoir si l'objet a deplacé et le source a deplacé son drag and drag sont differents
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxLignes_DragEnter(object sender, DragEventArgs e)
        {
            // Setting Effects to None shows a refused drop cursor.
            if (!e.Data.GetDataPresent("firstLevel") || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }

        }
        /// <summary>
        /// evenement du drag et drag debute ici 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxLignes_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Vector difference;
                Point mousePos = e.GetPosition(null);

                difference = startPoint - mousePos;
                // A drag starts only while the left button is held and the pointer has moved
                // farther than the system's minimum drag distance on either axis.
                if (e.LeftButton == MouseButtonState.Pressed && (Math.Abs(difference.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(difference.Y) > SystemParameters.MinimumVerticalDragDistance))
                {
                    // Moves that start on a TextBox or a Thumb are left alone, so editing a field
                    // or dragging a scrollbar never starts a drag.
                    if (e.OriginalSource.GetType() != typeof(TextBox) && e.OriginalSource.GetType() != typeof(Thumb))
                    {
                        ListBox listBox = sender as ListBox;
                        // The drag source is the nearest ListBox above the element actually under
                        // the mouse, which may differ from the sender.
                        ListBox listBox2 = FindAnchestor<ListBox>((DependencyObject)e.OriginalSource);
                        LignePieceViewModel ps = listBox.SelectedItem as LignePieceViewModel;
                        if (ps != null)
                        {
                            //Ajoute les données à glisser dans un objet
                            DataObject dragData = new DataObject("firstLevel", new object[] { ps, listBox });
                            // With no ListBox ancestor there is nothing to drag from, so no drag
                            // starts.
                            if (listBox2 != null)
                            {
                                try
                                {
                                    // DoDragDrop blocks until the drop ends, and the Drop handler
                                    // runs during this call.
                                    DragDrop.DoDragDrop(listBox2, dragData,
                                        DragDropEffects.Move);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(ex.Message);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Walks up the visual tree from the given element and returns the first ancestor, or the
        /// element itself, of type T, or null if none is found.
        /// </summary>
        public T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                // A Run is a content element, not a visual, so VisualTreeHelper.GetParent cannot
                // be asked for its parent and the search stops here with null.
                if (current is Run) return null;
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);

            return null;
        }
        /// <summary>
        /// Returns the item's position in Items only when the ListBox has generated a container for
        /// it, otherwise 0.
        /// </summary>
        public int GetCurrentRowIndex(LignePieceViewModel pos, ListBox listBox)
        {
            DependencyObject item = listBox.ItemContainerGenerator.ContainerFromItem(pos);
            if (item != null)
            {
                int curIndex = listBox.Items.IndexOf(pos);
                return curIndex;
            }
            return 0;
        }

        /// <summary>
        /// Annule : la pièce relue de la base, retour à la liste
        /// </summary>
        private void BPAnnuler_Click(object sender, RoutedEventArgs e)
        {
            // A piece that is being added has no stored state to reload, so only existing pieces
            // are reloaded to drop unsaved edits.
            if (DataContext is FUniDetFHPieceViewModel vm && vm.Action != DetailActions.Ajouter)
                EvbeRel.Repositories.Repo<EvbeRel.Work.workEntities>.ReloadEntity(vm.FHPiece);
            EvbeRel.RALVALINWindow.changePFrame(ParentControl, true);
        }

        /// <summary>
        /// Valide : la pièce enregistrée, retour à la liste relue ; un enregistrement refusé, le message d'erreur
        /// </summary>
        private void BPValider_Click(object sender, RoutedEventArgs e)
        {
            // In read-only mode nothing is saved and the screen just closes. Otherwise a false
            // result from Enregistrer shows message 30123 and keeps the screen open.
            if (DataContext is FUniDetFHPieceViewModel vm && vm.Action != DetailActions.Consulter && !vm.Enregistrer())
            {
                EvbeRel.API.PopupApi.ShowModal(PopupType.Erreur, false, FUniPeseeViewModel.Erreur, EvbeRel.API.Messages.getMessage(30123));
                return;
            }
            // The parent list is refilled only when it is an FList of FHPiece. For any other
            // parent, only the frame switch happens.
            EvbeRel.RALVALINWindow.changePFrame(ParentControl, true);
            (ParentControl as EvbeRel.Frames.TFrames.Lists.FList<EvbeRel.Work.workEntities, EvbeRel.Work.FHPiece>)?.fillData(true, true, true);
        }

        private void BtnInformationLigne_Click(object sender, RoutedEventArgs e)
        {
            try {
                // Opens the button's tooltip on click. If the tooltip is not a ToolTip object, the
                // exception is caught and nothing is shown.
                if (sender is Button)
                    ((sender as Button).ToolTip as ToolTip).IsOpen = true;
                    }
            catch(Exception) { }
        }

        #endregion
    }
}
