/*
 * A ComboBox that hides items not containing the typed text, compared case-insensitively against
 * the property named by DisplayMemberPath. When ItemsSource changes, FilterItem is attached to the
 * default collection view of the new source and detached from the old one, and the item type is
 * read from the source's generic argument. Filtering applies only while nothing is selected.
 * RefreshFilter re-runs the view at most about once per second and turns a burst of calls into one
 * delayed refresh on the UI thread.
 */
using EvbeRel.API;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;

namespace EvbeRel.InputControls
{
    public class FilteredComboBox : ComboBox
    {
        /// <summary>
        /// NbEltTotal and indexEltEnCours count the items accepted while nothing is selected, and
        /// RefreshFilter resets them to zero before each refresh.
        /// </summary>
        public int NbEltTotal = 0;
        public int indexDepartElt = 0;
        public int indexEltEnCours = 0;

        public string oldFilter = string.Empty;
        public string currentFilter = string.Empty;

        /// <summary>
        /// GenericType is the element type used to find DisplayMemberPath by reflection. It is set
        /// once, so a later source with another item type keeps the first type.
        /// </summary>
        public Type GenericType = null;
        /// <summary>
        /// Starting at MinValue makes the first RefreshFilter call refresh at once.
        /// </summary>
        private DateTime LastRefresh = DateTime.MinValue;

        /// <summary>
        /// RefreshInWait is true while a delayed refresh is pending, so further calls in that
        /// second do not start more tasks.
        /// </summary>
        private bool RefreshInWait = false;
        /// <summary>
        /// nbEltDejaAffiche counts every accepted item, including those accepted while an item is
        /// selected.
        /// </summary>
        private int nbEltDejaAffiche = 0;

        public TextBox EditableTextBox
        {
            get
            {
                // The text box is looked up on each access, so this returns null before the
                // template is applied or when the template has no such part.
                return GetTemplateChild("PART_EditableTextBox") as TextBox;
            }
        }
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (newValue != null)
            {
                // GetDefaultView returns the same view for the same collection, so other controls
                // bound to that collection see this filter too.
                ICollectionView view = CollectionViewSource.GetDefaultView(newValue);
                if (view != null)
                    view.Filter = view.Filter += FilterItem;
                if (GenericType == null && newValue != null)
                {
                    try
                    {
                        // A List<T> gives T directly. A non-generic type falls back to its base
                        // type's arguments, for example a class derived from
                        // ObservableCollection<T>. If neither has any, indexing l[0] throws, the
                        // message is written to the console, and GenericType stays null, which
                        // turns off text matching.
                        var l = newValue.GetType().GetGenericArguments();
                        if (l == null || l.Length == 0)
                        {
                            l = newValue.GetType().BaseType.GetGenericArguments();
                        }
                        if (l != null)
                        {
                            Type t = l[0];
                            GenericType = t;
                        }
                    }
                    catch (Exception z)
                    {
                        Console.WriteLine(z.Message);
                    }
                }
            }

            if (oldValue != null)
            {
                ICollectionView view = CollectionViewSource.GetDefaultView(oldValue);
                if (view != null)
                    view.Filter = view.Filter -= FilterItem;
            }

            base.OnItemsSourceChanged(oldValue, newValue);
        }
        public void RefreshFilter()
        {
            // For example, with calls at 0 s, 0.3 s and 0.6 s, the first call refreshes, the
            // second starts a task that sleeps one second, and the third does nothing. At about
            // 1.3 s the task calls back, more than a second has passed, so it refreshes.
            if ((DateTime.Now - LastRefresh).TotalSeconds > 1)
            {
                LastRefresh = DateTime.Now;
                if (ItemsSource == null)
                    return;
                var view = CollectionViewSource.GetDefaultView(ItemsSource);
                nbEltDejaAffiche = 0;
                NbEltTotal = 0;
                indexEltEnCours = 0;
                // Refresh runs FilterItem again on every item of the source.
                view.Refresh();
            }else if(!RefreshInWait)
            {
                RefreshInWait = true;
                // The sleep runs on a thread-pool thread, so the UI stays responsive while the
                // refresh waits.
                Task t = new Task(()=> {
                    System.Threading.Thread.Sleep(1000);
                    RefreshInWait = false;
                    // Invoke moves the call onto the UI thread, which owns the view, before it
                    // refreshes.
                    this.Dispatcher.Invoke(() =>
                    {
                        if (this.Dispatcher.CheckAccess())
                        {
                            RefreshFilter();
                        }
                    });
                    });
                t.Start();
            }
        }
        public void ClearFilter()
        {
            // Because of the throttle, a clear made within a second of the last refresh takes
            // effect only after the delay.
            RefreshFilter();
        }

        public static int MaxElements = 100;
        private bool FilterItem(object value)
        {
            bool elementValide = true;
            try
            {
                // Null items are always hidden.
                if (value == null) return false;
                // While an item is selected, every non-null item passes, so the full list stays
                // visible.
                if (this.SelectedItem == null)
                {
                    if (EditableTextBox != null)
                    {
                        if (EditableTextBox.Text.Length > 0)
                        {
                            if (GenericType != null)
                            {
                                PropertyInfo p = GenericType.GetProperty(this.DisplayMemberPath);
                                var myValue = p.GetValue(value);
                                // Both sides are lower-cased, so the typed text "ab" matches
                                // "Abc". If the property value is null, or DisplayMemberPath names
                                // no property, the exception is swallowed and the item stays
                                // visible.
                                if (!myValue.ToString().ToLower().Contains(EditableTextBox.Text.ToLower()))
                                    elementValide = false;
                            }
                        }
                    }

                    if (elementValide)
                    {
                        indexEltEnCours++;
                        NbEltTotal++;
                    }
                }
            }
            catch (Exception )
            {
            }
            if (elementValide)
                nbEltDejaAffiche++;
            return elementValide;
        }
    }
}
