using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace AppService.Core
{
    /// <summary>
    /// An ObservableCollection that may be changed from worker threads: its change events are
    /// raised on the UI thread.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        public AsyncObservableCollection()
        {
        }

        public AsyncObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            Execute.OnUIThread(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            Execute.OnUIThread(() => base.OnPropertyChanged(e));
        }
    }
}
