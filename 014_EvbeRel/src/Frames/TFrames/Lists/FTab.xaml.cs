/*
 * Shows a child collection of a parent detail record as a tab inside that detail frame, and
 * handles the tab's add, duplicate, modify, consult, delete, print and reorder actions. The
 * constructor reads the tab's configuration record to build the breadcrumb, columns, button
 * visibility, filters and sort, then fills the grid from a filtered copy of the given set. Each
 * button or grid handler first offers the action to ExtendedGeneric.Extended and runs the default
 * behaviour only when that returns false. Deletions go both into DeleteListOfObject and out of the
 * parent object's collection; ValidationParent and AnnulationParent later commit them to the
 * repository or put them back.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Data;
using EvbeRel.Work;
using EvbeRel.Param;
using System.Collections;
using EvbeRel.Repositories;
using EvbeRel.API;
using EvbeRel.Frames.TFrames.Details;
using System.ComponentModel.DataAnnotations;
using EvbeRel.ENUMS;
using System.Data.Entity;
using EvbeRel.ReflectionApi;
using EvbeRel.ViewModels;
using static EvbeRel.API.FilterInitApi;
using System.Linq.Expressions;
using EvbeRel.Extended.Generics;
using EvbeRel.Extended.ENUMS;

namespace EvbeRel.Frames.TFrames.Lists
{
    /// <summary>
    /// T is the row type shown in the grid and ParentType is the record type of the owning detail
    /// frame, which must be a TFrameDetail of the same context.
    /// </summary>
    public sealed class FTab<TDbContext,T,ParentType> : TFrameList<TDbContext,T>
         where TDbContext : DbContext, new()
         where T : class, new()
         where ParentType: class,new()
    {
        /// <summary>
        /// Copied from the owning detail frame in the constructor; Consulter hides every editing
        /// button.
        /// </summary>
        private DetailActions _Mode;
        /// <summary>
        /// Built from the tab's FiltreCache and turned into a where-expression that always narrows
        /// the rows shown.
        /// </summary>
        private List<ReflectionSelector> _WhereOperationsHide;

        public DetailActions Mode { get => _Mode; set => _Mode = value; }
        public List<ReflectionSelector> WhereOperationsHide { get => _WhereOperationsHide; set => _WhereOperationsHide = value; }

        /// <summary>
        /// Expects parentFDetail to be non-null, since the cast on the next lines and later
        /// handlers read its Mode, ReflectedObject and PDicoDependancesForChilds; actionButton
        /// false drops the normal button setup and calls setToFListInUni instead.
        /// </summary>
        public FTab(TFrameDetail<TDbContext,ParentType> parentFDetail, POnglet_Liste pOnglet, HashSet<T> objectList, Boolean actionButton=true)
        {
            // initialization of F_LIST
            this.FenetreId = pOnglet.Id;
            this.ParentControl = parentFDetail;

            // The tab shares the detail frame's mode, so a tab opened inside a consult view is
            // itself read-only.
            this.Mode = (this.ParentControl as TFrameDetail<TDbContext,ParentType>).Mode;
            // Null when the detail frame was not opened from an FList of ParentType; then the
            // breadcrumb is left empty and button visibility ignores the parent list.
            FList<TDbContext, ParentType> parentFList = (this.ParentControl as TFrameDetail<TDbContext, ParentType>).ParentControl as FList<TDbContext, ParentType>;

            this.POnglet_Liste = pOnglet;

            // get ecrans selectors for applying filters
            WhereOperationsHide = getSelector(this.POnglet_Liste.FiltreCache);

            // Evaluated here but applied only after the optional extended filter, both as Where
            // clauses on the initial set.
            Expression<Func<T, Boolean>> whereClauseGeneriqueTable1 = ReflectionAPI.selectorObjectByT<T>(WhereOperationsHide);

            // build ariane element to display on pages path
            if (parentFDetail != null && parentFList != null) {
                this.FilDAriane = new ArianeElement();
                string myRefEntete = this.POnglet_Liste.RefEntete;
                // First guess keyed by the row type name; it is replaced below when a list window
                // is configured for this tab.
                Z_PersoTable p2Table = EvbeRel.Repositories.Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == TypeOfFrame.Name);
                PFenetre_Liste pFenetreListe = Repo<paramsEntities, PFenetre_Liste>.findElement(w => w.RefTable == this.POnglet_Liste.Id);
                // Falls back to a list window keyed by the tab's header reference when none is
                // keyed by the tab id.
                if (pFenetreListe == null) pFenetreListe = Repo<paramsEntities, PFenetre_Liste>.findElement(w => w.RefTable == this.POnglet_Liste.RefEntete);

                // get p2table if exist
                if (pFenetreListe != null) p2Table = Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == pFenetreListe.Id);

                // if p2Table and actif, get translation/user modified message
                if (p2Table != null && p2Table.Actif) this.FilDAriane.TableName2Perso = string.IsNullOrWhiteSpace(p2Table.Libelle) ? null : p2Table.Libelle;

                // The breadcrumb repeats the parent list's table and menu entries, then adds this
                // tab's table and the current mode as the action.
                this.FilDAriane.TableNamePerso = parentFList.FilDAriane.TableNamePerso;
                this.FilDAriane.MenuUp = parentFList.FilDAriane.MenuUp;
                this.FilDAriane.TableName = parentFList.FilDAriane.TableName;
                this.FilDAriane.ActionName = (int)this.Mode;
                this.FilDAriane.TableName2 = this.POnglet_Liste.PDicoTable.PMessage_Id;
            }
            else
                this.FilDAriane = new ArianeElement();

            // choice of css style
            if (this.POnglet_Liste.StyleLigne != null)
                this.GenericDataGrid.RowStyle = (Style)FindResource(this.POnglet_Liste.StyleLigne);
            // Style names are resolved as resources, so an unknown key in the tab configuration
            // makes FindResource throw here.
            if (this.POnglet_Liste.StyleCellule != null)
                this.GenericDataGrid.CellStyle = (Style)this.FindResource(this.POnglet_Liste.StyleCellule);

            // Column definitions come from the tab id, not the row type, so two tabs on the same
            // type can show different columns.
            TextColumnZColonneViewModels = ColumnMapApi.getCalculatedColumns(this.POnglet_Liste.Id); // columns construction

            base.buildColumns(TextColumnZColonneViewModels);

            // A configured column order is used only when Ordre has a value; Inverse counts as
            // true only when set and true.
            if (this.POnglet_Liste.Ordre.HasValue)
                this.OrderOperation = this.POnglet_Liste.ColonneOrdre;
            this.Inverse = this.POnglet_Liste.Inverse.HasValue && (bool)this.POnglet_Liste.Inverse;

            // A manual up/down field overrides the configured sort, forces ascending order, and
            // renumbers objectList from 1 by the current field value, so orders 10, 20, 40 become
            // 1, 2, 3; null values sort first under LINQ ordering of int?.
            if (this.POnglet_Liste.RefChampBPHautBas != null)
            {
                this.OrderOperation = this.POnglet_Liste.RefChampBPHautBas;
                this.Inverse = false;

                Expression<Func<T, int?>> orderSelector = OrderByOrSelectApi.getExpressionGen<T, int?>(this.OrderOperation);
                int count = 1;
                foreach (T o in objectList.AsQueryable().OrderBy(orderSelector))
                {
                    o.getReflectedObject().setPropertyValue(this.OrderOperation, count);
                    count++;
                }
            }

            // KeyToOrder keeps the reorder field, or null when manual reordering is off.
            this.KeyToOrder = this.POnglet_Liste.RefChampBPHautBas;

            // Both branches remove the second row of the main grid.
            if (actionButton) {
                this.MainGridUC.RowDefinitions.RemoveAt(1);
                // Up and down buttons appear only when a reorder field is configured.
                this.BPMonter.Visibility = this.POnglet_Liste.RefChampBPHautBas != null ? Visibility.Visible : Visibility.Hidden;
                this.BPDesendre.Visibility = this.POnglet_Liste.RefChampBPHautBas != null ? Visibility.Visible : Visibility.Hidden;
                this.BPDupliquer.Visibility = this.BPAjouter.Visibility;

                // apply visibility switcher
                if (parentFList != null)
                {
                    // showing sub buttons if parent is showing sub buttons
                    this.BPAjouter.Visibility = ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ParentControl as FrameList).BPAjouter.Visibility == Visibility.Visible
                        ? this.POnglet_Liste.BPAjouter != null ? Visibility.Visible : Visibility.Hidden
                        : Visibility.Hidden;
                    // Inside a parent list, each button is shown only when the same button is
                    // visible on that parent list and the tab configuration enables it; a hidden
                    // parent button hides the child button whatever the tab says.
                    this.BPModifier.Visibility = ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ParentControl as FrameList).BPModifier.Visibility == Visibility.Visible
                        ? this.POnglet_Liste.BPModifier != null ? Visibility.Visible : Visibility.Hidden
                        : Visibility.Hidden;
                    this.BPConsulter.Visibility = ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ParentControl as FrameList).BPConsulter.Visibility == Visibility.Visible
                        ? this.POnglet_Liste.BPConsulter != null ? Visibility.Visible : Visibility.Hidden
                        : Visibility.Hidden;
                    this.BPSupprimer.Visibility = ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ParentControl as FrameList).BPSupprimer.Visibility == Visibility.Visible
                        ? this.POnglet_Liste.BPSupprimerActif.Value ? Visibility.Visible : Visibility.Hidden
                        : Visibility.Hidden;
                    this.BPImprimer.Visibility = ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ParentControl as FrameList).BPImprimer.Visibility == Visibility.Visible
                        ? this.POnglet_Liste.BPImprimerActif.Value ? Visibility.Visible : Visibility.Hidden
                        : Visibility.Hidden;
                    this.BPExporter.Visibility = ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ParentControl as FrameList).BPExporter.Visibility == Visibility.Visible
                        ? this.POnglet_Liste.BPExporterActif.Value ? Visibility.Visible : Visibility.Hidden
                        : Visibility.Hidden;

                    // Duplicate always follows the add button, since duplicating opens an add
                    // form.
                    this.BPDupliquer.Visibility = this.BPAjouter.Visibility;
                }
                else
                {
                    // Without a parent list the tab configuration alone decides each button.
                    this.BPAjouter.Visibility = this.POnglet_Liste.BPAjouter != null ? Visibility.Visible : Visibility.Hidden;
                    this.BPModifier.Visibility = this.POnglet_Liste.BPModifier != null ? Visibility.Visible : Visibility.Hidden;
                    this.BPConsulter.Visibility = this.POnglet_Liste.BPConsulter != null ? Visibility.Visible : Visibility.Hidden;
                    this.BPSupprimer.Visibility = this.POnglet_Liste.BPSupprimerActif.Value ? Visibility.Visible : Visibility.Hidden;
                    this.BPImprimer.Visibility = this.POnglet_Liste.BPImprimerActif.Value ? Visibility.Visible : Visibility.Hidden;
                    this.BPExporter.Visibility = this.POnglet_Liste.BPExporterActif.Value ? Visibility.Visible : Visibility.Hidden;

                    this.BPDupliquer.Visibility = this.BPAjouter.Visibility;
                }
            }else {
                this.MainGridUC.RowDefinitions.RemoveAt(1);
                setToFListInUni();
            }

            // Consult mode hides all editing and export buttons but leaves the consult button as
            // set above.
            if (this.Mode == DetailActions.Consulter)
            {
                this.BPMonter.Visibility = Visibility.Hidden;
                this.BPDesendre.Visibility = Visibility.Hidden;
                this.BPAjouter.Visibility = Visibility.Hidden;
                this.BPDupliquer.Visibility = Visibility.Hidden;
                this.BPModifier.Visibility = Visibility.Hidden;
                this.BPSupprimer.Visibility = Visibility.Hidden;
                this.BPImprimer.Visibility = Visibility.Hidden;
                this.BPExporter.Visibility = Visibility.Hidden;
            }

            // on désactive les brosses au chargement de la liste
            this.BPDupliquer.IsEnabled = false;
            // Buttons that act on a selected row start disabled because no row is selected when
            // the list loads.
            this.BPModifier.IsEnabled = false;
            this.BPSupprimer.IsEnabled = false;
            this.BPConsulter.IsEnabled = false;
            this.BPMonter.IsEnabled = false;
            this.BPDesendre.IsEnabled = false;

            // get and apply filter if exist
            var extentedFilter = this.POnglet_Liste.RefChampBPHautBas == null ? ExtendedGeneric.ExtendedFilters<T>(FenetreId) : null;

            var firstFilter = objectList.AsQueryable();

            if (extentedFilter != null)
                firstFilter = firstFilter.Where(extentedFilter);

            if (whereClauseGeneriqueTable1 != null)
                firstFilter = firstFilter.Where(whereClauseGeneriqueTable1);

            // The grid gets its own new set, distinct from objectList, so the later removal on
            // delete touches only the grid's set and the parent collection is handled separately.
            this.GenericDataGrid.ItemsSource = new HashSet<T>(firstFilter.AsQueryable());

            // Sorting Can't use IsInverseOrder, when frame detail has IList
            this.GenericDataGrid.Items.SortDescriptions.Clear();

            // Sorting is applied through the grid view by property name rather than by reordering
            // the set.
            if (OrderOperation != null)
                this.GenericDataGrid.Items.SortDescriptions.Add(new SortDescription(OrderOperation, Inverse ? ListSortDirection.Descending : ListSortDirection.Ascending));
        }

        /// <summary>
        /// GenericDataGrid_SelectionChanged.
        /// </summary>
        /// <param name="sender">Element which sended event</param>
        /// <param name="e">Event</param>
        public override void GenericDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged goes to the base handler only when no extension claims it.
            if (!ExtendedGeneric.Extended(this.FenetreId,FrameAction.SelectionChanged,this)) 
                base.GenericDataGrid_SelectionChanged(sender, e);
        }

        /// <summary>
        /// Print event fonction.
        /// </summary>
        /// <param name="sender">Element which sended event</param>
        /// <param name="e">Event</param>
        public override void BPImprimer_Click(object sender, RoutedEventArgs e)
        {
            // Printing is handed to an extension first; the base print runs only when none handles
            // it.
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Imprimer, this)) 
                base.BPImprimer_Click(sender, e);
        }

        /// <summary>
        /// Opens the form for a row: the page id picks a configuration window, which is either a
        /// detail form of type FDetailSecond or a separate control type found by that id in the
        /// assembly.
        /// </summary>
        public override void actionSwitcher(DetailActions action, string page, int? codeAction, Boolean withDuplicatedData=false)
        {
            // The base call gets action, page and code but not withDuplicatedData.
            base.actionSwitcher(action, page , codeAction);

            // codeAction becomes the breadcrumb action shown for the opened form, with this tab's
            // table as its table entry.
            ArianeElement = new ArianeElement()
            {
                ActionName = codeAction,
                TableName = this.POnglet_Liste.PDicoTable.PMessage_Id
            };

            PFenetre pFrame = Repo<paramsEntities, PFenetre>.findElement(w => w.Id == page);
            // Nothing opens when page is null, or when the found window is neither a detail nor a
            // unique window.
            if (page != null)
            {
                if (pFrame is PFenetre_Detail)
                {
                    FDetailSecond<TDbContext, T, ParentType> frame;
                    if (action != DetailActions.Ajouter)
                    {
                        // Modify and consult open the detail form on the selected row itself, so
                        // edits apply to the object held in the grid.
                        frame = new FDetailSecond<TDbContext, T, ParentType>(action, this, this.SelectedItem, pFrame as PFenetre_Detail, (this.ParentControl as TFrameDetail<TDbContext, ParentType>).PDicoDependancesForChilds);
                    }
                    else
                    {
                        if (withDuplicatedData && SelectedItem != null)
                        {
                            // Duplicating passes a clone of the selected row, so the original row
                            // is not changed by the new form; without a selection a fresh T is
                            // used instead.
                            ReflectedClassDual rClone = new ReflectedClassDual(SelectedItem, true);
                            T dataClone = rClone.getClonedObject() as T;
                            frame = new FDetailSecond<TDbContext, T, ParentType>(action, this, dataClone,  pFrame as PFenetre_Detail, (this.ParentControl as TFrameDetail<TDbContext, ParentType>).PDicoDependancesForChilds);
                        }
                        else
                            frame = new FDetailSecond<TDbContext, T, ParentType>(action, this, new T(), pFrame as PFenetre_Detail, (this.ParentControl as TFrameDetail<TDbContext, ParentType>).PDicoDependancesForChilds);
                    }

                    // The detail form is handed to the main window to be shown.
                    RALVALINWindow.changePFrame(frame,true);
                }else if (pFrame is PFenetre_Unique)
                {
                    // For a unique window the control type is looked up by the window id, and a
                    // null type leaves the content area empty.
                    Type toInstanceType = ReflectionAPI.getTypeFromAssembly(pFrame.Id, true);

                    // Constructor arguments are action, this tab, the row and the control
                    // currently shown, so the new control receives the screen it replaces.
                    if (action != DetailActions.Ajouter)
                    {
                        (Application.Current.MainWindow as RALVALINWindow).CustomControl.Content = toInstanceType != null ? Activator.CreateInstance(toInstanceType,action, this, this.GenericDataGrid.SelectedItem, (Application.Current.MainWindow as RALVALINWindow).CustomControl.Content as UserControl) as UserControl : null;
                    }
                    else
                    {
                        if (withDuplicatedData && SelectedItem != null)
                        {
                            ReflectedClassDual rClone = new ReflectedClassDual(SelectedItem, true);
                            T dataClone = rClone.getClonedObject() as T;
                            (Application.Current.MainWindow as RALVALINWindow).CustomControl.Content = toInstanceType != null ? Activator.CreateInstance(toInstanceType,action, this, dataClone, (Application.Current.MainWindow as RALVALINWindow).CustomControl.Content as UserControl) as UserControl : null;
                        }
                        else 
                            (Application.Current.MainWindow as RALVALINWindow).CustomControl.Content = toInstanceType != null ? Activator.CreateInstance(toInstanceType,action, this,  new T(), (Application.Current.MainWindow as RALVALINWindow).CustomControl.Content as UserControl) as UserControl : null;
                    }

                }
            }
        }

        /// <summary>
        /// Add event fonction.
        /// </summary>
        /// <param name="sender">Element which sended event</param>
        /// <param name="e">Event</param>
        public override void BPAjouter_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Ajouter, this))
            {
                // The add page comes from the tab's BPAjouter setting.
                actionSwitcher(DetailActions.Ajouter, this.POnglet_Liste.BPAjouter, 20001 /* //cf code message */ );
                base.BPAjouter_Click(sender, e);
            }
        }

        /// <summary>
        /// Duplicate event fonction.
        /// </summary>
        /// <param name="sender">Element which sended event</param>
        /// <param name="e">Event</param>
        public override void BPDupliquer_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Dupliquer, this))
            {
                // Duplicate opens the modify page in add mode with cloned data from the selected
                // row.
                actionSwitcher(DetailActions.Ajouter, this.POnglet_Liste.BPModifier, 20018 /* //cf code message */ ,true);
                base.BPDupliquer_Click(sender, e);
            }
        }

        public override void BPModifier_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Modifier, this))
            {
                // Modify opens the tab's modify page on the selected row.
                actionSwitcher(DetailActions.Modifier, this.POnglet_Liste.BPModifier, 20003 /* //cf code message */ );
                base.BPModifier_Click(sender, e);
            }
        }

        public override void BPConsulter_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Consulter, this))
            {
                // Consult opens the tab's consult page on the selected row.
                actionSwitcher(DetailActions.Consulter, this.POnglet_Liste.BPConsulter ,31002);
                base.BPConsulter_Click(sender, e);
            }
        }

        /// <summary>
        /// Undoes pending deletions by adding each row in DeleteListOfObject back into the parent
        /// object's collection, read by reflection under the row type's name; any exception is
        /// swallowed.
        /// </summary>
        public override void AnnulationParent()
        {
            try
            {
                // Suppression items dans les ajouter aussi
                if (this.DeleteListOfObject != null)
                {
                    foreach (object o in this.DeleteListOfObject)
                    {
                        ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ReflectedObject.getPropertyValue(this.TypeOfFrame.Name, false) as HashSet<T>).Add(o as T);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Commits pending changes by marking each deleted row for removal and each updated row for
        /// change in the repository; any exception stops the loop silently.
        /// </summary>
        public override void ValidationParent()
        {
            try
            {
                // Suppression items dans les ajouter aussi
                if (this.DeleteListOfObject != null)
                {
                    foreach (object o in this.DeleteListOfObject)
                    {
                        Repo<TDbContext, T>.markToRemove(o);
                    }
                }

                // Update item dans les ajouter aussi
                if (this.UpdateListOfObject != null)
                {
                    foreach (object o in this.UpdateListOfObject)
                    {
                        Repo<TDbContext, T>.markToChange(o);
                    }
                }
            }
            catch (Exception)
            {
                // nothing
            }
        }

        /// <summary>
        /// The base handler runs before the confirmation popup, and everything below happens only
        /// when the user answers yes.
        /// </summary>
        public override void BPSupprimer_Click(object sender, RoutedEventArgs e)
        {
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Supprimer, this))
            {
                base.BPSupprimer_Click(sender, e);

                // The popup is titled with the row type name.
                PopupState choice = EvbeRel.API.PopupApi.ShowModal(PopupType.Avertissement, true, typeof(T).Name, Messages.getMessage(29203));

                if (choice==PopupState.Oui) {
                    // ajout de l elemnt dans la file pour la fenetre parents
                    try
                    {
                        // The row is queued for removal on validation, or restored by
                        // AnnulationParent if the parent cancels.
                        if (DeleteListOfObject != null)
                            (this.DeleteListOfObject as HashSet<T>).Add(SelectedItem);
                    }
                    catch (Exception)
                    {
                    }

                    ///supression dans l'objet parent
                    ((this.ParentControl as TFrameDetail<TDbContext, ParentType>).ReflectedObject.getPropertyValue(this.TypeOfFrame.Name, false) as HashSet<T>).Remove(SelectedItem);

                    // Marks the parent form as modified so its changes are treated as unsaved.
                    try
                    {
                        (this.ParentControl as TFrameDetail<TDbContext, ParentType>).FormulaireChanged = true;
                    }
                    catch (Exception)
                    {
                        // nothing
                    }

                    // appplique le tri up down

                    if (this.POnglet_Liste.RefChampBPHautBas != null)
                    {
                        // With manual reordering, remaining rows are renumbered 1..n in current
                        // order so positions stay contiguous.
                        this.OrderOperation = this.POnglet_Liste.RefChampBPHautBas;
                        this.Inverse = false;

                        Expression<Func<T, int?>> orderSelector = OrderByOrSelectApi.getExpressionGen<T, int?>(this.OrderOperation);
                        int count = 1;
                        // The enumeration reads the grid's set, which still holds the selected row
                        // at this point.
                        foreach (T o in GenericDataGrid.ItemsSource.OfType<T>().AsQueryable().OrderBy(orderSelector))
                        {
                            o.getReflectedObject().setPropertyValue(this.OrderOperation, count);
                            count++;
                        }
                    }

                    ///supression dans la datagrid uniquement de la fenetre
                    (this.GenericDataGrid.ItemsSource as HashSet<T>).Remove(SelectedItem);

                    // The grid's set is removed from just above, so Refresh is needed to show the
                    // change.
                    GenericDataGrid.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// Adds nothing beyond the base fill.
        /// </summary>
        public override void fillData(Boolean refresh = false, Boolean andFill = false, Boolean wait = true)
        {
            base.fillData(refresh, andFill, wait);
        }

        public override void GenericDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-click opens the row through the base handler unless an extension handles it.
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.DoubleClick, this))
                base.GenericDataGrid_MouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Up event click
        /// </summary>
        /// <param name="sender">Element which sended event</param>
        /// <param name="e">Click infos</param>
        public override void BPMonter_Click(object sender, RoutedEventArgs e)
        {
            // Up passes true, which lowers the order number by one, moving the row toward the top
            // of an ascending sort.
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Up, this))
            {
                base.BPMonter_Click(sender, e);
                bpUpAndDown(true);
            }
        }

        /// <summary>
        /// Down event click
        /// </summary>
        /// <param name="sender">Element which sended event</param>
        /// <param name="e">Click infos</param>
        public override void BPDesendre_Click(object sender, RoutedEventArgs e)
        {
            // Down passes false, raising the order number by one.
            if (!ExtendedGeneric.Extended(this.FenetreId, FrameAction.Down, this))
            {
                base.BPDesendre_Click(sender, e);
                bpUpAndDown(false);
            }
        }

        /// <summary>
        /// Moves the selected row one place by swapping its order value with the row that holds the
        /// target value.
        /// </summary>
        public override void bpUpAndDown(bool negative)
        {
            base.bpUpAndDown(negative);

            Expression<Func<T, int?>> orderSelector = OrderByOrSelectApi.getExpressionGen<T, int?>(this.OrderOperation);
            // Highest order value in the grid; an empty grid or all-null values give 1.
            int ItemsOrderCount = GenericDataGrid.Items.OfType<T>().AsQueryable().Select(orderSelector).Max() ?? 1;

            ReflectedClass clickedItem = ReflectionAPI.getReflectedObject(SelectedItem);

            object clickedItemOrderValue = clickedItem.getPropertyValue(this.OrderOperation);
            // A row with no order value is sent to the end, one past the current highest.
            int newClickedItemOrderValue = clickedItemOrderValue != null ? (int)clickedItemOrderValue + (negative ? -1 : 1) : ItemsOrderCount + 1;
            // Clamps the target to between 1 and max+1, then caps it at the number of rows; with
            // rows 1, 2, 3, moving the row at 1 up stays at 1 and moving the row at 3 down stays
            // at 3.
            newClickedItemOrderValue = newClickedItemOrderValue < 1 ? 1 : newClickedItemOrderValue > ItemsOrderCount + 1 ? ItemsOrderCount + 1 : newClickedItemOrderValue;
            newClickedItemOrderValue = newClickedItemOrderValue >= GenericDataGrid.Items.Count ? GenericDataGrid.Items.Count : newClickedItemOrderValue;

            IEnumerable<T> itemsList = GenericDataGrid.Items.OfType<T>();

            // recuperation de l'objet au futur position 
            Expression<Func<T, Boolean>> selectorDest = ReflectionAPI.selectorObjectByT<T>(new List<ReflectionSelector>() { new ReflectionSelector() { Key = this.OrderOperation, TypeOfExpression = "Equal", Value = newClickedItemOrderValue } });
            T findDestItem = itemsList.AsQueryable().FirstOrDefault(selectorDest);
            ReflectedClass findDestItemReflect = findDestItem != null ? ReflectionAPI.getReflectedObject(findDestItem): null;

            // With rows at 1, 2, 3 and the row at 2 moved up, it takes 1 and the row that had 1
            // takes 2; a clamped target equal to the current value swaps the row with itself.
            if (findDestItemReflect != null)
            {
                clickedItem.setPropertyValue(this.OrderOperation, newClickedItemOrderValue);
                findDestItemReflect.setPropertyValue(this.OrderOperation, clickedItemOrderValue);
            }
            else
            {
                // When no row holds the target value, only the moved row changes.
                clickedItem.setPropertyValue(this.OrderOperation, newClickedItemOrderValue);
            }

            // Sort descriptions are reset so the grid re-sorts on the changed order values.
            GenericDataGrid.Items.SortDescriptions.Clear();

            if (OrderOperation != null)
                this.GenericDataGrid.Items.SortDescriptions.Add(new SortDescription(OrderOperation, Inverse ? ListSortDirection.Descending : ListSortDirection.Ascending));

            // Refresh redraws the rows in their new order.
            GenericDataGrid.Items.Refresh();
        }
    }
}
