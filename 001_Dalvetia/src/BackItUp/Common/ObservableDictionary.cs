using System.Collections.Generic;
using System.Collections.Specialized;

namespace BackItUp.Common
{
    /// <summary>
    /// A dictionary that tells its listeners when entries are added, replaced or removed.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, INotifyCollectionChanged
    {
        /// <summary>Raised after the entries changed.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>The value of key; setting it adds or replaces the entry.</summary>
        public new TValue this[TKey key]
        {
            get { return base[key]; }
            set
            {
                base[key] = value;
                OnCollectionChanged();
            }
        }

        /// <summary>Adds an entry.</summary>
        public new void Add(TKey key, TValue value)
        {
            base.Add(key, value);
            OnCollectionChanged();
        }

        /// <summary>Removes the entry of key; false when there is none.</summary>
        public new bool Remove(TKey key)
        {
            bool isRemoved = base.Remove(key);
            if (isRemoved)
            {
                OnCollectionChanged();
            }
            return isRemoved;
        }

        /// <summary>Removes all the entries.</summary>
        public new void Clear()
        {
            base.Clear();
            OnCollectionChanged();
        }

        private void OnCollectionChanged()
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
