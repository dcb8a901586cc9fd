/*
 * Keeps a message thread list following new entries: when items are inserted, it scrolls to the
 * insertion point if nothing was visible or the last visible row sat just before an appended item.
 * The adapter and layout manager are read once here, so both must be set on the view first.
 */
using AndroidX.RecyclerView.Widget;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Activities.Messages
{
	public class MessageThreadDataAdapterObserver : RecyclerView.AdapterDataObserver
	{
		private RecyclerView _recyclerView;
		private MessageThread.MessageThreadAdapter _adapter;
		private CustomViews.OutOfBoundCatchingLinearLayoutManager _layoutManager;

		public MessageThreadDataAdapterObserver(RecyclerView recyclerView)
		{
			_recyclerView = recyclerView;
			_adapter = recyclerView.GetAdapter() as MessageThread.MessageThreadAdapter;
			_layoutManager = recyclerView.GetLayoutManager() as CustomViews.OutOfBoundCatchingLinearLayoutManager;                       
		}

		public override void OnItemRangeInserted(int positionStart, int itemCount)
		{
            base.OnItemRangeInserted(positionStart, itemCount);
			int itemCount_Adapter = _adapter.ItemCount;
			// Get last visible item on the view
			int lastVisibleItem_Layout = _layoutManager.FindLastVisibleItemPosition();

			// If lastVisibleItem_Layout == -1 ow layout is empty, so just scroll to what is inserted
			if (lastVisibleItem_Layout == -1 || (positionStart >= itemCount_Adapter - 1 && lastVisibleItem_Layout == (positionStart - 1)))
			{
				// For example, 10 items after one is appended at 9, with row 8 last visible:
				// scroll to 9.
				_recyclerView.ScrollToPosition(positionStart);
			}
		}

		public override void OnItemRangeChanged(int positionStart, int itemCount)
		{
            // Changes only pass to the base and never scroll.
            base.OnItemRangeChanged(positionStart, itemCount);
		}
	}
}
