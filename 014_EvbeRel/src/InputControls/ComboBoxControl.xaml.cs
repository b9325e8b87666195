/*
 * Builds a combo box input whose items are database entities found by type name at run time, and
 * keeps linked combo boxes in step with its selection. The main constructor resolves a context
 * type and an entity type through ReflectionAPI, then closes and invokes the generic
 * fillDataOnControl to load the items. A second constructor lists Z_Liste rows for a field
 * instead. Selection handlers turn the chosen item into Value, either as a raw value or by
 * re-querying the entity by its link key in getItemFromItemView. OnValueChange walks FilterControl
 * and either selects a related item in each child or reloads the child's items filtered by this
 * selection. The key handlers drive the type-to-search behaviour of FilteredComboBox.
 */
#pragma warning disable CS1591
using EvbeRel.API;
using EvbeRel.Param;
using EvbeRel.ReflectionApi;
using EvbeRel.Repositories;
using EvbeRel.Work;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace EvbeRel.InputControls
{
    /// <summary>
    /// Logique d'interaction pour ComboBoxControl.xaml
    /// </summary>
    public partial class ComboBoxControl : BaseControl
    {
        /// <summary>
        /// Controls updated by OnValueChange each time this control's selection changes.
        /// </summary>
        public List<ComboBoxControl> FilterControl { get; private set; }

        public List<ComboBoxControl> FilteredByControl { get; private set; }

        /// <summary>
        /// Used when this control is a child being filtered: each entry's Column becomes an Equal
        /// condition in refreshDataWithFilters.
        /// </summary>
        public List<ColTabSelector> ColTabsSelector { get; set; }

        /// <summary>
        /// When false, fillDataOnControl does not query and shows only InitialValue.
        /// </summary>
        public bool EstModifiable { get; set; } = true;

        /// <summary>
        /// Chooses which branch of OnValueChange runs: select a related item in each child, or
        /// reload each child's items.
        /// </summary>
        public bool IsFilterControl { get; set; } = false;

        /// <summary>
        /// Kept from construction so BindingValue_DropDownOpened can reload with the same generic
        /// arguments.
        /// </summary>
        private Type GenericContext { get; set; }

        private Type GenericType { get; set; }

        /// <summary>
        /// type names the entity class to list. bindingValue is either used directly as the
        /// selected value, when RefChamp equals RefTableLiaison, or is an entity whose link
        /// property is used to look up the matching item.
        /// </summary>
        public ComboBoxControl(
            string type,
            string message,
            string bindingName,
            object bindingValue = null,
            int widthValue = 0,
            PChamp pchamp = null,
            int tabPosition = 0,
            bool modifiable = true)
        {

            FilterControl = new List<ComboBoxControl>();

            FilteredByControl = new List<ComboBoxControl>();

            ColTabsSelector = new List<ColTabSelector>();

            PDicoChamp = pchamp.PDicoChamp;
            PChamp = pchamp;

            // This must be set before fillDataOnControl runs, because in read-only mode its
            // single-item list is built from InitialValue.
            InitialValue = bindingValue;

            // This is also read by fillDataOnControl, so it must be set before that call.
            EstModifiable = modifiable;

            InitializeComponent();

            if (IsFirstControl) BindingValue.Focus();

            BindingValue.FontSize = FontSize;
            BindingLabel.FontSize = FontSize;
            BindingUnit.Content = PDicoChamp.Unite_Id;

            BindingValue.Margin = new System.Windows.Thickness(MarginCust);

            // The default widthValue of 0 gives the auto column zero width.
            autoGridCol.Width = new System.Windows.GridLength(widthValue);


            // If DonneeLourde does not resolve to a type, workEntities is used as the context.
            GenericContext = (ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) != null) ? ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) : typeof(workEntities);

            GenericType = ReflectionAPI.getTypeFromAssembly(type, true);

            // fillDataOnControl is generic over types known only at run time, so it is closed with
            // MakeGenericMethod and invoked by reflection.
            MethodInfo method = this.GetType().GetMethod("fillDataOnControl");
            MethodInfo generic = method.MakeGenericMethod(GenericContext, GenericType);
            var result = generic.Invoke(this, new object[] { BindingValue, bindingName, PDicoChamp });
            // fillDataOnControl returns the same box it was given, so this reassigns that instance
            // typed as FilteredComboBox.
            BindingValue = result as FilteredComboBox;

            BindingValue.GenericType = GenericType;
            BindingValue.TabIndex = tabPosition;

            // Here BindingName holds the entity type name, not a property name. refreshDataChild
            // matches it against the parent object's property names.
            BindingName = type;

            // When equal, bindingValue is a key and is set as SelectedValue directly. Otherwise
            // the matching entity is fetched through getItemFromItemView.
            if (pchamp.RefChamp == PDicoChamp.RefTableLiaison)
            {
                BindingValue.SelectedValue = bindingValue;
            }
            else
            {
                BindingValue.SelectedValue = ReflectionAPI.invokeMethod(this, "getItemFromItemView",
                BindingFlags.Public | BindingFlags.Instance, new object[] { GenericContext, GenericType }, new object[] { bindingValue });
            }

            // The handler is attached after the initial selection, so setting the starting value
            // does not write Value.
            BindingValue.SelectionChanged += BindingValue_SelectionChanged;

            var elem = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == PDicoChamp.RefTable);

            BindingLabel.Content = message + " :";
            // If a PDicoTable has RefTable equal to this field's RefChamp, its message replaces
            // the label text passed in.
            var elemRefChamp = Repo<paramsEntities, PDicoTable>.findElement(w => w.RefTable == PDicoChamp.RefChamp);
            if (elemRefChamp != null)
                BindingLabel.Content = Messages.getMessage(elemRefChamp.PMessage_Id, false) + " :";

            if(PDicoChamp.Taille.HasValue)
            {
                // Any Taille at or above MAXWIDTH is capped at MAXWIDTH. Smaller sizes are used
                // unchanged.
                BindingValue.Width = (PDicoChamp.Taille.Value >= MAXWIDTH) ? MAXWIDTH : PDicoChamp.Taille.Value;
            }

        }

        

        /// <summary>
        /// Lists the Z_Liste choices for a field. value is the NoParam of the choice to preselect.
        /// </summary>
        public ComboBoxControl(
            PropertyInfo propertyInfo,
            string message,
            PDicoChamp pDicoChamp,
            PChamp pChamp,
            int? value = null,
            int widthValue = 0)
        {
            InitializeComponent();
            autoGridCol.Width = new System.Windows.GridLength(widthValue);

            // Keeps only the rows for this field's RefChamp under the field's parent element.
            List<Z_Liste> choix = Repo<workEntities, Z_Liste>.findElementsEnd(w => w.RefChamp == pChamp.RefChamp && pChamp.ElementParent == w.RefTable);

            PDicoChamp = pDicoChamp;
            PChamp = pChamp;
            PropertyInfo = propertyInfo;
            BindingLabel.Content = Messages.getMessage(PDicoChamp.PMessage_Id, false) + " :";
            BindingName = propertyInfo.Name;

            BindingValue.ItemsSource = choix;
            BindingValue.DisplayMemberPath = "PMessage_Id";
            // The handler is attached before SelectedItem is set, so a matching preselection also
            // sets Value.
            BindingValue.SelectionChanged += BindingValueZ_SelectionChanged;
            // If value is null or has no matching NoParam, nothing is selected and Value is left
            // unset.
            BindingValue.SelectedItem = choix.FirstOrDefault(w => w.NoParam == value);

        }

        private void BindingValueZ_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var choixControl = (sender as ComboBox).SelectedValue as Z_Liste;
            // Value becomes a composite string. For example, NoParam 3 with RefChamp ID_X gives
            // "3-X" only if RefChamp is "X"; in general the result is NoParam, a hyphen, then
            // RefChamp.
            Value = string.Format("{0}-{1}", choixControl.NoParam, choixControl.RefChamp);
        }

        private void BindingValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // In the key case the selected value is stored as is. Otherwise the selected item is
            // re-fetched as a full entity.
            if (PDicoChamp.RefChamp == PDicoChamp.RefTableLiaison)
            {
                Value = (sender as ComboBox).SelectedValue;
            }
            else
            {
                // 2. typeof(T) correspond au DS R_TABLE si il y a un champs ID_MAITRE sinon cest qu'il s'agit d'une ID csdk ancestor avec presence
                //    d'un element auxilliaire

                var typeFromChampReferenceTable = ReflectionAPI.getTypeFromAssembly(PDicoChamp.RefTableLiaison, true);

                // If RefChamp names its own entity type, distinct from the link table's type, that
                // type is queried. Otherwise the link table type is queried.
                var TypeRefChamp = ReflectionAPI.getTypeFromAssembly(PDicoChamp.RefChamp, true);

                if (TypeRefChamp != null && TypeRefChamp != typeFromChampReferenceTable)
                {
                    // eg ID_PROFILMONTAGE

                    MethodInfo method = this.GetType().GetMethod("getItemFromItemView");
                    var generic0 = (ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) != null) ? ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) : typeof(workEntities);
                    MethodInfo generic = method.MakeGenericMethod(generic0, TypeRefChamp);
                    // Stores the entity whose RefChampLiaison matches the selection, or null if
                    // none is found or nothing is selected.
                    Value = generic.Invoke(this, new object[] { BindingValue.SelectedValue });
                }
                else if (typeFromChampReferenceTable != null)
                {
                    // eg ID_PROFIL

                    MethodInfo method = this.GetType().GetMethod("getItemFromItemView");
                    var generic0 = (ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) != null) ? ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) : typeof(workEntities);
                    MethodInfo generic = method.MakeGenericMethod(generic0, typeFromChampReferenceTable);
                    Value = generic.Invoke(this, new object[] { BindingValue.SelectedValue });
                }
            }
        }

        /// <summary>
        /// In editable mode, loads every T with an empty selector list, ordered by
        /// RefChampAfficheLiaison. A null result or any exception falls back to an unordered
        /// findElementsEnd over all T.
        /// </summary>
        public ComboBox fillDataOnControl<TDbContext, T>(ComboBox comboBox, string displayedValue, PDicoChamp pChamp = null)
            where TDbContext : DbContext, new()
            where T : class
        {
            Type typeName = typeof(T);

            if (EstModifiable)
            {
                try
                {
                    var selectors = new List<ReflectionSelector>();
                    var expression = ReflectionAPI.selectorObjectByT<T>(selectors);
                    // The ordering key comes from the PDicoChamp property, not from the pChamp
                    // parameter.
                    var Order = OrderByOrSelectApi.getExpressionGenerique<T>(PDicoChamp.RefChampAfficheLiaison);

                    var datatoFill = Repo<TDbContext, T>.fillList(expression, null, false, (dynamic)Order, null);

                    if (datatoFill != null)
                    {
                        comboBox.ItemsSource = datatoFill;
                    }
                    else
                        comboBox.ItemsSource = Repo<TDbContext, T>.findElementsEnd();
                }
                catch (Exception)
                {
                    comboBox.ItemsSource = Repo<TDbContext, T>.findElementsEnd();
                }

            }
            else
            {
                // Cas du field lecture acces
                var listToDisplayed = new List<T>();

                if (InitialValue != null)
                    listToDisplayed.Add(InitialValue as T);

                // The read-only list holds at most the initial value, so the user cannot pick a
                // different item.
                comboBox.ItemsSource = listToDisplayed;
            }

            // The display path comes from the parameter; callers in this class pass the control's
            // own PDicoChamp.
            comboBox.DisplayMemberPath = pChamp.RefChampAfficheLiaison;

            return comboBox;
        }

        /// <summary>
        /// Reads the RefChampLiaison property of sender and returns the single T whose same-named
        /// property equals it. A null sender returns null without querying.
        /// </summary>
        public T getItemFromItemView<TDbContext, T>(object sender)
            where TDbContext : DbContext, new()
            where T : class
        {
            if (sender == null)
                return null;

            var expression = ReflectionAPI.selectorObjectByT<T>(new List<ReflectionSelector>()
                {
                    new ReflectionSelector()
                    {
                        TypeOfExpression = "Equal",
                        Key = this.PDicoChamp.RefChampLiaison,
                        Value = sender.GetType().GetProperty(PDicoChamp.RefChampLiaison).GetValue(sender)
                    }
                });

            return Repo<TDbContext, T>.findElement(expression);
        }


        #region FILTER


        /// <summary>
        /// Appelé lorsque la valeur du controle cobobox change
        /// </summary>
        public override void OnValueChange()
        {
            #region Si le controle est filtré par un autre

            // Non-filter branch: the base notification runs first, then each child has its related
            // item selected.
            if (!IsFilterControl)
            {
                base.OnValueChange();

                try
                {
                    var valueToFilter = BindingValue.SelectedItem;
                    if (valueToFilter != null)
                    {
                        foreach (ComboBoxControl child in FilterControl)
                        {
                            Type generic = (ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) != null) ? ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) : typeof(workEntities);
                            // The child type here comes from this control's link table, while the
                            // filter branch below uses each child's own link table.
                            Type childType = ReflectionAPI.getTypeFromAssembly(PDicoChamp.RefTableLiaison, true);
                            ReflectionAPI.invokeMethod(this, "refreshDataChild", BindingFlags.Public | BindingFlags.Instance,
                                                new object[] { generic, childType }, new object[] { child, valueToFilter });
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            #endregion
            #region Si le controle est lui une source de filtre

            // This branch does not call base.OnValueChange.
            if (IsFilterControl)
            {
                var valueToFilter = BindingValue.SelectedItem;
                if (valueToFilter != null)
                {
                    foreach (ComboBoxControl child in FilterControl)
                    {
                        Type generic = (ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) != null) ? ReflectionAPI.getTypeFromAssembly(PDicoChamp.PDicoTable.DonneeLourde) : typeof(workEntities);
                        Type childType = ReflectionAPI.getTypeFromAssembly(child.PDicoChamp.RefTableLiaison, true);
                        // Reloads each child's items, restricted to rows related to the selected
                        // item.
                        ReflectionAPI.invokeMethod(this, "refreshDataWithFilters", BindingFlags.Public | BindingFlags.Instance,
                                            new object[] { generic, childType }, new object[] { child, valueToFilter });
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// refresh data from parent with equel filter
        /// </summary>
        /// <typeparam name="TDbContext">Context</typeparam>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="childItems">Control a remplir</param>
        /// <param name="value">Valeur du parent filtre</param>
        public void refreshDataChild<TDbContext, T>(ComboBoxControl childItems, object value)
            where TDbContext : DbContext, new()
            where T : class
        {
            // Looks for the property on the selected parent object whose name equals the child's
            // BindingName. If that property's value is non-null, it becomes the child's selection;
            // otherwise the child's selection is left unchanged.
            try
            {
                var parentProperties = value.GetType().GetProperties();
                foreach (var prop in parentProperties)
                {
                    // On recupère la property de l'object parent pour récupérer l'object enfant afin de remplir le control
                    if (prop.Name == childItems.BindingName)
                    {
                        var result = prop.GetValue(value);
                        if (result != null)
                        {

                            childItems.BindingValue.SelectedItem = result;
                        }

                        // Only the first property with a matching name is used.
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Récupère a filtrer dynamiquement les comboboxs suivant les élements parents via la methode selectorObjectByT à utiliser dans la création
        /// des class CUID
        /// </summary>
        /// <typeparam name="TDbContext"></typeparam>
        /// <typeparam name="T"> le type du parent pour lsa création de l'expression   </typeparam>
        /// <param name="childItems">le controle parent</param>
        /// <param name="value">l'objet lui meme</param>
        public void refreshDataWithFilters<TDbContext, T>(ComboBoxControl childItems, object value)
            where TDbContext : DbContext, new()
            where T : class
        {
            var reflectionSelectors = new List<ReflectionSelector>();

            // Every condition uses the same value: the parent's property named by the child's
            // RefChampLiaison. Each ColTabSelector column is compared against that value.
            childItems.ColTabsSelector.ForEach(w => reflectionSelectors.Add(new ReflectionSelector()
            {
                Key = w.Column,
                TypeOfExpression = "Equal",
                Value = value.GetType().GetProperty(childItems.PDicoChamp.RefChampLiaison).GetValue(value)
            }));

            var expression = ReflectionAPI.selectorObjectByT<T>(reflectionSelectors);

            var storesChild = Repo<TDbContext, T>.findElementsEnd(expression);

            // Replaces the child's items; any previous list is discarded.
            childItems.BindingValue.ItemsSource = storesChild;
        }


        /// <summary>
        /// Deal with refresh data on dropdown opened
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BindingValue_DropDownOpened(object sender, EventArgs e)
        {
            // Reloads the items only when Fenetre.SavedFrame is true. The result is not needed
            // because the box is updated in place.
            if (Fenetre.SavedFrame)
            {
                MethodInfo method = this.GetType().GetMethod("fillDataOnControl");
                MethodInfo generic = method.MakeGenericMethod(GenericContext, GenericType);
                var result = generic.Invoke(this, new object[] { BindingValue, BindingName, PChamp.PDicoChamp });
            }
        }

        #endregion


        #region FILTEREDCOMBOBOX
        /// <summary>
        /// Method added for a combobox-searchable feature
        /// Gere les changement lors de l'utilisation de la touche entrée lors de la recherche dans une combobox
        /// NE PAS UTILISER POUR LES EVENEMENTS DE LA COMBOBOX
        /// </summary>
        /// <param name="sender">FilteredcomboBox sender or not</param>
        /// <param name="e">PreviewKeyDownEventArgs </param>
        private void BindingValue_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is FilteredComboBox)
            {
                if ((sender as FilteredComboBox).EditableTextBox != null)
                {
                    // Up and Down are skipped so arrow navigation does not refilter. Tab and
                    // Return clear the filter. Any other key refilters only if the text changed
                    // since PreviewKeyDown recorded oldFilter.
                    switch (e.Key)
                    {
                        case Key.Up:
                        case Key.Down:
                            break;

                        case Key.Tab:
                        case Key.Return:
                            BindingValue.ClearFilter();
                            break;

                        default:
                            if (BindingValue.Text != BindingValue.oldFilter)
                            {
                                // The typed text is saved and put back because refreshing the
                                // filter may replace Text.
                                var text = BindingValue.Text;
                                BindingValue.RefreshFilter();
                                BindingValue.Text = text;
                                // If the selected item's text no longer matches what was typed,
                                // the selection is dropped and the typed text is restored.
                                if (BindingValue.SelectedIndex != -1 && BindingValue.Text != BindingValue.Items[BindingValue.SelectedIndex].ToString())
                                {
                                    BindingValue.SelectedIndex = -1;
                                    BindingValue.Text = text;
                                }
                                // The list is opened after filtering and the caret is moved to the
                                // end of the text, so typing continues.
                                BindingValue.IsDropDownOpen = true;
                                (sender as FilteredComboBox).EditableTextBox.SelectionStart = Int32.MaxValue;
                            }
                            // The last typed filter is remembered so Escape can restore it.
                            BindingValue.currentFilter = BindingValue.Text;
                            base.OnKeyUp(e);
                            break;
                    }
                }
            }
        }

        private void BindingValue_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewLostKeyboardFocus(e);
        }

        /// <summary>
        /// Method added for a combobox-searchable feature
        /// Gere les changement lors de l'utilisation de la touche entrée lors de la recherche dans une combobox
        /// NE PAS UTILISER POUR LES EVENEMENTS DE LA COMBOBOX
        /// </summary>
        /// <param name="sender">FilteredcomboBox sender or not</param>
        /// <param name="e">PreviewKeyDownEventArgs </param>
        private void BindingValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is FilteredComboBox)
            {
                // Tab and Return close the list. Escape closes it, drops the selection and
                // restores the last typed filter. Down opens the list.
                switch (e.Key)
                {
                    case Key.Tab:
                    case Key.Return:
                        BindingValue.IsDropDownOpen = false;
                        break;

                    case Key.Escape:
                        BindingValue.IsDropDownOpen = false;
                        BindingValue.SelectedIndex = -1;
                        BindingValue.Text = BindingValue.currentFilter;
                        break;

                    default:
                        if (e.Key == Key.Down)
                            BindingValue.IsDropDownOpen = true;
                        base.OnPreviewKeyDown(e);
                        break;
                }
                // Recorded after each key so the following KeyUp can tell whether the text
                // changed.
                BindingValue.oldFilter = BindingValue.Text;
            }
        }

        private void BindingValue_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }
        #endregion
    }
}
