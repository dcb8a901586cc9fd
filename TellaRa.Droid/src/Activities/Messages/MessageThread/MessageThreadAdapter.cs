/*
 * Feeds a message thread's RecyclerView from the parent fragment's MessageListViewModel.Messages.
 * That list is read on every call rather than copied, so the adapter must be notified whenever the
 * list changes. OnBindViewHolder picks by MessageType between a normal message, a forward or reply
 * system line, a recipients-change line, or other info, and in export mode marks rows selected for
 * document export. Taps toggle that selection through ExportMessageToDocViewModel, while the
 * forward and seen-by callbacks given to each holder call back into the fragment.
 * MessageThreadDataAdapterObserver scrolls to newly inserted messages when the user was already at
 * the end of the list.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.Droid.Activities.Messages.MessageThread
{
	public class MessageThreadAdapter : RecyclerView.Adapter
	{
        /// <summary>
        /// These colors are resolved once in the constructor from the fragment's Activity, so the
        /// fragment must be attached when the adapter is built.
        /// </summary>
        public Color ColorMe;
		public Color ColorTimestampOther;
		public Color ColorOther;
		public Color ColorBackgroundThem;
		public Color ColorBackgroundMe;

        private readonly MessageThreadFragment _parentFragment;      
		private readonly MessageCellContentHelper _messageCellContentHelper;
		private readonly ThreadSubscriptionInfoViewModel _threadSubscription;

		/// <summary>
		/// Passed to each holder when it is created, so it must be assigned before the first
		/// OnCreateViewHolder. Assigning it later does not reach holders that already exist.
		/// </summary>
		public Action ReloadThreadOnTagChanged;
        private readonly bool _isShowFooter;

		public List<MessageViewModel> MessageData { get => _parentFragment.MessageListViewModel.Messages; }

		public MessageThreadAdapter(MessageThreadFragment parentFragment, ThreadSubscriptionInfoViewModel threadSubscription, bool isShowFooter)
		{
			_parentFragment = parentFragment;
			_threadSubscription = threadSubscription;

			_messageCellContentHelper = new MessageCellContentHelper();
			_isShowFooter = isShowFooter;

			ColorMe = new Color(ContextCompat.GetColor(_parentFragment.Activity, Resource.Color.colorBlack));
            ColorTimestampOther = new Color(ContextCompat.GetColor(_parentFragment.Activity, Resource.Color.colorTextExtraSmall));
			ColorOther = new Color(ContextCompat.GetColor(_parentFragment.Activity, Resource.Color.colorTextSmall));
			ColorBackgroundMe = new Color(ContextCompat.GetColor(_parentFragment.Activity, Resource.Color.colorMessageAsMe));
			ColorBackgroundThem = new Color(ContextCompat.GetColor(_parentFragment.Activity, Resource.Color.colorMessageAsOther));

			// Stable ids let RecyclerView keep holders matched to messages across data changes;
			// the ids come from GetItemId.
			HasStableIds = true;
		}


		public override long GetItemId(int position)
		{
			// The stable id is the hash code of the message Id, widened to long.
			return MessageData[position].Id.GetHashCode();
		}

		public override int ItemCount => MessageData.Count;

		/// <summary>
		/// A single instance for the whole adapter, shared by every row's forward action.
		/// </summary>
		private readonly HandlingStressClickHelper _forwardStressClickHelper = new HandlingStressClickHelper();

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MessageThreadCellContent, parent, false);
			
			MessageViewHolder messageViewHolder = new MessageViewHolder(_parentFragment, itemView, _isShowFooter, OnSeenByClicked,OnForwardClicked, ReloadThreadOnTagChanged);

			
			 // Attached once per holder. AdapterPosition is read at click time, so a recycled
			 // holder acts on its current message. A negative position (-1) means the holder has
			 // no current adapter position, so the tap is ignored.
			 itemView.Click += (a, c) =>
			{
				if (messageViewHolder.AdapterPosition < 0) return;
				OnMessageViewHolderClicked(MessageData[messageViewHolder.AdapterPosition], messageViewHolder);
			};

			// Taps on the message text get the same handling as taps on the row.
			messageViewHolder.TvMessage.Click += (a, c) =>
			{
				if (messageViewHolder.AdapterPosition < 0) return;
				OnMessageViewHolderClicked(MessageData[messageViewHolder.AdapterPosition], messageViewHolder);
			};

			return messageViewHolder;
		}

		private void OnMessageViewHolderClicked(MessageViewModel message, MessageViewHolder messageViewHolder)
		{
			// System and info rows ignore taps.
			if (!message.IsMessage) return;
			
			if (_parentFragment.MessageListViewModel.ExportMessageToDocViewModel.ShouldShowSelectingForEachMessage)
			{
				if (messageViewHolder == null) return;
				
				// Only rows whose author image is visible can be selected; a null AuthorImage
				// counts as hidden.
				if (!(messageViewHolder.AuthorImage?.IsVisible() ?? false)) return;
				
				_parentFragment.MessageListViewModel.ExportMessageToDocViewModel.SelectMessage(message.Id);
				// Only this row's selection styling is refreshed after the toggle, not the whole
				// row. The fragment then updates its export controls.
				messageViewHolder.SetSelectStatusOfExportingDocument(message, _threadSubscription, _parentFragment.MessageListViewModel.ExportMessageToDocViewModel.IsSelectingForMessageId(message.Id));
				_parentFragment.SetVisibilityForExportDocument();
			}
		}
		
		private void OnForwardClicked(int position)
		{
			_forwardStressClickHelper.Run(() =>
			{
				// The position passed in by the holder is read inside Run, when the helper
				// executes the action.
				MessageViewModel messageToForward = MessageData[position];
				_parentFragment.RespondToSingleMessage(messageToForward);
			}   
			);
		}
		
		public bool OnSeenByClicked(int position)
		{
			// go to the following cell (i.e. the Footer) - to see the Seen By data
			_parentFragment.ThreadRecycler.SmoothScrollToPosition(position + 1);
			return true;
        }

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			MessageViewHolder mHolder = holder as MessageViewHolder;
			MessageViewModel message = MessageData[position];
			
			// HTML is stripped so the row's content description holds plain text.
			mHolder.LlMessage.ContentDescription = HtmlUtils.StripHtml(message.DisplayText);
			
			// Reset first because a recycled holder may have shown a different kind of row before.
			mHolder.ResetViewsVisibility();
			
			if (message.IsMessage)
			{
				mHolder.SetMessage(
					message,
					_threadSubscription,
					_messageCellContentHelper,
					this,
					!_parentFragment.MessageListViewModel.ExportMessageToDocViewModel.ShouldShowSelectingForEachMessage,
					_parentFragment.MessageListViewModel.ExportMessageToDocViewModel.IsSelectingForMessageId(message.Id)
				);
				
				mHolder.SetCanReplySingleMessage(message, _parentFragment.MessageListViewModel.ThreadSubscriptionInfo);
				
				if (_parentFragment.MessageListViewModel.ExportMessageToDocViewModel.ShouldShowSelectingForEachMessage)
				{
					mHolder.SetSelectStatusOfExportingDocument(message, _threadSubscription, _parentFragment.MessageListViewModel.ExportMessageToDocViewModel.IsSelectingForMessageId(message.Id));
				}

				if (message.MessageType == MessageType.MessageDeleted)
				{
					mHolder.StyleAsDeletedMessage();
				}
				
				message.CellCreated(mHolder, _threadSubscription.ThreadId, _threadSubscription.BundleId);
			}
			else if (message.MessageType == MessageType.SystemForward || message.MessageType == MessageType.SystemForwardSingleMessage || message.MessageType == MessageType.SystemReply)
			{
				mHolder.SetSystemForwardOrSystemReply(message);
				// Both system branches return early, so FirstCellLoaded is cleared only when
				// position 0 is a message or info row.
				return;
			}
			else if (message.MessageType == MessageType.RecipientsAdded || message.MessageType == MessageType.RecipientsRemoved)
			{
				mHolder.SetSystemRecipientsAddedOrRemoved(message);
				return;
			}
			else
			{
				mHolder.SetMessageInfo(message);
			}
			
			// For example, binding a normal message at position 0 sets FirstCellLoaded to false; a
			// system forward at position 0 leaves it unchanged.
			if (position == 0)
				_parentFragment.FirstCellLoaded = false;
		}
		
		public void SetSeenByProperties(ThreadSubscriptionInfoViewModel threadSubscriptionInfoViewModel)
		{
			// Hands the current message list and the given subscription info to the helper shared
			// by every bound message.
			_messageCellContentHelper.SetProperties(MessageData, threadSubscriptionInfoViewModel);
		}
	}

	public class MessageThreadDataAdapterObserver : RecyclerView.AdapterDataObserver
	{
		RecyclerView _recyclerView;
		MessageThreadAdapter _adapter;
		CustomViews.OutOfBoundCatchingLinearLayoutManager _layoutManager;

		public MessageThreadDataAdapterObserver(RecyclerView recyclerView)
		{
			_recyclerView = recyclerView;
			// Both casts yield null if the RecyclerView has a different adapter or layout manager
			// type. The observer must therefore be built after both are set.
			_adapter = recyclerView.GetAdapter() as MessageThreadAdapter;
			_layoutManager = recyclerView.GetLayoutManager() as CustomViews.OutOfBoundCatchingLinearLayoutManager;
		}
		public override void OnItemRangeInserted(int positionStart, int itemCount)
		{
			base.OnItemRangeInserted(positionStart, itemCount);


			// This runs after the insertion, so the count already includes the new items.
			int itemCountOld = _adapter.ItemCount;

			var lastVisiblePosition = _layoutManager.FindLastVisibleItemPosition();

			// && binds tighter than ||. For example, with 10 messages and 1 inserted at 10, the
			// count is 11 and 10 >= 10; if the last visible row is 9, the list scrolls to 10. A
			// last visible position of -1, meaning nothing is visible, always scrolls.
			bool isAutoScroll = lastVisiblePosition == -1 ||
				positionStart >= itemCountOld - 1 && lastVisiblePosition == positionStart - 1;

			if (isAutoScroll)
			{
				_recyclerView.ScrollToPosition(positionStart);
			}
		}
	}

}
