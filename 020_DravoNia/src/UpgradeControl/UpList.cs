/*
 * An observable collection that runs inserts and clears synchronously on the WPF application's
 * dispatcher, so bound views are updated on the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace DravoNia.UpgradeControl
{
    public class UpList<T> : ObservableCollection<T>
    {
        private Dispatcher Dispatcher { get; set; }
        private Action<Action> DInvoke { get; set; }
        public UpList()
        {
            // Requires Application.Current to exist when the list is built, otherwise this throws.
            Dispatcher = System.Windows.Application.Current.Dispatcher;
            DInvoke = (act)=> { Dispatcher.Invoke(act); };
        }
        public void DispatchInsert(int index, T item) => DInvoke(() => { Insert(index, item); });
        public void DispatchClear() => DInvoke(() => { Clear(); });

    }
}
