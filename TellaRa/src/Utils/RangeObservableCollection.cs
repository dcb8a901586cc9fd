using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace TellaRa.Utils
{
    /// <summary>
    /// An ObservableCollection whose range operations change all items at once and then tell the
    /// list views once, with a single Reset, instead of once per item.
    /// </summary>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        public RangeObservableCollection()
        {
        }

        public RangeObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public RangeObservableCollection(List<T> list) : base(list)
        {
        }

        public virtual void AddRange(IEnumerable<T> collection)
        {
            InsertRange(Count, collection);
        }

        public virtual void InsertRange(int index, IEnumerable<T> collection)
        {
            var items = collection?.ToList() ?? new List<T>();
            if (items.Count == 0)
            {
                return;
            }

            CheckReentrancy();
            for (var i = 0; i < items.Count; i++)
            {
                Items.Insert(index + i, items[i]);
            }
            NotifyReset();
        }

        public virtual void RemoveRange(IEnumerable<T> collection)
        {
            var items = collection?.ToList() ?? new List<T>();
            CheckReentrancy();
            var removed = items.Count(item => Items.Remove(item));
            if (removed > 0)
            {
                NotifyReset();
            }
        }

        public virtual void RemoveRange(int index, int count)
        {
            if (count <= 0)
            {
                return;
            }

            CheckReentrancy();
            for (var i = 0; i < count; i++)
            {
                Items.RemoveAt(index);
            }
            NotifyReset();
        }

        /// <summary>
        /// Replaces the whole content with the given items.
        /// </summary>
        public virtual void ReplaceRange(IEnumerable<T> collection)
        {
            ReplaceRange(0, Count, collection);
        }

        /// <summary>
        /// Replaces count items from index with the given items.
        /// </summary>
        public virtual void ReplaceRange(int index, int count, IEnumerable<T> collection)
        {
            var items = collection?.ToList() ?? new List<T>();
            CheckReentrancy();
            for (var i = 0; i < count; i++)
            {
                Items.RemoveAt(index);
            }
            for (var i = 0; i < items.Count; i++)
            {
                Items.Insert(index + i, items[i]);
            }
            NotifyReset();
        }

        /// <summary>
        /// Removes every item that matches and gives how many were removed.
        /// </summary>
        public virtual int RemoveAll(Predicate<T> match)
        {
            return RemoveAll(0, Count, match);
        }

        /// <summary>
        /// Removes the matching items among count items from index.
        /// </summary>
        public virtual int RemoveAll(int index, int count, Predicate<T> match)
        {
            CheckReentrancy();
            var removed = 0;
            for (var i = index + count - 1; i >= index; i--)
            {
                if (match(Items[i]))
                {
                    Items.RemoveAt(i);
                    removed++;
                }
            }

            if (removed > 0)
            {
                NotifyReset();
            }
            return removed;
        }

        private void NotifyReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
