/*
 * Shows a database table as a WPF list. The list's configuration comes from a PFenetre_Liste
 * record, and the rows come from Repo<TDbContext, T>. The constructor loads that record, either by
 * the name given or by the frame's table name, and uses it to build the columns, the filter bar,
 * the optional row limit and the button visibility. fillData reads the shared WhereOperations,
 * WhereOperationsHide, Take, OrderOperation and Inverse, queries on a worker task, and hands the
 * result to dispatcherAction, which binds it on the UI thread. The button handlers first let
 * ExtendedGeneric.Extended consume the action, then route to actionSwitcher, bpUpAndDown or the
 * delete flow. Synchro pushes every grid row and its related tab rows to the sync servers on a
 * worker task.
 */
using EvbeRel.API;
using EvbeRel.ENUMS;
using EvbeRel.Extended.ENUMS;
using EvbeRel.Extended.Generics;
using EvbeRel.Frames.TFrames.Details;
using EvbeRel.Param;
using EvbeRel.Repositories;
using EvbeRel.ReflectionApi;
using EvbeRel.RuleHelpers;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WTK.Wpf.Toolkit;

namespace EvbeRel.Frames.TFrames.Lists
{
    /// <summary>
    /// T must have a parameterless constructor because actionSwitcher creates a blank row with new
    /// T() when adding without duplication.
    /// </summary>
    public sealed class FList<TDbContext, T> : TFrameList<TDbContext, T>
        where TDbContext : System.Data.Entity.DbContext, new()
    where T : class, new()
    {
        #region private

        /// <summary>
        /// Row limit passed to Repo.fillList. It stays null when no limit is configured, and a
        /// positive value disables the up/down buttons.
        /// </summary>
        private int? _Take;
        /// <summary>
        /// Read through dynamic in fillFuni, so the control it holds must expose a ListeFiltre
        /// member holding a List&lt;T&gt;.
        /// </summary>
        private System.Windows.Controls.UserControl _FenetreUnique;
        /// <summary>
        /// Filter selectors that fillData combines with WhereOperationsHide and that fillFuni
        /// applies in memory. A non-empty list disables reordering.
        /// </summary>
        private List<ReflectionSelector> _WhereOperations;
        /// <summary>
        /// Hidden selectors loaded from PFenetre_Liste.FiltreCache. fillData adds them to every
        /// query, whatever the filter bar holds.
        /// </summary>
        private List<ReflectionSelector> _WhereOperationsHide;
        private FilterBar<TDbContext, T> _FilterBarA;

        #endregion private

        #region variables

        public int? Take { get => _Take; set => _Take = value; }
        public System.Windows.Controls.UserControl FenetreUnique { get => _FenetreUnique; set => _FenetreUnique = value; }
        public List<ReflectionSelector> WhereOperations { get => _WhereOperations; set => _WhereOperations = value; }
        public List<ReflectionSelector> WhereOperationsHide { get => _WhereOperationsHide; set => _WhereOperationsHide = value; }
        public FilterBar<TDbContext, T> FilterBarA { get => _FilterBarA; set => _FilterBarA = value; }

        #endregion variables

        #region constructor

        public FList(string name = null)
        {
            // Both lists start empty, so the Count checks in SelectionChanged and dispatcherAction
            // have a list to read. WhereOperationsHide is replaced a few lines below.
            WhereOperations = new List<ReflectionSelector>();
            WhereOperationsHide = new List<ReflectionSelector>();

            // An explicit name selects the window record by Id. Otherwise the record whose
            // RefTable equals the frame type's name is used. Every later step reads this record.
            if (name != null)
                PFenetre_Liste = Repo<paramsEntities, PFenetre_Liste>.findElement(w => w.Id == name);
            else
                PFenetre_Liste = Repo<paramsEntities, PFenetre_Liste>.findElement(w => w.RefTable == TypeOfFrame.Name);

            FenetreId = PFenetre_Liste.Id;
            WhereOperationsHide = FilterInitApi.getSelector(PFenetre_Liste.FiltreCache);

            int? idMessage = null;

            // Finds the menu button that opens this window, then the level-1 menu entry with the
            // same PositionNiveau1 and no PositionNiveau2. That entry's PMessage_Id becomes the
            // breadcrumb's parent label. If no button points at this window, idMessage stays null.
            PMenuTabBouton pMenuTabBouton = ((PFenetre)PFenetre_Liste).PMenuTabBouton.FirstOrDefault(w => w.PFenetre_Id == ((PFenetre)PFenetre_Liste).Id);
            if (pMenuTabBouton != null)
                idMessage = Repo<paramsEntities, PMenuTabBouton>.findElement(w => w.PositionNiveau1 == pMenuTabBouton.PositionNiveau1 && w.PositionNiveau2 == null).PMessage_Id;

            // The per-window customisation record is keyed by the same window Id but read from
            // TDbContext rather than from the params context.
            Z_PersoTable zPerso = Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == PFenetre_Liste.Id);

            FilDAriane = new ArianeElement();

            // The custom table label is used only when the record is active. A blank or whitespace
            // label is stored as null.
            if (zPerso != null && zPerso.Actif)
                FilDAriane.TableNamePerso = string.IsNullOrWhiteSpace(zPerso.Libelle) ? null : zPerso.Libelle;

            FilDAriane.MenuUp = idMessage;
            FilDAriane.TableName = PFenetre_Liste.PDicoTable.PMessage_Id;

            // StyleLigne and StyleCellule are resource keys. WPF FindResource throws when a key
            // cannot be resolved.
            if (PFenetre_Liste.StyleLigne != null)
                GenericDataGrid.RowStyle = (Style)FindResource(PFenetre_Liste.StyleLigne);
            if (PFenetre_Liste.StyleCellule != null)
                GenericDataGrid.CellStyle = (Style)FindResource(PFenetre_Liste.StyleCellule);

            #region build cols

            // Calculated column definitions for the window. They are kept in
            // TextColumnZColonneViewModels and then turned into grid columns.
            TextColumnZColonneViewModels = ColumnMapApi.getCalculatedColumns(((PFenetre)PFenetre_Liste).Id);
            buildColumns(TextColumnZColonneViewModels);

            #endregion build cols

            #region filterBar

            // The filter bar receives this frame and is placed in column 1 of the FilterContent
            // grid.
            FilterBarA = new FilterBar<TDbContext, T>(this);
            FilterContent.Children.Add(FilterBarA);
            System.Windows.Controls.Grid.SetColumn(FilterBarA, 1);

            // Starts the bar with the filters stored in PFenetre_Liste.Filtre.
            FilterBarA.addfiltersInLoad(FilterInitApi.getSelector(PFenetre_Liste.Filtre));

            // Default ordering comes from ColonneOrdre. Inverse is true only when the stored flag
            // is true, and null counts as false.
            if (PFenetre_Liste.ColonneOrdre != null)
                OrderOperation = PFenetre_Liste.ColonneOrdre;
            if (PFenetre_Liste.Inverse == true)
                Inverse = PFenetre_Liste.Inverse.Value;
            else
                Inverse = false;

            // A configured up/down field overrides the default order and forces ascending order on
            // that field. bpUpAndDown renumbers this same OrderOperation field.
            if (PFenetre_Liste.RefChampBPHautBas != null)
            {
                OrderOperation = PFenetre_Liste.RefChampBPHautBas;
                Inverse = false;
            }

            #endregion filterBar

            #region TakeValue

            // The row-limit box and its validate button appear only when NombreDeLignes is set.
            // For example, 50 puts 50 into Take and into the box, and fillData then passes 50 to
            // fillList.
            if (PFenetre_Liste.NombreDeLignes != null)
            {
                LibelleTakeValue.Content = PRessourceAPI.getMessage("LTake");
                Take = PFenetre_Liste.NombreDeLignes;
                TakeValue.Text = Take.ToString();

                // Star ratios 0.6, 0.5 and 0.5 narrow columns 1 to 3 of the FilterBar grid to make
                // room for the limit controls.
                FilterBar.ColumnDefinitions[1].Width = new System.Windows.GridLength(0.6, System.Windows.GridUnitType.Star);
                FilterBar.ColumnDefinitions[2].Width = new System.Windows.GridLength(0.5, System.Windows.GridUnitType.Star);
                FilterBar.ColumnDefinitions[3].Width = new System.Windows.GridLength(0.5, System.Windows.GridUnitType.Star);

                BPValiderTakeValueImage.Source = PRessourceAPI.getImage("BPValider");

                TakeValue.Visibility = System.Windows.Visibility.Visible;
                LibelleTakeValue.Visibility = System.Windows.Visibility.Visible;
                // These handlers are attached only in this branch. Without a configured row count,
                // nothing in this class changes Take after construction.
                TakeValue.ValueChanged += TakeValue_ValueChanged;
                BPValiderTakeValue.Click += BPValiderTakeValue_Click;

                TakeValue.KeyUp += TakeValue_KeyUp;
            }


            #endregion TakeValue

            // Each action button follows one rule. It is Collapsed when the user has no active
            // rule for that action. Otherwise it is Visible if the window record configures it, or
            // Hidden (keeping its space) if not. Consulter, Ajouter and Modifier test for a target
            // page; Supprimer, Imprimer and Exporter test for a true flag.
            var rules = UserApi.takeRules(((PFenetre)PFenetre_Liste).Id).ToList();
            var PFenetre_LstActionVisualise = rules.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Consulter);
            if (PFenetre_LstActionVisualise != null && PFenetre_LstActionVisualise.Actif)
                BPConsulter.Visibility = PFenetre_Liste.BPConsulter != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            else
                BPConsulter.Visibility = System.Windows.Visibility.Collapsed;
            var PFenetre_LstActionAjouter = rules.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Ajouter);
            if (PFenetre_LstActionAjouter != null && PFenetre_LstActionAjouter.Actif)
                BPAjouter.Visibility = PFenetre_Liste.BPAjouter != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            else
                BPAjouter.Visibility = System.Windows.Visibility.Collapsed;
            var PFenetre_LstActionModifier = rules.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Modifier);
            if (PFenetre_LstActionModifier != null && PFenetre_LstActionModifier.Actif)
            {
                BPModifier.Visibility = PFenetre_Liste.BPModifier != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                // The up/down buttons need the Modifier right as well as an up/down field on the
                // window record.
                BPDesendre.Visibility = PFenetre_Liste.RefChampBPHautBas != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                BPMonter.Visibility = PFenetre_Liste.RefChampBPHautBas != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
            else
            {
                BPModifier.Visibility = System.Windows.Visibility.Collapsed;
                BPDesendre.Visibility = System.Windows.Visibility.Collapsed;
                BPMonter.Visibility = System.Windows.Visibility.Collapsed;
            }
            var PFenetre_LstActionSupprimer = rules.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Supprimer);
            if (PFenetre_LstActionSupprimer != null && PFenetre_LstActionSupprimer.Actif)
                BPSupprimer.Visibility = PFenetre_Liste.BPSupprimerActif == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            else
                BPSupprimer.Visibility = System.Windows.Visibility.Collapsed;
            var PFenetre_LstActionImpression = rules.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Imprimer);
            if (PFenetre_LstActionImpression != null && PFenetre_LstActionImpression.Actif)
                BPImprimer.Visibility = PFenetre_Liste.BPImprimerActif == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            else
                BPImprimer.Visibility = System.Windows.Visibility.Collapsed;
            var PFenetre_LstActionExporter = rules.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Exporter);
            if (PFenetre_LstActionExporter != null && PFenetre_LstActionExporter.Actif)
                BPExporter.Visibility = PFenetre_Liste.BPExporterActif == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            else
                BPExporter.Visibility = System.Windows.Visibility.Collapsed;

            // Whether the specific button shows depends on the window Id. Only the two windows
            // named here can show it; every other window hides it.
            try
            {
                if (((PFenetre)PFenetre_Liste).Id == "FLstFGBadge")
                {
                    try
                    {
                        // Any exception while reading the setting leaves the button hidden, the
                        // same as a false value.
                        var bpSpecifique = SettingsPropertiesApi.getProperty<bool>("FLstFGBadgeBPSpecifique");
                        if (bpSpecifique)
                            BPSpecifique.Visibility = System.Windows.Visibility.Visible;
                        else
                            BPSpecifique.Visibility = System.Windows.Visibility.Hidden;
                    }
                    catch (Exception)
                    {
                        BPSpecifique.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else if (((PFenetre)PFenetre_Liste).Id == "FLstFHPesees")
                {
                    try
                    {
                        var bpSpecifique = false;
                        // For the weighing list, the button needs an active Genérer_Bordereaux
                        // rule and an active Ajouter rule, both on FLstFHBordereau. This reads
                        // takeRules() without a window Id, unlike the call that produced rules
                        // above.
                        var listSSSS = UserApi.takeRules()?.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Genérer_Bordereaux && w.PFenetre_Id == "FLstFHBordereau")?.Actif == true;
                        if (listSSSS == true)
                        {
                            bpSpecifique = UserApi.takeRules()
                                ?.FirstOrDefault(w => w.Z_Action_Id == (int)FenetreAction.ActionEnum.Ajouter && w.PFenetre_Id == "FLstFHBordereau")?.Actif == true;
                        }
                        if (bpSpecifique)
                            BPSpecifique.Visibility = System.Windows.Visibility.Visible;
                        else
                            BPSpecifique.Visibility = System.Windows.Visibility.Hidden;
                    }
                    catch (Exception ex)
                    {
                        BPSpecifique.Visibility = System.Windows.Visibility.Hidden;
                    }
                }
                else
                {
                    BPSpecifique.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {

            }

            try
            {
                // The sync button follows the FLstBPSynchro setting. A failed read hides it.
                var bpSynchro = SettingsPropertiesApi.getProperty<bool>("FLstBPSynchro");
                if (bpSynchro)
                    BPSynchro.Visibility = System.Windows.Visibility.Visible;
                else
                    BPSynchro.Visibility = System.Windows.Visibility.Hidden;
            }
            catch (Exception)
            {
                BPSynchro.Visibility = System.Windows.Visibility.Hidden;
            }

            // Duplicating is an add, so the duplicate button copies Ajouter's visibility. All the
            // row-dependent buttons start disabled.
            BPDupliquer.Visibility = BPAjouter.Visibility;
            BPDupliquer.IsEnabled = false;
            BPModifier.IsEnabled = false;
            BPSupprimer.IsEnabled = false;
            BPConsulter.IsEnabled = false;
            BPMonter.IsEnabled = false;
            BPDesendre.IsEnabled = false;

            BPRemoveAllFilters.Click += BPRemoveAllFilters_Click;
        }

        #endregion constructor

        #region override methods

        /// <summary>
        /// Filters a list that is already loaded instead of querying the database. It takes
        /// FenetreUnique's ListeFiltre, applies the visible selectors and then the hidden ones
        /// through LINQ to Objects, and binds the result. A null expression skips its step.
        /// </summary>
        public void fillFuni()
        {
            var list2 = ((dynamic)FenetreUnique).ListeFiltre as List<T>;
            Expression<Func<T, bool>> exp2 = ReflectionAPI.selectorObjectByT<T>(WhereOperations);
            if (exp2 != null)
                list2 = list2.AsQueryable().Where(exp2).ToList();

            Expression<Func<T, bool>> exp3 = ReflectionAPI.selectorObjectByT<T>(WhereOperationsHide);
            if (exp3 != null)
                list2 = list2.AsQueryable().Where(exp3).ToList();

            GenericDataGrid.ItemsSource = list2 as IEnumerable;
        }

        /// <summary>
        /// The extension hook can consume the event. After the base handling, reordering is
        /// disabled when a filter or a positive Take is active, because bpUpAndDown computes
        /// positions only from the rows currently in the grid. A null Take compares as false.
        /// </summary>
        public override void GenericDataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ExtendedGeneric.Extended(FenetreId, FrameAction.SelectionChanged, this))
                return;
            base.GenericDataGrid_SelectionChanged(sender, e);

            if (WhereOperations.Count > 0 || Take > 0)
            {
                BPMonter.IsEnabled = false;
                BPDesendre.IsEnabled = false;
            }
        }

        private void BPValiderTakeValue_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reloads from the database with the current Take, refreshing entities and showing the
            // wait cursor.
            fillData(true, true, true);
        }

        private void TakeValue_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return in the limit box does the same as the validate button.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                fillData(true, true, true);
            }
        }

        private void TakeValue_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            // Values below 1, or an empty box, clear the text. Take then follows the control's
            // Value.
            if (TakeValue.Value < 1 || TakeValue.Value == null)
            {
                TakeValue.Text = null;
                Take = null;
            }
            Take = TakeValue.Value;
        }

        private void BPRemoveAllFilters_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            FilterBarA.clearAllFilters();
        }

        /// <summary>
        /// page is the Id of the window to open, taken from the window record. For a null page,
        /// only the base call and the breadcrumb run. Except for adds, the selected row must still
        /// exist in the database; if it does not, the list is reloaded instead.
        /// </summary>
        public override void actionSwitcher(DetailActions action, string page, int? codeAction, bool withDuplicatedData = false)
        {
            // The base call never receives the duplicate flag. Cloning is done below.
            base.actionSwitcher(action, page, codeAction, false);
            // The breadcrumb action is the code passed by the button handler, for example 20001
            // from BPAjouter_Click.
            ArianeElement = new ArianeElement() { ActionName = codeAction };
            bool goodChoice = true;
            PFenetre pFenetre = Repo<paramsEntities, PFenetre>.findElement(w => w.Id == (page));
            if (page != null)
            {
                #region verification

                if (action != DetailActions.Ajouter)
                    goodChoice = checkIfExistInDb(SelectedItem);

                #endregion verification

                if (goodChoice)
                {
                    if (pFenetre is PFenetre_Detail)
                    {
                        FDetailFirst<TDbContext, T> fc;
                        if (action != DetailActions.Ajouter)
                        {
                            fc = new FDetailFirst<TDbContext, T>(action, this, SelectedItem, pFenetre as PFenetre_Detail, true);
                        }
                        else
                        {
                            // Duplicating clones the selected row through ReflectedClassDual.
                            // Without a selection, or without the duplicate flag, a blank new T is
                            // used.
                            if (withDuplicatedData && SelectedItem != null)
                            {
                                var reflectedObject = new ReflectedClassDual(SelectedItem, true);
                                T newObject = reflectedObject.getClonedObject() as T;
                                fc = new FDetailFirst<TDbContext, T>(action, this, newObject, pFenetre as PFenetre_Detail, true);
                            }
                            else
                                fc = new FDetailFirst<TDbContext, T>(action, this, new T(), pFenetre as PFenetre_Detail, true);
                        }
                        // Each detail frame receives the action, this list, the row and the detail
                        // window record.
                        RALVALINWindow.changePFrame(fc, true);
                    }
                    else if (pFenetre is PFenetre_Unique)
                    {
                        // The type is looked up by the window Id with the true flag first, then
                        // without it. If both lookups fail, the main window's custom content is
                        // cleared.
                        var t = ReflectionAPI.getTypeFromAssembly(pFenetre.Id, true);
                        if (t == null)
                            t = ReflectionAPI.getTypeFromAssembly(pFenetre.Id);
                        if (t != null)
                        {
                            if (action == DetailActions.Ajouter)
                            {
                                if (withDuplicatedData && SelectedItem != null)
                                {
                                    var reflectedObject = new ReflectedClassDual(SelectedItem, true);
                                    T newObject = reflectedObject.getClonedObject() as T;
                                    // The target type needs a constructor taking (action, row,
                                    // list frame). For a plain add the row argument is null.
                                    RALVALINWindow.changePFrame((BasicFrame)Activator.CreateInstance(t, action, newObject, this), true);
                                }
                                else
                                    RALVALINWindow.changePFrame((BasicFrame)Activator.CreateInstance(t, action, null, this), true);
                            }
                            else
                            {
                                RALVALINWindow.changePFrame((BasicFrame)Activator.CreateInstance(t, action, GenericDataGrid.SelectedItem, this), true);
                            }
                        }
                        else
                            ((dynamic)MainWindowAPI.getWindow()).CustomControl.Content = null;
                    }
                }
                else
                    fillData(true, true, true);
            }
        }

        /// <summary>
        /// Builds an Equal selector on the primary key named by PrimaryEntityViewModel.KeyName and
        /// queries the repository with it. On a miss it shows a warning with the type name and key
        /// and returns false. On a hit it reloads SelectedItem from the context and returns true.
        /// </summary>
        private bool checkIfExistInDb(T item)
        {
            var getObject = ReflectionAPI.getReflectedObject(item);
            var pk = getObject.getPropertyValue(PrimaryEntityViewModel.KeyName);
            var exp = ReflectionAPI.selectorObjectByT<T>(new List<ReflectionSelector>() {
                                        new ReflectionSelector() { Key =PrimaryEntityViewModel.KeyName, TypeOfExpression = "Equal", Value = pk }});
            var verif = Repo<TDbContext, T>.findElement(exp);
            if (verif == null)
            {
                // pk?.ToString() keeps the message buildable when the key value is null.
                PopupApi.ShowModal(PopupType.Avertissement, false, TypeOfFrame.Name, TypeOfFrame.Name + " : " + pk?.ToString() + " n'existe pas ou plus !");
                return false;
            }
            else
            {
                Repo<TDbContext>.ReloadEntity(SelectedItem);
                return true;
            }
        }

        public override void BPAjouter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Ajouter, this)))
                return;
            // Opens the page configured for adding and passes 20001 as the breadcrumb action.
            actionSwitcher(DetailActions.Ajouter, PFenetre_Liste.BPAjouter, 20001);
            base.BPAjouter_Click(sender, e);
        }

        public override void BPDupliquer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Dupliquer, this)))
                return;
            // Opens the Modifier page in add mode with the duplicate flag set, so the edit form
            // receives a clone of the selected row.
            actionSwitcher(DetailActions.Ajouter, PFenetre_Liste.BPModifier, 20018,true);
            base.BPDupliquer_Click(sender, e);
        }

        public override void BPModifier_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Modifier, this)))
                return;
            // Opens the edit page for the selected row. actionSwitcher checks first that the row
            // still exists.
            actionSwitcher(DetailActions.Modifier, PFenetre_Liste.BPModifier, 20003);
            base.BPModifier_Click(sender, e);
        }

        public override void GenericDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.DoubleClick, this)))
                return;
            base.GenericDataGrid_MouseDoubleClick(sender, e);
        }

        public override void BPConsulter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Consulter, this)))
                return;
            // Opens the consult page for the selected row.
            actionSwitcher(DetailActions.Consulter, PFenetre_Liste.BPConsulter, 20002);
            base.BPConsulter_Click(sender, e);
        }

        /// <summary>
        /// Nothing is removed unless the confirmation popup returns Oui and the row still exists.
        /// If removeElement returns false, fillData(false, …) binds an empty list and the label
        /// shows 0/0. On success, or when the row is already gone, the list is requeried.
        /// </summary>
        public override void BPSupprimer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Supprimer, this)))
                return;
            base.BPSupprimer_Click(sender, e);
            var test = PopupApi.ShowModal(PopupType.Avertissement, true, typeof(T).Name, Messages.getMessage(29203));
            if (test == PopupState.Oui)
            {
                if (checkIfExistInDb(SelectedItem))
                {
                    bool state = Repo<TDbContext, T>.removeElement((T)SelectedItem);
                    if (!state)
                        fillData(false, true, true);
                    else
                        fillData(true, true, true);
                }
                else fillData(true, true, true);
            }
        }

        /// <summary>
        /// Runs the same delete flow without confirmation and passes the site names on to
        /// removeElement. Any exception is caught and ignored.
        /// </summary>
        public void RemoveElement(T element, List<string> siteViewModel = null)
        {
            try
            {
                if (checkIfExistInDb(element))
                {
                    bool state = Repo<TDbContext, T>.removeElement(element, siteViewModel);
                    if (!state)
                        fillData(false, true, true);
                    else
                        fillData(true, true, true);
                }
                else fillData(true, true, true);
            }
            catch (Exception ex)
            {

            }
        }

        public override void BPMonter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Up, this)))
                return;
            // Acts only when the button is visible and enabled, so a call that reaches here while
            // the button is hidden or disabled does nothing.
            if (((Button)sender).Visibility == System.Windows.Visibility.Visible && ((Button)sender).IsEnabled)
            {
                base.BPMonter_Click(sender, e);
                // true means up: the order value decreases by one.
                bpUpAndDown(true);
            }
        }

        public override void BPDesendre_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Down, this)))
                return;
            if (((Button)sender).Visibility == System.Windows.Visibility.Visible && ((Button)sender).IsEnabled)
            {
                base.BPDesendre_Click(sender, e);
                // false means down: the order value increases by one.
                bpUpAndDown(false);
            }
        }

        public override void BPSpecifique_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Console.WriteLine("in BPSpecifique_Click");
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Specifique, this)))
                return;
            // Follows the same visibility and enabled gate as the up/down handlers.
            if (((Button)sender).Visibility == System.Windows.Visibility.Visible && ((Button)sender).IsEnabled)
            {
                base.BPSpecifique_Click(sender, e);
            }
        }


        public override void BPSynchro_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Console.WriteLine("in BPSynchro_Click");
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Synchro, this)))
                return;
            // Disables the button and sets synchroEnCours before the run. Synchro clears the flag
            // when it finishes.
            if (((Button)sender).Visibility == System.Windows.Visibility.Visible && ((Button)sender).IsEnabled)
            {
                ((Button)sender).IsEnabled = false;
                synchroEnCours = true;
                base.BPSynchro_Click(sender, e);
                try
                {
                    // A worker task starts only when the grid has rows.
                    if (GenericDataGrid.Items != null && GenericDataGrid.Items.Count > 0)
                    {
                        int count = GenericDataGrid.Items.Count;

                        Task t = new Task(Synchro);
                        t.Start();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Moves the selected row one step in the OrderOperation field and swaps values with the
        /// row already at the target. For example, with rows at 1, 2 and 3, moving row 2 up targets
        /// 1, so row 1 becomes 2 and the selected row becomes 1, and both are saved. Moving row 3
        /// down targets 4, and since no row holds 4 the selected row alone becomes 4.
        /// </summary>
        public override void bpUpAndDown(bool negative)
        {
            base.bpUpAndDown(negative);
            var expTest = OrderByOrSelectApi.getExpressionGen<T, int?>(OrderOperation);
            // Max is taken over the grid rows only. If every value is null, Max returns null and
            // max falls back to 1.
            int max = GenericDataGrid.Items.OfType<T>().AsQueryable<T>().Select(expTest).Max() ?? 1;
            var reflectedClass = ReflectionAPI.getReflectedObject(SelectedItem);
            var currentPosition = reflectedClass.getPropertyValue(OrderOperation) as int?;
            // A row with no position is sent to max + 1, after the last one.
            var destinationPos = currentPosition != null ? ((int)currentPosition + (negative ? -1 : 1)) : (max + 1);

            // Clamps the target to the range 1 to max + 1. Moving row 1 up gives target 0, clamped
            // to 1, which finds the row itself, so its value stays 1.
            destinationPos = destinationPos < 1 ? 1 : destinationPos > max + 1 ? max + 1 : destinationPos;
            IEnumerable<T> selection = GenericDataGrid.Items.OfType<T>();

            Expression<Func<T, bool>> exp = ReflectionAPI.selectorObjectByT<T>(new List<ReflectionSelector>() {
            new ReflectionSelector() { Key = OrderOperation, TypeOfExpression = "Equal", Value = destinationPos }});
            var corresObject = selection.AsQueryable<T>().FirstOrDefault(exp);
            var otherReflectedClass = corresObject != null ? ReflectionAPI.getReflectedObject(corresObject) : null;

            if (otherReflectedClass != null)
            {
                reflectedClass.setPropertyValue(OrderOperation, destinationPos);
                otherReflectedClass.setPropertyValue(OrderOperation, currentPosition);

                Repo<TDbContext, T>.changeElement(reflectedClass.getObject() as T);
                Repo<TDbContext, T>.changeElement(otherReflectedClass.getObject() as T);
            }
            else
            {
                reflectedClass.setPropertyValue(OrderOperation, destinationPos);
                Repo<TDbContext, T>.changeElement(reflectedClass.getObject() as T);
            }

            // Re-sorts the grid in memory, ascending on the order field, without querying again.
            GenericDataGrid.ItemsSource = GenericDataGrid.Items.OfType<T>().AsQueryable<T>().OrderBy(expTest);
        }

        public override void BPImprimer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Imprimer, this)))
                return;
            base.BPImprimer_Click(sender, e);
        }

        public override void BPExporter_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((ExtendedGeneric.Extended(FenetreId, FrameAction.Exporter, this)))
                return;
            base.BPExporter_Click(sender, e);
        }

        /// <summary>
        /// The fillData parameter shadows the method name. When it is false, nothing is queried and
        /// an empty list with zero counts is bound. refreshData makes dispatcherAction reload the
        /// entities before binding. wait shows the wait cursor, which dispatcherAction clears.
        /// </summary>
        public override void fillData(bool fillData = false, bool refreshData = false, bool wait = true)
        {
            // The base is always called with (false, false, true), whatever arguments this call
            // received.
            base.fillData(false, false, true);
            if (wait)
                this.Dispatcher.Invoke(() =>
                {
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                });

            // The query runs on a worker task. All UI changes go through dispatcherAction's
            // Dispatcher.Invoke.
            Task t1 = new Task(() =>
            {
                int countCurrent = 0;
                int countTotal = 0;
                List<T> list = new List<T>();
                if (fillData)
                {
                    List<ReflectionSelector> listCombinationSelectors = new List<ReflectionSelector>();
                    if (WhereOperations != null)
                        listCombinationSelectors.AddRange(WhereOperations);
                    if (WhereOperationsHide != null)
                        listCombinationSelectors.AddRange(WhereOperationsHide);

                    // Extension filters are optional. Any exception leaves exp2 null, which is
                    // passed on as no extra filter.
                    Expression<Func<T, bool>> exp2 = null;
                    try
                    {
                        exp2 = ExtendedGeneric.ExtendedFilters<T>(FenetreId);
                    }
                    catch (Exception)
                    {
                    }
                    Expression<Func<T, bool>> exp = ReflectionAPI.selectorObjectByT<T>(listCombinationSelectors);
                    var orderBy = OrderByOrSelectApi.getExpressionGenerique<T>(OrderOperation);

                    // Without an order expression, the unordered overload is used. Take may be
                    // null here.
                    if (orderBy == null)
                        list = Repo<TDbContext, T>.fillList(exp, exp2, Take);
                    else
                        list = Repo<TDbContext, T>.fillList(exp, exp2, Inverse, (dynamic)orderBy, Take);
                    countCurrent = list.Count;
                    // The total uses the same selectors but not exp2 or Take. For example, Take 50
                    // with 120 matches shows 50/120.
                    countTotal = Repo<TDbContext, T>.CountElements(ReflectionAPI.selectorObjectByT<T>(listCombinationSelectors));
                }
                if (refreshData)
                {
                    dispatcherAction(true, list, countCurrent, countTotal);
                }
                else
                {
                    dispatcherAction(false, list, countCurrent, countTotal);
                }
            });
            t1.Start();
        }

        /// <summary>
        /// Called from the worker task. The optional entity reload runs on that thread, and the
        /// binding, label and cursor reset run on the UI thread through Dispatcher.Invoke.
        /// Exceptions in both scopes are caught and ignored.
        /// </summary>
        public void dispatcherAction(bool refresh = false, List<T> listT = null, int countCurrent = 0, int countTotal = 0)
        {
            if (refresh)
                Repo<TDbContext>.ReloadListEntities(listT);
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // Repeats the reordering lock from SelectionChanged, because rebinding can
                        // leave the buttons in their earlier state.
                        if (WhereOperations.Count > 0 || Take > 0)
                        {
                            BPMonter.IsEnabled = false;
                            BPDesendre.IsEnabled = false;
                        }
                        GenericDataGrid.ItemsSource = listT;
                        GenericDataGrid.Items.Refresh();
                        // Shows message 20015 followed by "current/total", for example "… 50/120".
                        RowCountLabel.Content = String.Format("{0} {1}/{2}", Messages.getMessage(20015), countCurrent, countTotal);
                        System.Windows.Input.Mouse.OverrideCursor = null;
                    }
                    catch (Exception ex)
                    {

                    }
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on a worker task for each grid row. It ensures the sync service is connected and
        /// asks it which servers apply to this row. It saves the row with the names of the checked
        /// servers, then saves the rows in each list tab of the edit page the same way. A failure
        /// on one row is logged, and the loop moves on to the next row.
        /// </summary>
        private void Synchro()
        {
            int cc = 1;
            foreach (object v in GenericDataGrid.Items)
            {
                try
                {
                    SiteViewModel previewStatusSite = new SiteViewModel();

                    // si pas connecté
                    try
                    {
                        // Waits up to about half a second: from 500 the counter drops by 25 after
                        // each 25 ms sleep, so there are 20 sleeps before it reaches 0 and the
                        // loop ends.
                        if (PWServiceSynchroApiV2.Get().Connected == false)
                        {
                            PWServiceSynchroApiV2.Get().Connect();
                            bool verif = false;
                            int countWait = 500;
                            do
                            {
                                if (PWServiceSynchroApiV2.Get().Connected || countWait <= 0)
                                    verif = true;
                                else
                                    Thread.Sleep(25);
                                countWait = countWait - 25;
                            } while (verif == false);
                        }
                        if (PWServiceSynchroApiV2.Get().Connected)
                        {
                            try
                            {
                                // If Id cannot be read, an empty string is sent as the row Id.
                                var idSyncro = "";
                                try
                                {
                                    idSyncro = ReflectionAPI.getReflectedObjectClone((object)(v as T)).getPropertyValue("Id",false).ToString();
                                }
                                catch (Exception ex){ }
                                // .Result blocks this worker until the service answers with
                                // (server, checked) pairs for this type name and row Id.
                                var originalList = PWServiceSynchroApiV2.Get().InvokeSync<List<Tuple<PWServiceSynchroViewModel, bool>>>("FilteredServers", TypeOfFrame.Name, idSyncro).Result;
                                var parseList = new List<PWServiceSynchroViewModel>();
                                // Null pairs are skipped. Each pair's bool becomes the server's
                                // Checked flag.
                                foreach (var item in originalList)
                                {
                                    if (item != null)
                                    {
                                        parseList.Add(item.Item1);
                                        parseList.Last().Checked = item.Item2;
                                    }
                                }
                                // Only Checked, Designation and Name are carried into the preview
                                // model.
                                previewStatusSite = new SiteViewModel() { SyncSites = parseList.Select(w => new PWServiceSynchroViewModel { Checked = w.Checked, Designation = w.Designation, Name = w.Name }).ToList() };
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }

                    // The list is null when the service was not reached. Otherwise it holds the
                    // names of the checked servers, and either value is passed on to
                    // changeElement.
                    var list = previewStatusSite?.SyncSites?.Where(w=>w.Checked)?.Select(w => w.Name)?.ToList();

                    var resultt = Repo<TDbContext, T>.changeElement(v as T, list);

                    try
                    {
                        // Related rows come from the list tabs of the window opened by BPModifier.
                        // Only a detail window goes further.
                        var pWindow = Repo<paramsEntities, PFenetre>.findElement(w => w.Id == PFenetre_Liste.BPModifier) as PFenetre_Detail;


                        if (pWindow != null && pWindow is PFenetre_Detail)
                        {
                            // Tabs are processed in their Ordre order.
                            foreach (var pOnglet in ((PFenetre_Detail)(pWindow)).POnglet.OfType<POnglet_Liste>().OrderBy(w => w.Ordre))
                            {
                                Z_PersoTable fenetrePersoTable = Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == pOnglet.Id);
                                if (fenetrePersoTable == null)
                                {
                                    var fenetreListe = Repo<paramsEntities, PFenetre_Liste>.findElement(w => w.RefTable == pOnglet.RefEntete);
                                    if (fenetreListe != null)
                                        fenetrePersoTable = Repo<TDbContext, Z_PersoTable>.findElement(w => w.Id == fenetreListe.Id);
                                }


                                // Starts from a clone of the row and takes one navigation step
                                // along RefChampRelation to reach the related collection, which is
                                // then enumerated.
                                NavigationObject navigatedObject = new NavigationObject(ReflectionAPI.getReflectedObjectClone((object)(v as T)).getObject(), pOnglet.RefChampRelation, false);
                                navigatedObject.Next();
                                Type GenericType = navigatedObject.getCurrentElement().GetType().GetGenericArguments()[0];

                                IEnumerable listz = navigatedObject.getCurrentElement() as IEnumerable;

                                foreach (var s in listz)
                                {
                                    try
                                    {
                                        // Each child is saved through the first public static
                                        // changeElementV2 found on a type in the EvbeRel assembly
                                        // whose full name contains "Repo". The method is closed
                                        // over TDbContext and the child's runtime type, and called
                                        // with a new workEntities context, the child and the
                                        // server names.
                                        IEnumerable<Type> types = System.Reflection.Assembly.Load("EvbeRel").GetTypes().Where(w => w.FullName.Contains("Repo"));
                                        foreach (Type type in types)
                                        {
                                            MethodInfo method = type.GetMethod("changeElementV2", BindingFlags.Static | BindingFlags.Public);
                                            if (method != null)
                                            {
                                                Type tt = s.GetType();
                                                method = method.MakeGenericMethod(typeof(TDbContext), tt);
                                                method.Invoke(null, new object[] { new workEntities(), s, list });
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.Message);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex){}
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                cc++;
            }
            synchroEnCours = false;
        }
        #endregion override methods
    }
}
