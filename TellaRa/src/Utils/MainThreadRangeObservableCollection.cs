/*
 * An observable range collection whose changes are posted to the MAUI main thread, so bindings
 * receive change notifications on the UI thread. Most overrides queue the base operation with
 * BeginInvokeOnMainThread and return before it runs, so the contents and Count the caller sees lag
 * until the queued work executes, in posting order. The synchronous RemoveAll overloads throw;
 * callers use RemoveAllAsync instead, which awaits the main-thread run and returns the base
 * result.
 */
using Microsoft.Maui.ApplicationModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TellaRa.Utils
{
	public class MainThreadRangeObservableCollection<T> : RangeObservableCollection<T>
	{
		public MainThreadRangeObservableCollection()
		{
		}

		public MainThreadRangeObservableCollection(IEnumerable<T> collection) : base(collection)
		{
		}

		public MainThreadRangeObservableCollection(List<T> list) : base(list)
		{
		}

		public override int RemoveAll(Predicate<T> match)
		{
			throw new NotImplementedException("Remove item 1 by 1 with Collection.Remove()");
		}

		public override int RemoveAll(int index, int count, Predicate<T> match)
		{
			throw new NotImplementedException("Remove item 1 by 1 with Collection.Remove()");
		}

		public async Task<int> RemoveAllAsync(Predicate<T> match)
		{
			int result = -1;
			// Awaiting the main-thread invocation ensures result has been assigned before it is
			// returned.
			await MainThread.InvokeOnMainThreadAsync(() =>
			{
				result = base.RemoveAll(match);
			});
			return result;
		}

		public async Task<int> RemoveAllAsync(int index, int count, Predicate<T> match)
		{
			int result = -1;
			await MainThread.InvokeOnMainThreadAsync(() =>
			{
				result = base.RemoveAll(index, count, match);
			});
			return result;
		}

		protected override void ClearItems()
		{
			MainThread.BeginInvokeOnMainThread(base.ClearItems);
		}

		public override void AddRange(IEnumerable<T> collection)
		{
			MainThread.BeginInvokeOnMainThread(() => base.AddRange(collection));
		}

		public override void InsertRange(int index, IEnumerable<T> collection)
		{
			MainThread.BeginInvokeOnMainThread(() => base.InsertRange(index, collection));
		}

		protected override void InsertItem(int index, T item)
		{
			bool append = index == Count;
			// Whether this is an append is decided now, but the position is read when the work
			// runs: with Count 3 and an insert at 3, an AddRange of two posted earlier makes the
			// item land at index 5, still at the end.
			MainThread.BeginInvokeOnMainThread(() => base.InsertItem(append ? Count : index, item));
		}

		protected override void RemoveItem(int index)
		{
			// The index is of the state the caller sees; work posted before may have moved the item.
			T item = this[index];
			MainThread.BeginInvokeOnMainThread(() =>
			{
				// If work posted earlier already removed the item, IndexOf returns -1 and nothing
				// is removed.
				int current = IndexOf(item);
				if (current >= 0)
					base.RemoveItem(current);
			});
		}

		public override void RemoveRange(IEnumerable<T> collection)
		{
			MainThread.BeginInvokeOnMainThread(() => base.RemoveRange(collection));
		}

		public override void RemoveRange(int index, int count)
		{
			MainThread.BeginInvokeOnMainThread(() => base.RemoveRange(index, count));
		}

		public override void ReplaceRange(IEnumerable<T> collection)
		{
			MainThread.BeginInvokeOnMainThread(() => base.ReplaceRange(collection));
		}

		public override void ReplaceRange(int index, int count, IEnumerable<T> collection)
		{
			MainThread.BeginInvokeOnMainThread(() => base.ReplaceRange(index, count, collection));
		}

		protected override void MoveItem(int oldIndex, int newIndex)
		{
			MainThread.BeginInvokeOnMainThread(() => base.MoveItem(oldIndex, newIndex));
		}

		protected override void SetItem(int index, T item)
		{
			MainThread.BeginInvokeOnMainThread(() => base.SetItem(index, item));
		}
	}
}
