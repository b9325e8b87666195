/*
 * Holds the state shared by every search bar, so views and other view models can use a bar without
 * knowing its record type. This covers the popup and its arrow, the label, the typed value, the
 * read-only and focus flags, the related columns and the editable items. Subclasses provide
 * getData, the ItemT accessors, ClearItem and ValidControl. The filter helpers forward, through
 * dynamic dispatch, to the generic subclass. The static factories create the single-record and
 * multi-record bars. ItemEditViewModel describes one editable column copied from the chosen
 * record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using EvbeRel.API;
using EvbeRel.MVVM;
using EvbeRel.ViewModels;

namespace PW.Frames.LorriraFramesViewModel
{
    /// <summary>
    /// Base non générique des barres de recherche d'un fichier (une fiche, ou plusieurs pour MultiSearchBarViewModel)
    /// </summary>
    public abstract class ISearchBarViewModel : Notify
    {
        private static PRessourceViewModel _Valider, _Annuler;
        /// <summary>
        /// Each resource is fetched on first read and cached in a static field for all bars; a null
        /// result is fetched again on the next read.
        /// </summary>
        public static PRessourceViewModel Valider => _Valider ?? (_Valider = PRessourceAPI.getRessource("BPValider"));
        public static PRessourceViewModel Annuler => _Annuler ?? (_Annuler = PRessourceAPI.getRessource("BPAnnuler"));

        public const string ARROWDOWN = "▼";
        public const string ARROWUP = "▲";

        public event PropertyChangedEventHandler ItemChanged;

        private bool _PopOpen;
        private string _Valeur;
        private string _Libelle;
        private object _BindingObjectValue;
        private bool _IsNotReadOnly = true;
        private bool _IsFocused;
        private PRessourceViewModel _IconeTable;
        private ObservableCollection<ItemEditViewModel> _ItemsEditViewModel;
        private StackPanel _StackPanel;
        private bool _JustObject;
        private bool _FullObject;
        private bool _ReferenceOrValue;
        private string _Arrow = ARROWDOWN;

        public Type TypeOfT { get; protected set; }
        public int Ordre { get; set; }
        public PropertyInfo Property { get; protected set; }
        public EvbeRel.Param.PDicoChamp PDicoChamp { get; protected set; }
        public string DisplayColumn { get; protected set; }
        public string ReferenceColumn { get; protected set; }
        public List<string> UnderSearchBar { get; set; }
        public List<Tuple<string, string>> UnderIsSingleSearchBar { get; set; }
        public bool ChangingBySelection { get; set; }
        public bool Command { get; set; }
        public PaginationViewModel PaginationBase { get; set; }

        public ICommand OpenPopup { get; set; }
        public ICommand SelectionOverCommand { get; set; }
        public ICommand SelectionChangeCommand { get; set; }
        public ICommand ClearItemT { get; set; }
        public ICommand LostFocus { get; set; }
        public ICommand Return { get; set; }
        public ICommand Left { get; set; }
        public ICommand Right { get; set; }

        public string Arrow { get => _Arrow; set { _Arrow = value; Raise(nameof(Arrow)); } }
        public PRessourceViewModel IconeTable { get => _IconeTable; set { _IconeTable = value; Raise(nameof(IconeTable)); } }
        public string Libelle { get => _Libelle; set { _Libelle = value; Raise(nameof(Libelle)); } }
        /// <summary>
        /// Opening shows ▲ and closing shows ▼ before the popup state is raised.
        /// </summary>
        public bool PopOpen { get => _PopOpen; set { _PopOpen = value; Arrow = value ? ARROWUP : ARROWDOWN; Raise(nameof(PopOpen)); } }
        public string Valeur { get => _Valeur; set { _Valeur = value; Raise(nameof(Valeur)); } }
        public object BindingObjectValue
        {
            get => _BindingObjectValue;
            set
            {
                _BindingObjectValue = value;
                Raise(nameof(BindingObjectValue));
                // When the bar works on the bare object and the change does not come from a
                // selection, typing opens the popup and loads matching data. Selection code sets
                // ChangingBySelection so that writing the chosen value does not reopen the popup.
                // ValidControl runs in every case.
                if (!ChangingBySelection && JustObject)
                {
                    PopOpen = true;
                    getData();
                }
                ValidControl();
            }
        }
        public virtual dynamic BindingValue { get; set; }
        /// <summary>
        /// The base implementation returns null and ignores sets; subclasses give ItemT its
        /// meaning.
        /// </summary>
        public object ItemT { get => GetItemT(); set => SetItemT(value); }
        public bool IsNotReadOnly { get => _IsNotReadOnly; set { _IsNotReadOnly = value; Raise(nameof(IsNotReadOnly)); } }
        public bool IsFocused { get => _IsFocused; set { _IsFocused = value; Raise(nameof(IsFocused)); } }
        public bool JustObject { get => _JustObject; set { _JustObject = value; Raise(nameof(JustObject)); } }
        public bool FullObject { get => _FullObject; set { _FullObject = value; Raise(nameof(FullObject)); } }
        public bool ReferenceOrValue { get => _ReferenceOrValue; set { _ReferenceOrValue = value; Raise(nameof(ReferenceOrValue)); } }
        public ObservableCollection<ItemEditViewModel> ItemsEditViewModel { get => _ItemsEditViewModel; set { _ItemsEditViewModel = value; Raise(nameof(ItemsEditViewModel)); } }
        public StackPanel StackPanel { get => _StackPanel; set { _StackPanel = value; Raise(nameof(StackPanel)); } }

        protected virtual object GetItemT() => null;
        protected virtual void SetItemT(object value) { }

        // filtres des fichiers liés : ceux de ISearchBarViewModel<T>, appelés sur la barre sans connaître T
        public object CreateListeOfT() => ((dynamic)this).CreateListeOfT();
        /// <summary>
        /// Dynamic dispatch picks the overload on the runtime type of both the bar and the
        /// elements.
        /// </summary>
        public void AddOrUpdateRelatedTableFilter(string relatedTable, object elements) => ((dynamic)this).AddOrUpdateRelatedTableFilter(relatedTable, (dynamic)elements);
        public void RemoveRelatedTableFilter(string relatedTable) => ((dynamic)this).RemoveRelatedTableFilter(relatedTable);

        public abstract void getData(PaginationViewModel pagination = null);

        public virtual void ClearItem() { }

        public virtual void ValidControl() { }

        public void RaiseItem()
        {
            // The event names ItemT, whatever changed, so handlers read ItemT again, as the tare
            // screen does.
            ItemChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemT)));
        }

        public void LeftRightPosition(TextBox textBox, int textLength, int pm)
        {
            // The caret is clamped to the range 0 to textLength: caret 0 with pm -1 stays 0, caret
            // 5 of length 5 with pm +1 stays 5, caret 3 with pm -1 goes to 2.
            int position = textBox.CaretIndex + pm;
            textBox.CaretIndex = position < 0 ? 0 : position > textLength ? textLength : position;
        }

        /// <summary>
        /// The column name, order and extra filter are passed unchanged to the constructor.
        /// </summary>
        public static SearchBarViewModel<T> NewSearchBarViewModel<T>(string colName, int ordre = 0, Expression<Func<T, bool>> supExpression = null) where T : class
        {
            return new SearchBarViewModel<T>(colName, ordre, supExpression);
        }

        public static MultiSearchBarViewModel<T> NewMultiSearchBarViewModel<T>(string colName, int ordre = 0, Expression<Func<T, bool>> supExpression = null) where T : class
        {
            return new MultiSearchBarViewModel<T>(colName, ordre, supExpression);
        }
    }

    public enum ActionItemT
    {
        Add,
        Remove,
    }

    /// <summary>
    /// Une colonne du mouvement reprise de la fiche choisie, modifiable dans la barre de recherche (FullObject)
    /// </summary>
    public class ItemEditViewModel : Notify
    {
        private string _Valeur;
        /// <summary>
        /// Items start enabled.
        /// </summary>
        private bool _IsEnabled = true;

        public string Libelle { get; set; }
        public ISearchBarViewModel SearchBarViewModel { get; set; }
        public int LongueurMax { get; set; }
        public string NomColonne { get; set; }
        public PropertyInfo PropertyTInfo { get; set; }
        public PropertyInfo PropertyColumnInfo { get; set; }
        public string Valeur { get => _Valeur; set { _Valeur = value; Raise(nameof(Valeur)); } }
        public bool IsEnabled { get => _IsEnabled; set { _IsEnabled = value; Raise(nameof(IsEnabled)); } }
    }
}
