/*
 * Turns a flat list of MessageOverviewCellData into swipeable rows for a message overview list.
 * Bundle headers, bundled child threads and regular threads each get their own view holder type.
 * GenerateView inflates rows and FillValues fills them; FillValues also asks the owning fragment
 * to load more rows when a row near the end is bound. Data is the shared state: draft binding
 * appends to it, and the mute, mark, read and delete methods change entries, rebuild each touched
 * bundle header from its remaining children and then call NotifyDataSetChanged. Row taps go
 * through RowSelected, which ticks a row in edit mode, expands a bundle, or opens a thread and
 * focuses its cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using static Android.Views.ViewGroup;
using TellaRa.ViewModels.Message;
using Android.Content;
using TellaRa.ViewModels.MessageThreads;
using System.Threading.Tasks;
using TellaRa.SQLiteData;
using TellaRa.Services.Singleton;
using TellaRa.Enums.Messages;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.Models.MessageThreads;
using Android.Widget;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Activities.Messages
{
    public class MessagesOverviewListAdapter : Com.Norderel.Swipe.Adapters.BaseSwipeAdapter
    {
        #region Variables & Constructor

        /// <summary>
        /// Source of edit-bar state, search text, refresh state and paging, and the target of
        /// selection and navigation calls.
        /// </summary>
        public readonly MessagesOverviewFragment OwnerFragment;
        private List<MessageOverviewCellData> _data = new();
        /// <summary>
        /// Every method reads Data afresh, so replacing the list through the setter takes effect on
        /// the next bind or update.
        /// </summary>
        public List<MessageOverviewCellData> Data { get => _data; set => _data = value; }
        private ListView _listView;
        private readonly MessageOverviewPageViewModel _viewModel;
        private readonly Context _context;
        /// <summary>
        /// The indentation constants are assigned as raw LeftMargin values by
        /// SetLeftMarginForReplyToCreatorBundleItems.
        /// </summary>
        private const int SecondaryBundleTypeIndentationPhone = 140;
        private const int SecondaryBundleTypeIndentationTablet = 120;
        private const int PrimaryBundleTypeIndentation = 10;
        /// <summary>
        /// One helper instance is passed to every view holder this adapter creates, so all rows
        /// share it.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        public MessagesOverviewListAdapter(Context context,
                                           ListView listView,
                                           MessageOverviewPageViewModel viewModel,
                                           MessagesOverviewFragment ownerFragment)
        {
            OwnerFragment = ownerFragment;
            _context = context;
            _viewModel = viewModel;
            _listView = listView;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Number of rows before the end at which more data is requested; with 30 rows, binding
        /// position 24 (30 - 5 - 1) triggers ShouldLoadMore.
        /// </summary>
        private const int PreLoadCount = 5;
        public override int Count => Data.Count;

        /// <summary>
        /// Rows are read straight from Data, so no Java object is exposed here.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// The id is the position itself, so a row's id changes when rows are inserted or removed
        /// above it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Rebinds a possibly recycled row view and builds a new holder on every call instead of
        /// reusing the one in Tag.
        /// </summary>
        public override async void FillValues(int position, View convertView)
        {
            var cellData = Data[position];

            MessageThreadViewHolder thread;

            // Events of the holder that owned this recycled view are detached first, so the old
            // holder stops reacting to a view that now shows another row.
            if (convertView.Tag is MessageThreadViewHolder previousThread)
            {
                previousThread.UnsetEvents();
            }

            // Cases are checked in order, so a bundle header gets the header holder whatever its
            // BundledMessageType is; any other non-regular bundled type gets the fold-out cell.
            switch (cellData)
            {
                case { IsBundledMessageHeader: true }:
                    thread = new MessageThreadViewHolderFoldOutHeaderCell(this, _stressClickHelper);
                    break;
                case { BundledMessageType: not BundledMessageType.IsRegularMessage }:
                    thread = new MessageThreadViewHolderFoldOutCell(this, _stressClickHelper);
                    break;
                default:
                    thread = new MessageThreadViewHolder(this, _stressClickHelper);
                    break;
            }

            thread.BindView(convertView);
            // Storing the holder in Tag lets the next bind of this view find it and unset its
            // events.
            convertView.Tag = thread;
            thread.ItemPosition = position;
            // Selection comes from the view model's selection state, not from the holder, so it
            // survives recycling.
            thread.IsSelected = _viewModel.CheckIfCellSelected(_data[position]);
            thread.SetData(cellData, OwnerFragment.EditBarIsOpen, _viewModel, OwnerFragment.SearchBarText);

            // Reply-to-all middle and bottom rows get the deeper indentation (140 on phone, 120 on
            // tablet), RegularMessageReply rows get 10, and all other rows get 0.
            bool isBundledMessageAndMiddleOrBottom = cellData.BundledMessageType is BundledMessageType.RegularReplyToAll or BundledMessageType.SystemMessageRepliedToAll;
            bool isReplyToCreatorBundleLeftMost = cellData.BundledMessageType == BundledMessageType.RegularMessageReply;

            SetLeftMarginForReplyToCreatorBundleItems(thread.MultiselectView,
                                                      isBundledMessageAndMiddleOrBottom,
                                                      DeviceManager.Instance.IsTablet ? SecondaryBundleTypeIndentationTablet : SecondaryBundleTypeIndentationPhone,
                                                      isReplyToCreatorBundleLeftMost ? PrimaryBundleTypeIndentation : 0);

            // The header shows its expanded state; a fold-out cell is told whether it is the only
            // row in Data carrying its BundleId.
            switch (thread)
            {
                case MessageThreadViewHolderFoldOutHeaderCell headerCell:
                    headerCell.SetUnfoldButton(cellData.isFoldOutHeaderExpanded);
                    break;
                case MessageThreadViewHolderFoldOutCell cell:
                    cell.SetFoldOutVisibility(cellData, Data.Count(x => x.BundleId == cellData.BundleId) <= 1);
                    break;
            }

            // The equality test fires only on that exact position; with fewer than six rows the
            // target is negative and no load is requested from here.
            if (position == Data.Count - PreLoadCount - 1)
            {
                await OwnerFragment.ShouldLoadMore();
            }
        }

        /// <summary>
        /// Views whose LayoutParameters are not MarginLayoutParams are left unchanged; otherwise
        /// the margin is written and the params reassigned so the view picks them up.
        /// </summary>
        private static void SetLeftMarginForReplyToCreatorBundleItems(View view, bool condition, int secondaryMessageMargin, int defaultMargin)
        {
            if (view.LayoutParameters is not MarginLayoutParams layoutParams)
            {
                return;
            }

            layoutParams.LeftMargin = condition ? secondaryMessageMargin : defaultMargin;
            view.LayoutParameters = layoutParams;
        }

        public override View GenerateView(int position, ViewGroup parent)
        {
            // Inflates with attachToRoot false, leaving it to the list to attach the row.
            return LayoutInflater.FromContext(_context)?.Inflate(Resource.Layout.MessageListViewLayout, parent, false);
        }

        public override int GetSwipeLayoutResourceId(int position)
        {
            // Tells the swipe base class which child of the row layout is the swipe layout.
            return Resource.Id.swipe;
        }

        /// <summary>
        /// Appends to Data without clearing it: thread drafts first, then the bundle headers that
        /// contain drafts, with BindDraftMessages passed as the callback used while those headers
        /// are built.
        /// </summary>
        public async Task BindThreadDraftsMessage(ISQLiteMessageThreadDraftManager dbThreadManager)
        {
            Data.AddRange(_viewModel.GetThreadDrafts().Select(x => new MessageOverviewCellData(x)).ToList());

            var bundleHeadersContainingDrafts = await _viewModel.GetBundleHeadersContainingDrafts(BindDraftMessages);

            Data.AddRange(bundleHeadersContainingDrafts);
        }

        /// <summary>
        /// Works on the given list, or on Data when none is passed; a row only takes part if its
        /// ParentObject implements ISubscriptionContainDraft.
        /// </summary>
        public void BindDraftMessages(ISQLiteMessageDraftManager dbMessageManager, List<MessageOverviewCellData> data = null)
        {
            var messageDrafts = dbMessageManager.GetMessageDrafts();

            foreach (var message in (data ?? Data).Select(x => x.ParentObject).OfType<ISubscriptionContainDraft>())
            {
                // A row with no draft for its thread in the current common inbox gets null, which
                // clears any draft it held.
                message.MessageDraft = messageDrafts.FirstOrDefault(x => x.ThreadId == message.ThreadIdForDraft && x.CommonInboxId == _viewModel.CommonInboxId);
            }
        }

        /// <summary>
        /// Sets the mute state on the given rows and their subscriptions, then rebuilds each
        /// touched bundle header.
        /// </summary>
        public void UpdateMuteThreads(IList<MessageOverviewCellData> threads, bool isMuted)
        {
            // A single expanded bundle header stands for its bundle: the action is applied to the
            // rows whose BundleId equals the header's SubscriptionId.
            if (threads.Count == 1 && threads.First().IsBundledMessageHeader && threads.First().isFoldOutHeaderExpanded)
            {
                threads = Data.Where(x => x.BundleId == threads.First().SubscriptionId).ToList(); // Bundled messages with expanded bundle header
            }

            var touchedBundles = new List<long>();
            foreach (var thread in threads)
            {
                thread.IsMuted = isMuted;
                if (thread.ParentObject is MessageThreadSubscription sub)
                {
                    sub.Muted = isMuted;
                }
                if (thread.BundleId.HasValue)
                {
                    touchedBundles.Add(thread.BundleId.Value);
                }
            }

            foreach (var bundleId in touchedBundles.Distinct())
            {
                var bundleHeaderIndex = Data.FindIndex(thr => thr.SubscriptionId == bundleId);
                MessageThreadSubscription newParentObject = (MessageThreadSubscription)Data[bundleHeaderIndex].ParentObject;
                // A header counts as muted if any of its child rows is muted, e.g. one muted child
                // of three gives a muted header.
                newParentObject.Muted = Data.Any(x => x.BundleId == bundleId && x.IsMuted);
                // The header row is replaced with a fresh cell built from the updated subscription
                // and kept expanded.
                var newValue = new MessageOverviewCellData(newParentObject)
                {
                    isFoldOutHeaderExpanded = true
                };

                Data[bundleHeaderIndex] = newValue;
            }

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Same flow as UpdateMuteThreads, but for the marked flag; a header is marked if any child
        /// row is marked.
        /// </summary>
        public void UpdateMarkThreads(IList<MessageOverviewCellData> threads, bool isMarked)
        {
            if (threads.Count == 1 && threads.First().IsBundledMessageHeader && threads.First().isFoldOutHeaderExpanded)
            {
                threads = Data.Where(x => x.BundleId == threads.First().SubscriptionId).ToList(); // Bundled messages with expanded bundle header
            }

            var touchedBundles = new List<long>();
            foreach (var thread in threads)
            {
                thread.Marked = isMarked;
                if (thread.ParentObject is MessageThreadSubscription sub)
                {
                    sub.Marked = isMarked;
                }
                if (thread.BundleId.HasValue)
                {
                    touchedBundles.Add(thread.BundleId.Value);
                }
            }

            foreach (var bundleId in touchedBundles.Distinct())
            {
                var bundleHeaderIndex = Data.FindIndex(thr => thr.SubscriptionId == bundleId);
                MessageThreadSubscription newParentObject = (MessageThreadSubscription)Data[bundleHeaderIndex].ParentObject;
                newParentObject.Marked = Data.Any(x => x.BundleId == bundleId && x.Marked);
                var newValue = new MessageOverviewCellData(newParentObject)
                {
                    isFoldOutHeaderExpanded = true
                };

                Data[bundleHeaderIndex] = newValue;
            }

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Same flow as the mute and mark updates, but child rows only get the cell's Read flag;
        /// their ParentObject is not touched.
        /// </summary>
        public void UpdateReadThreads(IList<MessageOverviewCellData> threads, bool isRead)
        {
            if (threads.Count == 1 && threads.First().IsBundledMessageHeader && threads.First().isFoldOutHeaderExpanded)
            {
                threads = Data.Where(x => x.BundleId == threads.First().SubscriptionId).ToList(); // Bundled messages with expanded bundle header
            }

            var touchedBundles = new List<long>();
            foreach (var thread in threads)
            {
                thread.Read = isRead;
                if (thread.BundleId.HasValue)
                {
                    touchedBundles.Add(thread.BundleId.Value);
                }
            }

            foreach (var bundleId in touchedBundles.Distinct())
            {
                var bundleHeaderIndex = Data.FindIndex(thr => thr.SubscriptionId == bundleId);
                MessageThreadSubscription newParentObject = (MessageThreadSubscription)Data[bundleHeaderIndex].ParentObject;
                // For example, children read, unread, read give an unread header; it turns read
                // only once every child is read.
                newParentObject.Read = !Data.Any(x => x.BundleId == bundleId && !x.Read); // Bundle read = no more unread items within bundle.
                var newValue = new MessageOverviewCellData(newParentObject)
                {
                    isFoldOutHeaderExpanded = true
                };

                Data[bundleHeaderIndex] = newValue;
            }

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Removes rows matched by ThreadId and BundleId, relabels the remaining rows of their
        /// bundle, removes emptied bundles, and rebuilds the headers that are still present.
        /// </summary>
        public void DeleteFromCell(List<MessageOverviewCellData> list)
        {
            var touchedBundles = new List<long>();
            foreach (var entity in list)
            {
                var cell = Data.FirstOrDefault(x => x.ThreadId == entity.ThreadId && x.BundleId == entity.BundleId);
                if (cell != null)
                {
                    if (entity.BundleId.HasValue)
                    {
                        touchedBundles.Add(entity.BundleId.Value);
                    }
                    var index = Data.FindIndex(x => x.ThreadId == cell.ThreadId && x.BundleId == entity.BundleId);
                    Data.RemoveAt(index);
                    // Rows left in the same bundle, in list order; a row without a BundleId is
                    // compared against -1 instead.
                    var remaining = Data.Where(thread => thread.BundleId == (entity?.BundleId ?? -1)).ToList();
                    foreach (var bundledMessage in remaining)
                    {
                        // Positions are reassigned from the new order: three remaining rows become
                        // first, middle and last; a single remaining row is treated as first. The
                        // deleted cell decides whether reply-to-creator or regular bundle types
                        // are used.
                        if (remaining.First().Equals(bundledMessage))
                        {
                            bundledMessage.BundledMessageType = cell.IsBundledMessageOfReplyToCreator ? BundledMessageType.RegularMessageReply : BundledMessageType.FirstMessage;
                        }
                        else if (remaining.Last().Equals(bundledMessage))
                        {
                            bundledMessage.BundledMessageType = cell.IsBundledMessageOfReplyToCreator ? BundledMessageType.SystemMessageRepliedToAll : BundledMessageType.LastMessage;
                        }
                        else
                        {
                            bundledMessage.BundledMessageType = cell.IsBundledMessageOfReplyToCreator ? BundledMessageType.RegularReplyToAll : BundledMessageType.MiddleMessage;
                        }
                    }

                    // A bundle with no children left loses its header row too.
                    if (remaining.Count == 0)
                    {
                        index = Data.FindIndex(x => x.SubscriptionId == entity.BundleId);
                        if (index > -1)
                        {
                            Data.RemoveAt(index);
                        }
                    }

                    if (entity.IsBundledMessageHeader)
                    {
                        // The index is looked up again on each pass, after the previous removal,
                        // so every pass removes the bundle's first remaining child, once per child
                        // counted before the loop.
                        foreach (var i in Data.Where(thread => thread.BundleId == cell.SubscriptionId).ToList().Select(a => Data.FindIndex(thread => thread.BundleId == cell.SubscriptionId)))
                        {
                            Data.RemoveAt(i);
                        }
                    }
                }
            }

            foreach (var bundleId in touchedBundles.Distinct())
            {
                var bundleHeaderIndex = Data.FindIndex(thr => thr.SubscriptionId == bundleId);
                // Headers that were removed above are skipped.
                if (bundleHeaderIndex != -1)
                {
                    MessageThreadSubscription newParentObject = (MessageThreadSubscription)Data[bundleHeaderIndex].ParentObject;
                    var bundleHeaderItems = Data.Where(x => x.BundleId == bundleId).ToList();
                    newParentObject.Marked = bundleHeaderItems.Any(x => x.Marked);
                    // The header takes the child count and the newest child message date, and is
                    // marked if any child is marked.
                    newParentObject.LatestMessage.SendDateTime = bundleHeaderItems.Max(x => x.LatestMessageDate).Value;
                    newParentObject.NumberOfBundleItems = bundleHeaderItems.Count;
                    BundledMessageType bundledMessageType = BundledMessageType.IsRegularMessage;
                    long? bundleId2 = null;
                    // The header is rebuilt as a regular, unbundled cell that stays expanded.
                    var newValue = new MessageOverviewCellData(newParentObject, bundledMessageType, bundleId2)
                    {
                        isFoldOutHeaderExpanded = true
                    };

                    Data[bundleHeaderIndex] = newValue;
                }
            }

            NotifyDataSetChanged();
        }

        public async void RowSelected(int position)
        {
            // Taps are ignored while the fragment is refreshing.
            if (OwnerFragment == null || Data == null) { return; }
            if (OwnerFragment.IsRefreshing) { return; }

            var cellData = Data[position];
            OwnerFragment.SelectedItem = cellData;

            // In edit mode a tap only toggles the row's tick and redraws; nothing is opened.
            if (OwnerFragment.EditBarIsOpen)
            {
                OwnerFragment.TickOnMessageThread(position);
                base.NotifyDataSetChanged();
                return;
            }

            // Tapping a bundle header loads its bundled rows through the fragment before the list
            // redraws.
            if (cellData is { IsBundledMessageHeader: true })
            {
                await OwnerFragment.LoadBundledData(cellData);
                base.NotifyDataSetChanged();
            }
            else if (await OwnerFragment.OpenMessageThread(position))
            {
                SetFocusingCell(position);
            }
        }

        /// <summary>
        /// Positions at or beyond the end of Data are ignored; otherwise the cell becomes the
        /// fragment's selected item and the view model's focusing cell before the list redraws.
        /// </summary>
        public void SetFocusingCell(int position)
        {
            if (position >= Data.Count)
                return;

            var cell = Data[position];

            if (cell == null || OwnerFragment == null || _viewModel == null)
                return;

            OwnerFragment.SelectedItem = cell;
            _viewModel.FocusingCell = _data[position];
            NotifyDataSetChanged();
        }

        #endregion
    }
}
