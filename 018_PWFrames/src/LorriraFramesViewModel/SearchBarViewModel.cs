/*
 * Lets the user pick one entity of type T from the work entity context by typing text, browsing a
 * paged popup list, or typing an exact reference that is resolved when focus is lost. Typing into
 * BindingValue drops the current choice and reruns getData. getData filters on DisplayColumn,
 * stacks the base, extra and custom expressions, and adds related-table filters unless the user
 * holds the rule for action 107 on window FUniPesee. Choosing an item sets ItemT, whose setter
 * copies the item's values into Valeur and the edit rows and refreshes the validity image.
 * ChangingBySelection must be set around any programmatic reset of the bound text, or the reset
 * starts a new search.
 */
using EvbeRel.API;
using EvbeRel.Extended.ViewModel;
using EvbeRel.MVVM;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.ViewModels;
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace PW.Frames.LorriraFramesViewModel
{
    public sealed class SearchBarViewModel<T> : ISearchBarViewModel<T> where T : class
    {
        private T _ItemT;
        private PRessourceViewModel _ValideImg;
        /// <summary>
        /// Starts collapsed, so the detail panel stays hidden until an item is chosen or hovered.
        /// </summary>
        private System.Windows.Visibility _ItemsSearchVisibility = System.Windows.Visibility.Collapsed;

        #region Méthodes public

        /// <summary>
        /// These untyped accessors let the base type read and write the selection without knowing
        /// T. SetItemT casts, so a non-null value of another type throws InvalidCastException.
        /// </summary>
        protected override object GetItemT() => ItemT;
        protected override void SetItemT(object value) => ItemT = (T)value;

        public T ItemT
        {
            get { return _ItemT; }
            // The order matters. SetContent fills Valeur and the edit rows before RaiseItem runs,
            // the detail view model and its visibility follow, and ValidControl runs last so the
            // image reflects the final state. SetContent returns early on null, so callers that
            // clear ItemT also reset Valeur themselves.
            set
            {
                _ItemT = value;
                Raise("ItemT");
                SetContent();
                RaiseItem();
                ItemSearchViewModel = ItemSearchViewModel<T>.Set(this, value);
                ItemsSearchVisibility = value != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                ValidControl();
            }
        }
        public PRessourceViewModel ValideImg
        {
            get => _ValideImg;
            set
            {
                _ValideImg = value;
                Raise("ValideImg");
            }
        }

        public System.Windows.Visibility ItemsSearchVisibility
        {
            get => _ItemsSearchVisibility;
            set
            {
                _ItemsSearchVisibility = value;
                Raise("ItemsSearchVisibility");
            }
        }

        private Object _BindingValue;

        public override Object BindingValue
        {
            get { return _BindingValue; }
            // When the change comes from the user (ChangingBySelection false), this opens the
            // popup, drops the previous choice and its Valeur, and searches with the new text.
            // Selection code raises the flag while it blanks the text, so a fresh pick is not
            // wiped out.
            set
            {
                _BindingValue = value;
                this.Raise("BindingValue");

                if (!ChangingBySelection)
                {
                    if (!PopOpen)
                    {
                        PopOpen = true;
                    }
                    ItemT = null;
                    Valeur = null;
                    getData();
                }
                ValidControl();
            }
        }

        /// <summary>
        /// Builds one edit row per non-reference column of T's TableMap, each with a label, a
        /// maximum length and the properties it reads. Any exception in the outer try leaves
        /// ItemsEditViewModel unset. SetContent and SetEditItem then skip the edit rows.
        /// </summary>
        internal SearchBarViewModel(string colName, int ordre = 0, Expression<Func<T, bool>> supExpression = null) : base(colName, ordre, supExpression)
        {
            ItemT = null;
            ValidControl();
            OpenPopup = new BasicCommand(new Action<object>(OpenPopupExecute));
            SelectionOverCommand = new BasicCommand(new Action<object>(SelectionOverExecute));
            SelectionChangeCommand = new BasicCommand(new Action<object>(SelectionChangeExecute));
            ClearItemT = new BasicCommand(new Action<object>(ClearItemTExecute));
            LostFocus = new BasicCommand(new Action<object>(LostFocusExecute));

            try
            {
                List<ItemEditViewModel> items = new List<ItemEditViewModel>();
                TableMap tableMap = TableMap.GetTable(TypeOfT.Name);
                if (tableMap != null)
                {
                    // The first dictionary entry is for T's own table and the second is for the
                    // table named by the map's RefTableName. The second supplies the default
                    // label.
                    PDicoTable dicoTable = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == TypeOfT.Name);
                    PDicoTable dicoRefTable = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == tableMap.RefTableName);

                    foreach (ColumnMap column in tableMap.ColumnMaps)
                    {
                        if (column.IsReference)
                            continue;

                        // This lookup sits outside the inner try. A column with no field entry in
                        // the referenced table throws here, and the outer catch ends the whole row
                        // build.
                        string libelle = Messages.getMessage(dicoRefTable.PDicoChamp.FirstOrDefault(w => w.RefChamp == column.ColumnName).PMessage_Id, false);
                        try
                        {
                            // For a direct property, the label from T's own table replaces the
                            // default when it is found. A failed lookup keeps the default label.
                            if (!column.ColumnMapObject.Contains("."))
                                libelle = Messages.getMessage(dicoTable.PDicoChamp.FirstOrDefault(w => w.RefChamp == column.ColumnMapObject).PMessage_Id, false);
                        }
                        catch (Exception)
                        {
                        }

                        // Used when no StringLength attribute with a positive maximum is found.
                        // For example, [StringLength(35)] gives 35, while no attribute or a
                        // maximum of 0 keeps 255.
                        int longueurMax = 255;
                        PropertyInfo propertyT = null;
                        PropertyInfo propertyColumn = null;
                        try
                        {
                            // The column property is looked up by column name among
                            // FUniPeseeViewModel.FHPeseesProperties, not on T. SetEditItem later
                            // reads this property from an FHMouvement.
                            propertyColumn = FUniPeseeViewModel.FHPeseesProperties.FirstOrDefault(w => w.Name == column.ColumnName);
                            StringLengthAttribute stringLength = propertyColumn.GetCustomAttributes(typeof(StringLengthAttribute), false)
                                .Cast<StringLengthAttribute>()
                                .SingleOrDefault();
                            if (stringLength != null && stringLength.MaximumLength > 0)
                                longueurMax = stringLength.MaximumLength;
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            // Stays null when ColumnMapObject names no property of T.
                            propertyT = typeof(T).GetProperty(column.ColumnMapObject);
                        }
                        catch (Exception)
                        {
                        }

                        // Columns mapped through a dotted path get no edit row. Only direct
                        // properties of T are listed.
                        if (!column.ColumnMapObject.Contains("."))
                        {
                            items.Add(new ItemEditViewModel
                            {
                                Libelle = libelle,
                                SearchBarViewModel = this,
                                LongueurMax = longueurMax,
                                NomColonne = column.ColumnName,
                                PropertyTInfo = propertyT,
                                PropertyColumnInfo = propertyColumn
                            });
                        }
                    }
                    ItemsEditViewModel = new ObservableCollection<ItemEditViewModel>(items);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps ItemT only if it is still among the rows the current filters allow. It rebuilds
        /// the same filter chain as getData, loads all matching rows, and compares DisplayColumn
        /// values as strings. For example, if ItemT shows "A12" and the rows show "A12" and "B3",
        /// ItemT is kept; once "A12" is filtered out, the selection, Valeur and popup are reset.
        /// </summary>
        public override void ClearItem()
        {
            if (ItemT != null)
            {
                workEntities context = new workEntities();
                try
                {
                    IQueryable<T> query = context.Set<T>().AsQueryable();
                    try
                    {
                        if (Expression != null) query = query.Where(Expression);
                        if (SupExpression != null) query = query.Where(SupExpression);
                        if (CustomExpression != null) query = query.Where(CustomExpression);
                        try
                        {
                            // allRights is true only when a rule for window FUniPesee and action
                            // 107 exists and is active. Holding that rule skips the related-table
                            // filters.
                            bool allRights = UserApi.takeRules().FirstOrDefault(z => z.PFenetre_Id == "FUniPesee" && z.Z_Action_Id == 107) != null
                                && UserApi.takeRules().FirstOrDefault(z => z.PFenetre_Id == "FUniPesee" && z.Z_Action_Id == 107).Actif;
                            if (!allRights && relatedTableFilter != null && relatedTableFilter.Count > 0)
                            {
                                foreach (var filter in relatedTableFilter)
                                {
                                    // Each filter becomes an Or of Contains selectors on
                                    // DisplayColumn over the related items' values, skipping null
                                    // items, so a row passes if it contains any of them.
                                    // Successive filters are chained with Where, so each one
                                    // further narrows the query.
                                    List<ReflectionSelector> selectors = new List<ReflectionSelector>();
                                    foreach (T related in filter.Item2)
                                    {
                                        if (related == null)
                                            continue;
                                        object value = related.GetType().GetProperty(DisplayColumn).GetValue(related);
                                        selectors.Add(new ReflectionSelector { Key = DisplayColumn, Libelle = DisplayColumn, Value = value, TypeOfExpression = "Contains", TypeOfConcatenationExpression = "Or" });
                                    }
                                    query = query.Where(ReflectionAPI.selectorObjectByT<T>(selectors));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure here only stops the related-table filtering. Filters
                            // already applied stay, and the query runs.
                            Console.WriteLine(ex.Message);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    bool found = false;
                    try
                    {
                        // Because both values are compared as strings and nulls never match, an
                        // ItemT with a null display value is always treated as not found. An
                        // exception while comparing also leaves found false and clears the
                        // selection.
                        PropertyInfo display = ItemT.GetType().GetProperty(DisplayColumn);
                        foreach (T candidate in query.ToList())
                        {
                            object current = display.GetValue(ItemT);
                            object other = display.GetValue(candidate);
                            if (current != null && other != null && current.ToString() == other.ToString())
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    if (!found)
                    {
                        ItemT = null;
                        Valeur = null;
                        ChangingBySelection = false;
                        PopOpen = false;
                    }
                }
                catch (Exception)
                {
                }
            }
            ValidControl();
        }

        /// <summary>
        /// In JustObject mode, the state is valid only when an item is chosen and no object text is
        /// left pending. Otherwise, a chosen item is valid, and with no item any non-blank typed
        /// text is valid. For example, JustObject with ItemT set and BindingObjectValue "abc" gives
        /// Annuler. Non-string values count as blank because of the as-string cast.
        /// </summary>
        public override void ValidControl()
        {
            if (JustObject)
            {
                ValideImg = ItemT != null && string.IsNullOrWhiteSpace(BindingObjectValue as string) ? ISearchBarViewModel.Valider : ISearchBarViewModel.Annuler;
            }
            else if (ItemT != null)
            {
                ValideImg = ISearchBarViewModel.Valider;
            }
            else
            {
                ValideImg = !string.IsNullOrWhiteSpace(BindingValue as string) ? ISearchBarViewModel.Valider : ISearchBarViewModel.Annuler;
            }
        }

        /// <summary>
        /// Varchar fields match with Contains and other types match with Equal. Blank text removes
        /// only the display filter, so the base, extra and custom expressions still apply.
        /// JustObject decides whether BindingObjectValue or BindingValue is searched.
        /// </summary>
        public override void getData(PaginationViewModel pagination = null)
        {
            object searched = JustObject ? BindingObjectValue : BindingValue;
            if (!string.IsNullOrWhiteSpace(searched as string))
            {
                if (PDicoChamp.PTypeChamp_Id == "varchar")
                    Expression = ReflectionAPI.selectorObjectByT<T>(DisplayColumn, "Contains", searched);
                else
                    Expression = ReflectionAPI.selectorObjectByT<T>(DisplayColumn, "Equal", searched);
            }
            else
            {
                Expression = null;
            }

            workEntities context = new workEntities();
            int count = 0;
            try
            {
                IQueryable<T> query = context.Set<T>().AsQueryable();
                if (Expression != null) query = query.Where(Expression);
                if (SupExpression != null) query = query.Where(SupExpression);
                if (CustomExpression != null) query = query.Where(CustomExpression);
                try
                {
                    bool allRights = UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniPesee" && w.Z_Action_Id == 107) != null
                        && UserApi.takeRules().FirstOrDefault(w => w.PFenetre_Id == "FUniPesee" && w.Z_Action_Id == 107).Actif;
                    if (!allRights && relatedTableFilter != null && relatedTableFilter.Count > 0)
                    {
                        foreach (var filter in relatedTableFilter)
                        {
                            List<ReflectionSelector> selectors = new List<ReflectionSelector>();
                            foreach (T related in filter.Item2)
                            {
                                if (related == null)
                                    continue;
                                object value = related.GetType().GetProperty(DisplayColumn).GetValue(related);
                                selectors.Add(new ReflectionSelector { Key = DisplayColumn, Libelle = DisplayColumn, Value = value, TypeOfExpression = "Contains", TypeOfConcatenationExpression = "Or" });
                            }
                            query = query.Where(ReflectionAPI.selectorObjectByT<T>(selectors));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                // The total is counted before paging so the pagination knows how many rows match.
                // With 30 matches and no pagination, only 12 rows load, and the new
                // PaginationViewModel receives a count of 30.
                count = query.Count();
                if (pagination == null)
                    query = query.Take(12);
                else
                    query = query.OrderBy(w => w != null).Skip(pagination.Skip).Take(pagination.Take);

                // Command stays true while the collection is replaced, so SelectionChangeExecute
                // ignores selection events raised by the rebind. If something was selected before,
                // the selection moves to the first new row.
                T selected = SelectedObject;
                CollectionT = new ObservableCollection<T>(query.ToList());
                Command = true;
                if (selected != null)
                    SelectedObject = CollectionT.FirstOrDefault();
                Command = false;
            }
            catch (Exception)
            {
            }

            // A call without a pagination object starts a new one at page 1 with pages of 12. The
            // page control appears only when there is more than one page, and the popup closes
            // when nothing matches.
            PaginationBase = pagination ?? new PaginationViewModel(this, 1, count, 12);
            StackPanel = PaginationBase.PagesCount > 1 ? PaginationBase.getControl() : null;
            if (PaginationBase.Count < 1)
                PopOpen = false;
        }

        /// <summary>
        /// Valeur gets the string form of Property on ItemT, or "" when that value is null. The
        /// edit rows are disabled when the item is an FGTiers whose ConditionsReglementType is
        /// above 1. Rows take null, not "", for null values.
        /// </summary>
        public void SetContent()
        {
            if (ItemT == null || Property == null)
                return;

            object value = Property.GetValue(ItemT);
            Valeur = value != null ? value.ToString() : "";
            if (ItemsEditViewModel == null)
                return;

            bool enabled = true;
            FGTiers tiers = ItemT as FGTiers;
            if (tiers != null && tiers.ConditionsReglementType > 1)
                enabled = false;

            foreach (ItemEditViewModel item in ItemsEditViewModel)
            {
                object itemValue = item.PropertyTInfo.GetValue(ItemT);
                item.Valeur = itemValue != null ? itemValue.ToString() : null;
                item.IsEnabled = enabled;
            }
        }

        /// <summary>
        /// Fills the edit rows from an FHMouvement through each row's PropertyColumnInfo. A failure
        /// stops the loop silently, and rows already filled keep their new values.
        /// </summary>
        public void SetEditItem(FHMouvement fHMouvement)
        {
            try
            {
                if (ItemsEditViewModel != null)
                {
                    foreach (ItemEditViewModel item in ItemsEditViewModel)
                    {
                        object value = item.PropertyColumnInfo.GetValue(fHMouvement);
                        item.Valeur = value != null ? value.ToString() : null;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Factory that pairs a view model with a SearchBar control. The initial object is assigned
        /// before the flags. Obligatoire maps to ReferenceOrValue, ObjetUniquement to JustObject,
        /// SaisieComplete to FullObject, and LectureSeule is inverted into IsNotReadOnly. A failing
        /// initial assignment is ignored and leaves the bar empty.
        /// </summary>
        public static PW.Frames.LorriraFramesControls.SearchBar CreationSearchBar(string Nom, T objet, bool LectureSeule, bool Obligatoire, bool ObjetUniquement, bool SaisieComplete, Expression<Func<T, bool>> expression = null, string nomColonne = "CalcReference")
        {
            SearchBarViewModel<T> viewModel = ISearchBarViewModel.NewSearchBarViewModel<T>(nomColonne, 0, expression);
            if (objet != null)
            {
                try
                {
                    viewModel.ItemT = objet;
                }
                catch (Exception)
                {
                }
            }
            PW.Frames.LorriraFramesControls.SearchBar searchBar = new PW.Frames.LorriraFramesControls.SearchBar { DataContext = viewModel };
            searchBar.Name = Nom;
            viewModel.ReferenceOrValue = Obligatoire;
            viewModel.JustObject = ObjetUniquement;
            viewModel.IsNotReadOnly = !LectureSeule;
            viewModel.FullObject = SaisieComplete;
            return searchBar;
        }

        #endregion

        /// <summary>
        /// Opens the popup and reloads the first page with the current text. Command is set during
        /// the reload so the rebind is not taken as a user choice, and SelectedObject is cleared
        /// afterwards.
        /// </summary>
        private void OpenPopupExecute(object parameter)
        {
            IsFocused = true;
            IsFocused = false;
            if (!PopOpen)
                PopOpen = true;
            if (PopOpen)
            {
                Command = true;
                getData(null);
                SelectedObject = null;
                Command = false;
            }
        }

        /// <summary>
        /// Hovering shows the hovered item in the detail panel without changing ItemT. Parameters
        /// that are not a T are ignored.
        /// </summary>
        private void SelectionOverExecute(object parameter)
        {
            T item = parameter as T;
            if (item != null)
            {
                OverObject = item;
                ItemSearchViewModel = ItemSearchViewModel<T>.Set(this, OverObject);
                ItemsSearchVisibility = OverObject != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Does nothing while Command is set, which means the list is being rebuilt. The parameter
        /// takes priority over SelectedObject. ChangingBySelection wraps the blanking of both texts
        /// so the BindingValue setter does not clear the new ItemT and search again.
        /// </summary>
        private void SelectionChangeExecute(object parameter)
        {
            if ((SelectedObject != null || parameter != null) && !Command)
            {
                IsFocused = true;
                IsFocused = false;
                ChangingBySelection = true;
                T item = parameter as T ?? SelectedObject;
                ItemT = item;
                BindingValue = "";
                BindingObjectValue = "";
                ChangingBySelection = false;
                PopOpen = false;
            }
        }

        /// <summary>
        /// Valeur is reset here because the ItemT setter leaves it unchanged when the value is
        /// null.
        /// </summary>
        private void ClearItemTExecute(object parameter)
        {
            ItemT = null;
            Valeur = null;
            ChangingBySelection = false;
            PopOpen = false;
        }

        /// <summary>
        /// Resolves text left in the box without a pick by looking for an exact match on
        /// ReferenceColumn under the same filters as getData. The first match becomes ItemT and the
        /// text is cleared. With no match, the text is left as typed.
        /// </summary>
        private void LostFocusExecute(object parameter)
        {
            if (ReferenceColumn == null)
                return;

            // Which text is checked depends on JustObject. Nothing happens if an item is already
            // chosen or the relevant text is empty.
            bool objectTyped = JustObject && ItemT == null && BindingObjectValue != null && BindingObjectValue.ToString().Length > 0;
            bool valueTyped = !JustObject && ItemT == null && BindingValue != null && BindingValue.ToString().Length > 0;
            if (!objectTyped && !valueTyped)
                return;

            workEntities context = new workEntities();
            try
            {
                IQueryable<T> query = context.Set<T>().AsQueryable();
                try
                {
                    if (Expression != null) query = query.Where(Expression);
                    if (SupExpression != null) query = query.Where(SupExpression);
                    if (CustomExpression != null) query = query.Where(CustomExpression);
                    try
                    {
                        bool allRights = UserApi.takeRules().FirstOrDefault(z => z.PFenetre_Id == "FUniPesee" && z.Z_Action_Id == 107) != null
                            && UserApi.takeRules().FirstOrDefault(z => z.PFenetre_Id == "FUniPesee" && z.Z_Action_Id == 107).Actif;
                        if (!allRights && relatedTableFilter != null && relatedTableFilter.Count > 0)
                        {
                            foreach (var filter in relatedTableFilter)
                            {
                                List<ReflectionSelector> selectors = new List<ReflectionSelector>();
                                foreach (T related in filter.Item2)
                                {
                                    if (related == null)
                                        continue;
                                    object value = related.GetType().GetProperty(DisplayColumn).GetValue(related);
                                    selectors.Add(new ReflectionSelector { Key = DisplayColumn, Libelle = DisplayColumn, Value = value, TypeOfExpression = "Contains", TypeOfConcatenationExpression = "Or" });
                                }
                                query = query.Where(ReflectionAPI.selectorObjectByT<T>(selectors));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                catch (Exception)
                {
                }

                Expression<Func<T, bool>> reference = JustObject
                    ? ReflectionAPI.selectorObjectByT<T>(ReferenceColumn, "Equal", BindingObjectValue)
                    : ReflectionAPI.selectorObjectByT<T>(ReferenceColumn, "Equal", BindingValue);
                if (reference != null)
                {
                    T found = query.FirstOrDefault(reference);
                    if (found != null)
                    {
                        ChangingBySelection = true;
                        ItemT = found;
                        BindingValue = "";
                        BindingObjectValue = "";
                        ChangingBySelection = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
