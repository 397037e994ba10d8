using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Dalvetia.Dashboard.Utils
{
    /// <summary>
    /// A collection that views bind to: it tells of its changes on the synchronization context it
    /// was made on (the UI thread in the dashboard), so it may be changed from other threads.
    /// </summary>
    public class BindableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        /// <summary>
        /// Raises CollectionChanged on the creating context.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            Notify(() => base.OnCollectionChanged(e));
        }

        /// <summary>
        /// Raises PropertyChanged on the creating context.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            Notify(() => base.OnPropertyChanged(e));
        }

        private void Notify(System.Action raise)
        {
            if (_context == null || _context == SynchronizationContext.Current)
            {
                raise();
            }
            else
            {
                _context.Send(state => raise(), null);
            }
        }
    }
}
