/*
 * Shows the message-thread overview list and runs everything the user can do with it: search,
 * filter and sort menus, folder choice, a long-press multi-select bar, and per-row swipe actions
 * such as move, forward, mark, mute, read and delete. Every list load goes through
 * GetMessageThreads. It takes a queue lock, runs a single-task manager that asks the page view
 * model for a list, and hands that list to a callback that replaces or extends the adapter's Data
 * before the adapter is notified. Messaging-center subscriptions made in OnCreate and dropped in
 * OnDestroy trigger reloads, row replacement and row removal when threads change elsewhere. When
 * the fragment is not showing, a reload is deferred through _forceReload until OnMainModuleResume.
 * Filter and sort state is read from MainActivity on attach and written back on detach. On tablets
 * a thread opens in this activity's messages container; on phones it opens in its own activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Accessibility;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;

using AndroidX.SwipeRefreshLayout.Widget;
using TellaRa.Configuration;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Droid.Activities.CreateMessage;
using TellaRa.Droid.Activities.Gallery;
using TellaRa.Droid.Activities.Messages.AutoReply;
using TellaRa.Droid.Activities.Messages.MessageFolder;
using TellaRa.Droid.Activities.Messages.MessageThread;
using TellaRa.Droid.Activities.Search;



using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.CustomViews.AndroidActionSheet;
using TellaRa.Droid.CustomViews.AulaBadge;



using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Interface;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.Messages;
using TellaRa.Droid.Views;
using TellaRa.Enums;
using TellaRa.Enums.Messages;
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.Messages;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Plugins.LifeCycleInterceptor;
using TellaRa.Plugins.TaskManagers;

using TellaRa.Services.Singleton;
using TellaRa.SQLiteData;
using TellaRa.SQLiteData.SQLiteHelper;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.AutoReply;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;
using TellaRa.ViewModels.MessageThreads;
using CommonServiceLocator;
using Microsoft.Maui.ApplicationModel;
using Com.Norderel.Swipe;
using I18NPortable;
using static TellaRa.Droid.Utils.AccessibilityUtils;
using static TellaRa.Droid.Utils.Utils;
using static TellaRa.Utils.CollectionUtils;
using static TellaRa.Utils.MessageThreadUtils;
using static TellaRa.Utils.MessagingCenter.NotificationMessagingCenter;
using static TellaRa.Utils.MessagingCenter.SubscriptionMessagingCenter;

namespace TellaRa.Droid.Activities.Messages
{
    // MARK: MessagesOverviewFragment
    public partial class MessagesOverviewFragment : AulaBaseListFragment, IAulaNotificationHandler, IResignDelegateAccess, ICameBackFromPinScreenFragment, MessageFolderActivity.IMessageFolderActivityDelegate, IMessageOverviewPageViewModel
    {
        // MARK: Fields
        private bool _longPressActionBarIsOpen;
        /// <summary>
        /// Pull-to-refresh container. Its Refreshing flag also serves as the loading spinner set by
        /// ShowSpinner, and IsRefreshing exposes it.
        /// </summary>
        private SwipeRefreshLayout refresher;

        private ImageView _createNewThreadBtn;
        private AulaSearchBar _searchBar;
        private TextView _emptyListInfoText;

        // Long-press Action bar
        private LinearLayout _actionbar;
        /// <summary>
        /// Views of the multi-select bar, which takes the place of the search bar and action bar
        /// while ShowEditActionbar(true) is in effect. The count text, the read button and the
        /// more-or-mark button are updated by TickOnMessageThread as rows are ticked.
        /// </summary>
        private LinearLayout _longpress_actionbar;
        private RelativeLayout _multiselect;
        private ImageView _longpress_close_btn;
        private TextView _multiedit_delete_btn;
        private LinearLayout _multiedit_more_or_mark_btn;
        private ImageView _multiedit_more_or_mark_btn_icon;
        private TextView _multiedit_more_or_mark_text;
        private LinearLayout _multiedit_read_btn;
        private TextView _multiedit_read_text;
        private ImageView _multiedit_read_image;
        private TextView _multiedit_count;

        /// <summary>
        /// Folder, filter, sort and auto-reply controls. _llFilter and _llSort are the two
        /// dropdowns; _filerSortLayout holds the overlay that is shown while either of them is
        /// open.
        /// </summary>
        private Button _btMapper;
        private LinearLayout _btFilter;
        private ImageView _btSettings;
        private TooltipButton _helpTooltipButton;
        private LinearLayout _llFilter;
        private LinearLayout _llFirstItemFilter;
        private LinearLayout _llFirstItemSort;
        private RelativeLayout _filerSortLayout;
        private View _filerSortOverlay;

        /// <summary>
        /// Text and check-mark pairs for each filter and sort choice. CreateFilterSortDefault,
        /// OnFilterChanged and OnSortChanged make only the mark of the current choice visible.
        /// </summary>
        private TextView _tvFilterAll;
        private TextView _tvFilterUnread;
        private TextView _tvFilterAnnotated;
        private TextView _tvFilterDraft;
        private TextView _tvSortDate;
        private TextView _tvSortSubject;
        private ImageView _ivFilterAll;
        private ImageView _ivFilterUnread;
        private ImageView _ivFilterAnnotated;
        private ImageView _ivFilterDraft;
        private ImageView _ivSortDate;
        private ImageView _ivSortSubject;
        /// <summary>
        /// Unread-count badge next to the folder button. It is hidden at setup and shown by
        /// UpdateNotifications only when the current folder has a count above zero.
        /// </summary>
        private AulaBadge _tvNotificationBadge;
        private LinearLayout _btSort;
        private LinearLayout _llSort;
        private TextView _sortButtonText;
        private ImageView _sortDirectionImage;
        private ImageView _sortArrowImage;

        /// <summary>
        /// Label and arrow of the filter button; ShowHideLayoutFilter resets them to dark gray and
        /// a down arrow on each call.
        /// </summary>
        private TextView _filterButtonText;
        private ImageView _filterArrowImage;

        /// <summary>
        /// Row holding the draft filter choice; OnSearchActiveChanged grays its background while
        /// search is active, when the draft filter tap is ignored.
        /// </summary>
        private LinearLayout _draftLinearLayout;
        /// <summary>
        /// Participants strip shown above the list only while the current folder is a common inbox;
        /// see BindCommonInboxParticipantsSection.
        /// </summary>
        private LinearLayout _commonInboxParticipantsContainer;
        private TextView _commonInboxParticipantsTextView;
        private TextView _commonInboxParticipantsCountTextView;

        /// <summary>
        /// Row chosen for deletion from a swipe menu, kept as its data so that a reload while the
        /// confirmation is open does not change it. It must be set before any await in
        /// DisplayDeleteDialog.
        /// </summary>
        private MessageOverviewCellData _itemToDelete;
        /// <summary>
        /// Thread id recorded when a reply is sent in a thread. After the next load,
        /// SelectLatestCellIfNeeded selects or focuses that row and then sets this back to null, so
        /// it takes effect once.
        /// </summary>
        private int? _latestThreadId;
        public bool SwipeMenuOpen;
        private MessagesOverviewListAdapter _adapter;

        /// <summary>
        /// Page view model created with the fragment; the constructor passes this fragment to
        /// SetPresenter before any lifecycle call.
        /// </summary>
        private readonly MessageOverviewPageViewModel _viewModel = new();
        /// <summary>
        /// Click handlers in this class run their work through this helper's Run method rather than
        /// directly.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();

        // SEARCH
        private const string SEARCH_MODE = "SEARCH_MODE";

        /// <summary>
        /// Row the adapter marks as tapped; InsertMessagesForBundle treats it as the bundle header
        /// to fold in or out.
        /// </summary>
        private MessageOverviewCellData _selectedItem;
        protected override string MainModuleType => "messages";
        public MessageOverviewCellData SelectedItem { get => _selectedItem; set => _selectedItem = value; }

        /// <summary>
        /// Extra key and request code used when a thread is opened in its own activity on phones;
        /// OnActivityResult reloads the list when this request returns Result.Ok.
        /// </summary>
        private const string PRIMARY_THREAD_INTENT_KEY = "isPrimaryThread";
        private const int PRIMARY_THREAD_MOVE_REQUEST_CODE = 1;

        /// <summary>
        /// Gate around GetMessageThreads and LoadBundledData. A call that CanContinueAndAwaitLock
        /// turns down returns without loading, and every accepted call releases the gate in a
        /// finally block.
        /// </summary>
        private readonly SingleThreadWaitQueueLock _singleThreadQueue = new();
        /// <summary>
        /// Task manager with a one-second span and a silent cancel policy, shared by list loads,
        /// bundle loads and the bundle refresh in OnThreadChanged.
        /// </summary>
        private SingleTaskExecutionManager _singleTaskExecutionManager = new(TimeSpan.FromSeconds(1), CancelPolicy.Silent);

        // MARK: Attributes
        public bool EditBarIsOpen => _longPressActionBarIsOpen;
        private static bool IsTablet => DeviceManager.Instance.IsTablet;
        private MainActivity _mainActivity => Activity as MainActivity;
        /// <summary>
        /// Evaluated lazily over the current adapter Data, so each enumeration re-reads the Checked
        /// flags; callers take ToList when they need a fixed snapshot.
        /// </summary>
        private IEnumerable<MessageOverviewCellData> ItemsChosenWithMultiSelect => _adapter.Data.Where(el => el.Checked);
        public bool IsRefreshing => refresher.Refreshing;
        /// <summary>
        /// Null when the hosting activity is not a MainActivity, in which case ShowEditActionbar
        /// leaves the profile bar alone.
        /// </summary>
        private LinearLayout ProfileToolbar => (Activity as MainActivity)?.Profilebar;
        public bool ShouldResignDelegateAccess => true;

        // MARK: Constructors
        public MessagesOverviewFragment()
        {
            // Registers the fragment as presenter before OnAttach, so the view model already has
            // it when SetInitialFilterSort runs.
            _viewModel.SetPresenter(this);
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // Takes the filter, sort field and sort direction kept on MainActivity, so they
            // survive this fragment being recreated. _mainActivity is a cast, so this line expects
            // the fragment to be attached to a MainActivity.
            _viewModel.SetInitialFilterSort(_mainActivity.Filter, _mainActivity.Sort, _mainActivity.SortType);
        }

        public override void OnDetach()
        {
            base.OnDetach();

            // Writes the view model's current filter and sort values back to the activity, where
            // the next OnAttach reads them.
            _mainActivity.Filter = _viewModel.Filter;
            _mainActivity.Sort = _viewModel.SortType;
            _mainActivity.SortType = _viewModel.SortOrder;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A successful deletion removes the rows and refreshes the folder badge. A move to
            // another folder only removes the rows.
            SubscribeDeletion(this,
                (o, deleteThreadArguments) => OnDeleteThreadsSuccessfully(deleteThreadArguments));

            SubscribeMoveThreadFolderEvent(this,
                (o, deleteThreadArguments) => RemoveThreadIdsFromDataAndUI(deleteThreadArguments));

            // A profile-bar filter change reloads the whole list; the reload is started on a pool
            // thread through Task.Run, and its UI work is marshalled back inside
            // GetMessageThreads.
            FilterProfileBarMessagingCenter.Subscribe(this,
                x => Task.Run(async () => await RefreshTableViewData()));

            // Thread-list changes go through OnThreadListChanged, which may defer the reload.
            // Single-thread changes replace one row in place. Each subscription here is removed
            // again in OnDestroy.
            SubscribeThreadListChange(this, OnThreadListChanged);
            SubscribeThreadChange(this, OnThreadChanged);
        }

        /// <summary>
        /// Removes the deleted rows from Data and the list first, then awaits the badge update.
        /// Being async void, its exceptions are not returned to the messaging center.
        /// </summary>
        private async void OnDeleteThreadsSuccessfully(DeleteThreadArguments deleteThreadArguments)
        {
            RemoveThreadIdsFromDataAndUI(deleteThreadArguments);
            await UpdateNotifications();
        }

        /// <summary>
        /// Finds the row by the ThreadId and BundleId pair and does nothing when no row matches.
        /// With ShouldRemoteRefresh, a bundled row is refetched through the task manager and its
        /// header is updated, while an unbundled row is refetched by id. A draft update rebinds the
        /// draft on whichever row is current. The adapter is notified at the end even when nothing
        /// was refetched.
        /// </summary>
        private async void OnThreadChanged(object arg1, ThreadChangeMessagingCenterArguments arguments)
        {
            // Returns early when ServiceOperationUtils.CheckIfShouldContinue reports false for the
            // hosting activity.
            if (!ServiceOperationUtils.CheckIfShouldContinue(Activity)) return;

            var index = _adapter.Data.FindIndex(thr =>
                thr.ThreadId == arguments.ThreadId && thr.BundleId == arguments.BundleId);

            if (index == -1) return;

            var cellData = _adapter.Data[index];
            // Type captured before the row is replaced, so that a rebuilt bundled row keeps its
            // original BundledMessageType.
            var messageType = cellData.BundledMessageType;

            if (arguments.ShouldRemoteRefresh)
            {
                if (arguments.BundleId.HasValue)
                {
                    await _singleTaskExecutionManager.RunTaskAsync(true, async ctoken =>
                    {
                        var bundleInfo =
                            await _viewModel.GetBundledMessage(arguments.BundleId.Value, arguments.ThreadId,
                                ctoken);

                        // A bundle reply without a thread leaves the old row and the header
                        // unchanged.
                        if (bundleInfo.Thread == null) return;

                        // BundleId is set on the new row so later lookups by the ThreadId and
                        // BundleId pair still find it.
                        cellData = new MessageOverviewCellData(bundleInfo.Thread, messageType) { BundleId = arguments.BundleId };
                        _adapter.Data[index] = cellData;

                        UpdateHeader(arguments, bundleInfo);
                    });
                }
                else
                {
                    var apiThread = await _viewModel.GetThreadById(arguments.ThreadId);

                    // Checked again after the await, since the fragment may have left the screen
                    // while the request ran.
                    if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

                    // A thread the server no longer returns keeps its old row.
                    if (apiThread == null) return;

                    // A thread outside any bundle is rebuilt with BundledMessageType.IsRegularMessage.
                    cellData = new MessageOverviewCellData(apiThread, BundledMessageType.IsRegularMessage);
                    _adapter.Data[index] = cellData;
                }
            }

            if (arguments.MessageDraftUpdated)
            {
                // cellData is the rebuilt row when a refresh happened and the original row
                // otherwise, so the draft is bound to the row that is in Data.
                _viewModel.BindDraftMessage(cellData);
            }

            // Adapter notifications are posted to the main thread, as Android list adapters
            // require.
            ThreadingUtils.ExecuteOnMainThread(() => _adapter.NotifyDataSetChanged());
        }

        /// <summary>
        /// Finds the header row whose SubscriptionId equals the bundle id and copies the marked,
        /// sensitive, read, muted and latest-date values from the bundle reply into its
        /// subscription. Read is the negation of IsUnread, so IsUnread false gives Read true. The
        /// row is then replaced by new cell data flagged as expanded, because one of its child rows
        /// has just been refreshed in the list.
        /// </summary>
        private void UpdateHeader(ThreadChangeMessagingCenterArguments arguments, UpdateBundleMessageDto updatedBundle)
        {
            var index = _adapter.Data.FindIndex(thr => thr.SubscriptionId == arguments.BundleId);
            var header = (MessageThreadSubscription)_adapter.Data[index].ParentObject;
            header.Marked = updatedBundle.IsMarked;
            header.Sensitive = updatedBundle.IsSensitive;
            header.Read = !updatedBundle.IsUnread;
            header.LatestMessage.SendDateTime = updatedBundle.LastestMessageDate;
            header.Muted = updatedBundle.IsMuted;

            var headerData =
                new MessageOverviewCellData(header, BundledMessageType.IsRegularMessage)
                {
                    isFoldOutHeaderExpanded = true
                };

            _adapter.Data[index] = headerData;
        }

        /// <summary>
        /// Chooses the action by sender. A reply inside a thread records the thread id and falls
        /// through to ShouldReload, so that thread is selected after the reload. Advanced search
        /// copies its keyword into the search bar and runs the search itself, and returns because
        /// PerformSearch already reloads. Any other sender just reloads.
        /// </summary>
        private void OnThreadListChanged(object obj, int? threadId)
        {
            switch (obj)
            {
                case MessageFormViewModel { FormType: MessageFormType.ReplyInThread }:

                    _latestThreadId = threadId;
                    break;

                case AdvancedSearchActivity activity:

                    _searchBar.Text = activity.ViewModel.Keyword;
                    _searchBar.UpdateFolderNameVisibilityAndText(_viewModel.CurrentFolderName + ":");

                    // Not awaited: the handler returns at once and the search finishes on its own.
                    PerformSearch(activity.ViewModel.Keyword).ConfigureAwait(false);
                    return;
            }

            ShouldReload();
        }

        /// <summary>
        /// Maps each thread id to the index of the first non-header row with that ThreadId and
        /// drops ids with no row (-1). For example, ids {5, 9}, with thread 5 at index 3 and no row
        /// for 9, give [3].
        /// </summary>
        private int[] GetIndexOfThreadId(long[] threadIds)
        {
            return threadIds.Select(threadId =>
                    _adapter.Data.FindIndex(x => x.ThreadId == threadId && !x.IsBundledMessageHeader))
                .Where(i => i != -1).ToArray();
        }

        /// <summary>
        /// Same mapping for bundle header rows, matched by SubscriptionId; ids with no header row
        /// are dropped.
        /// </summary>
        private int[] GetBundleMessageHeaderById(long[] subscriptionIds)
        {
            return subscriptionIds.Select(subscriptionId =>
                    _adapter.Data.FindIndex(x => x.SubscriptionId == subscriptionId && x.IsBundledMessageHeader))
                .Where(i => i != -1).ToArray();
        }

        /// <summary>
        /// Removes every subscription made in OnCreate and the participants click handler attached
        /// in InitListener, so a destroyed fragment receives no further messages.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            UnsubscribeDeletion(this);
            UnsubscribeMoveThreadFolderEvent(this);
            UnsubscribeThreadListChange(this);
            UnsubscribeThreadChange(this);

            FilterProfileBarMessagingCenter.Unsubscribe(this);

            _commonInboxParticipantsContainer.Click -= OnCommonInboxParticipantsContainerClicked;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false, because the fragment manager attaches the returned
            // view itself.
            View view = inflater.Inflate(Resource.Layout.MessagesOVerviewFragment, container, false);
            return view;
        }

        /// <summary>
        /// The order matters. InitListView creates _adapter, which later steps read.
        /// InitCreateButton runs before InitView, which sets the create button's description.
        /// InitView finds the folder, filter and sort views that LoadTextResource, InitListener and
        /// InitFilterSort use. InitCommonInboxParticipantsSection runs before InitListener, which
        /// attaches its click handler.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            if (savedInstanceState != null)
            {
                var searchMode = savedInstanceState.GetBoolean(SEARCH_MODE);
            }

            InitListView(view);
            InitActionbars(view);
            InitCommonInboxParticipantsSection(view);
            InitPullToRefresh(view);
            InitCreateButton(view);
            InitSearchBar(view);
            InitView(view);
            LoadTextResource();
            InitListener();
            InitFilterSort();
        }

        /// <summary>
        /// Opens the read-only participants page only when the current folder is a common inbox and
        /// a context is still available; rows on that page are not clickable.
        /// </summary>
        private void OnCommonInboxParticipantsContainerClicked(object sender, EventArgs e)
        {
            if (_viewModel.FolderViewModel.CurrentFolder is not IMessageCommonInboxListItem commonInbox ||
                Context == null) return;

            var recipientsDisplayPageViewModel = commonInbox.GetViewModelForParticipantsPage();
            var intent = RecipientsViewActivity.NewIntent(Context, recipientsDisplayPageViewModel, itemsAreClickable: false);

            StartActivity(intent);
        }

        private void InitCommonInboxParticipantsSection(View view)
        {
            _commonInboxParticipantsContainer =
                view.FindViewById<LinearLayout>(Resource.Id.messagesCommonInboxParticipantsSectionContainer);
            _commonInboxParticipantsTextView =
                view.FindViewById<TextView>(Resource.Id.CommonInboxParticipantsTextView);
            _commonInboxParticipantsCountTextView =
                view.FindViewById<TextView>(Resource.Id.commonInboxParticipantsSectionCount);

            // The label is set once here; BindCommonInboxParticipantsSection later updates only
            // the count and the visibility.
            _commonInboxParticipantsTextView.Text = MessageOverviewPageViewModel.MembersText;
        }

        /// <summary>
        /// Setting IsShowing lets ShouldReload reload at once instead of deferring; OnPause and
        /// OnMainModuleNavigatedOut clear it again.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            IsShowing = true;

            _searchBar.SetAdvancedSearchColor();

            BindCommonInboxParticipantsSection();
        }

        /// <summary>
        /// Returns when the activity is gone or finishing, the fragment is detached or being
        /// removed, or the view has not been built yet (the create button is still null). Otherwise
        /// it refreshes permissions and auto-reply state and runs any deferred reload. _forceReload
        /// starts true, so the first resume loads the list; the flag is cleared without waiting for
        /// that reload.
        /// </summary>
        public override void OnMainModuleResume()
        {
            base.OnMainModuleResume();

            if (Activity == null || Activity.IsFinishing || IsDetached || IsRemoving ||
                _createNewThreadBtn == null) return;

            SetupPermissions();
            SetupAutoReplyStates();
            IsShowing = true;

            if (_forceReload)
            {
                RefreshTableViewData();
                _forceReload = false;
            }

            BindCommonInboxParticipantsSection();
        }

        public override void OnMainModuleNavigatedOut()
        {
            IsShowing = false;
            // Leaving the module closes the multi-select bar, which also unchecks every row.
            ShowEditActionbar(false);

            base.OnMainModuleNavigatedOut();
        }

        public override void OnPause()
        {
            IsShowing = false;
            base.OnPause();
        }

        /// <summary>
        /// Also wired to RefreshTaskScheduler.RepeatEvent, so periodic refreshes load data only
        /// while the fragment is showing. Otherwise a single reload is queued for the next
        /// OnMainModuleResume, however many requests arrive meanwhile.
        /// </summary>
        private async void ShouldReload()
        {
            if (IsShowing)
                await RefreshTableViewData();
            else
            {
                _forceReload = true;
            }
        }

        /// <summary>
        /// True from the start, so the first OnMainModuleResume performs the initial load.
        /// </summary>
        private bool _forceReload = true;

        private void SetupPermissions()
        {
            // Null before InitCreateButton has run; the method then does nothing.
            var view = _createNewThreadBtn;

            if (view == null) return;

            Utils.Utils.SetVisibility(view, MessageOverviewPageViewModel.IsAllowedToSendMessage);
        }

        private async void SetupAutoReplyStates()
        {
            // After the await, the tint is applied only if the fragment can still take UI work and
            // has a context: blue when an auto-reply exists, dark gray when the result is null.
            var autoReply = await AutoReplyDataManager.Instance.GetAutoReply(false);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            if (Context == null) return;

            _btSettings.SetColorFilter(autoReply == null
                ? Context.Resources.GetColor(Resource.Color.grayDark)
                : Context.Resources.GetColor(Resource.Color.blue));
        }

        /// <summary>
        /// Returns true after showing the blocking dialog when the user may not send messages;
        /// callers stop their action on true.
        /// </summary>
        private bool CheckIfBlockCommunication()
        {
            if (!MessageOverviewPageViewModel.IsAllowedToSendMessage)
            {
                BlockingCommunicationHelper.CreateBlockingCommunicationCustomDialogForMessage(Activity)
                    .Show();

                return true;
            }

            return false;
        }

        /// <summary>
        /// The check is a bitwise test of the FilterDraft flag, so it also holds if Filter carries
        /// other flags; drafts are bound only in that case.
        /// </summary>
        private void ShouldBindDraftMessage()
        {
            if ((_viewModel.Filter & FilterAndSortType.FilterDraft) == FilterAndSortType.FilterDraft)
            {
                _adapter.BindDraftMessages(_viewModel.DbMessageManager);
            }
        }

        // MARK: Long-press Action bar
        private void InitActionbars(View view)
        {
            // The long-press bar and the normal action bar are found here; ShowEditActionbar
            // switches between them.
            _actionbar = view.FindViewById<LinearLayout>(Resource.Id.action_bar);
            _longpress_actionbar = view.FindViewById<LinearLayout>(Resource.Id.multiedit_actionbar);
            _longpress_close_btn = view.FindViewById<ImageView>(Resource.Id.multiedit_close_btn);
            _multiselect = view.FindViewById<RelativeLayout>(Resource.Id.MessagingSelcetAll);

            _tvNotificationBadge = view.FindViewById<AulaBadge>(Resource.Id.tvNotificationBadge);

            // The close button leaves multi-select mode; closing unchecks all rows.
            _longpress_close_btn.Click += (s, e) => _stressClickHelper.Run(() => Close_EditMenu(s, e));

            _multiedit_delete_btn = view.FindViewById<TextView>(Resource.Id.multi_edit_delete_btn);
            _multiedit_read_btn = view.FindViewById<LinearLayout>(Resource.Id.multi_edit_read_btn);
            _multiedit_read_text = view.FindViewById<TextView>(Resource.Id.multi_edit_read_text);
            _multiedit_read_image = view.FindViewById<ImageView>(Resource.Id.multi_edit_read_image);
            _multiedit_more_or_mark_btn = view.FindViewById<LinearLayout>(Resource.Id.multi_edit_more_or_mark_btn);
            _multiedit_more_or_mark_btn_icon = view.FindViewById<ImageView>(Resource.Id.multi_edit_more_or_mark_btn_icon);
            _multiedit_more_or_mark_text = view.FindViewById<TextView>(Resource.Id.multi_edit_more_or_mark_text);
            _multiedit_count = view.FindViewById<TextView>(Resource.Id.multiedit_count);
            _multiedit_delete_btn.Text = MessageOverviewPageViewModel.DeleteBtnText;
            _multiedit_read_text.Text = MessageOverviewPageViewModel.ReadBtnLabel;
            // The count starts at zero; TickOnMessageThread updates it on each tap.
            UpdateEditMenuCount(0);

            _multiedit_delete_btn.ContentDescription = MessageOverviewPageViewModel.AccessDeleteBtnText;

            InitMoreOrMarkBtn();

            _longpress_close_btn.ContentDescription = MessageOverviewPageViewModel.AccessCloseBtnText;

            // Delete asks for confirmation unless only drafts are chosen, and read/unread toggles
            // all chosen rows together.
            _multiedit_delete_btn.Click += (s, e) => _stressClickHelper.Run(() => DisplayMultiDeleteDialog(s, e));
            _multiedit_more_or_mark_btn.Click += (object o, EventArgs e) => _stressClickHelper.Run(() => OpenMoreMenu(o, e));
            _multiedit_read_btn.Click += (s, e) => _stressClickHelper.Run(async () => await ReadUnreadMultiple(s, e));

            // Hidden until UpdateNotifications finds a badge count above zero.
            Utils.Utils.SetVisibility(_tvNotificationBadge, false);
        }

        /// <summary>
        /// Users with folder and inbox options get a "more" button that opens an action sheet;
        /// other users get a direct mark/unmark button. TickOnMessageThread changes the mark label
        /// and icon only in the second case.
        /// </summary>
        private void InitMoreOrMarkBtn()
        {
            if (MessageOverviewPageViewModel.CanAccessFoldersAndInboxesOptions)
            {
                _multiedit_more_or_mark_btn_icon.SetImageResource(Resource.Drawable.flyt_icon);
                _multiedit_more_or_mark_text.Text = MessageOverviewPageViewModel.MoreBtnText;
                _multiedit_more_or_mark_btn.ContentDescription = MessageOverviewPageViewModel.AccessMoveBtnText;
                _multiedit_more_or_mark_btn.Click +=
                    (object o, EventArgs e) => _stressClickHelper.Run(() => OpenMoreMenu(o, e));
            }
            else
            {
                _multiedit_more_or_mark_btn_icon.SetImageResource(Resource.Drawable.mark_menu_icon);
                _multiedit_more_or_mark_text.Text = MessageOverviewPageViewModel.MarkBtnText;
                _multiedit_more_or_mark_btn.ContentDescription = MessageOverviewPageViewModel.AccessMarkBtnText;
                _multiedit_more_or_mark_btn.Click += (o, e) => _stressClickHelper.Run(MarkMultiple);
            }
        }

        // MARK: Pull To Refresh
        private void InitPullToRefresh(View view)
        {
            // Refreshing starts true, so the spinner shows before the first load;
            // GetMessageThreads turns it off when the load completes.
            refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.pull_to_refresh);
            refresher.SetColorSchemeColors(Resource.Color.blue);

            // A pull gesture reloads the first page with the current search, filter and sort.
            refresher.Refresh += async (o, ev) =>
            {
                await RefreshTableViewData();
            };

            refresher.Refreshing = true;
        }

        // MARK: Create
        private void InitCreateButton(View view)
        {
            _createNewThreadBtn = view.FindViewById<ImageView>(Resource.Id.new_message_btn);
            // A new thread is not started when messaging is blocked, or when the tablet thread
            // pane has an unsaved edit that the user keeps. Otherwise the composer opens for the
            // current folder.
            _createNewThreadBtn.Click += (a, c) => _stressClickHelper.Run(async () =>
            {
                if (CheckIfBlockCommunication()) return;
                if (await CheckIfEditingMessage()) return;

                StartActivity(CreateMessageActivity.NewIntent(Activity,
                    MessageFormViewModel.CreateModelForNewThread(_viewModel.FolderViewModel.CurrentFolder)));
            });
        }

        /// <summary>
        /// Appends the next page only when the view model reports more pages, then removes
        /// duplicates. Drafts are reduced with Distinct; the other rows keep one per
        /// SubscriptionId, and drafts come first. For example, Data [A(sub 1), B(sub 2)] plus a
        /// page [B(sub 2), C(sub 3)] becomes [A, B, B, C] and then [A, B, C].
        /// </summary>
        public async Task ShouldLoadMore()
        {
            if (_viewModel.ShouldLoadMoreMessages)
            {
                await GetMessageThreads(list =>
                {
                    if (list.Any())
                    {
                        _adapter.Data.AddRange(list);
                    }

                    // Ensure distinct ThreadId for drafts
                    var distinctDraftThreads =
                        _adapter.Data.Where(t => t.IsDraft).Distinct().ToList();

                    var distinctThreads =
                        _adapter.Data.Where(x => !x.IsDraft).DistinctByCustom(t => t.SubscriptionId).ToList();

                    distinctDraftThreads.AddRange(distinctThreads);

                    _adapter.Data = distinctDraftThreads;
                    SelectLatestCellIfNeeded();
                    return Task.CompletedTask;
                }, true);
            }
        }

        /// <summary>
        /// The view model picks the focusing cell from Data and _latestThreadId. When an id was set
        /// and that cell is in Data, tablets select the row and phones only focus it. The
        /// null-conditional index is null when the adapter is missing, and index &gt; -1 is then
        /// false.
        /// </summary>
        private void SelectLatestCellIfNeeded()
        {
            _viewModel.SetSelectedMessageCell(_adapter?.Data, _latestThreadId);
            if (_latestThreadId.HasValue)
            {
                var index = _adapter?.Data.IndexOf(_viewModel.FocusingCell);

                if (index > -1)
                {
                    if (DeviceManager.Instance.IsTablet)
                    {
                        _adapter?.RowSelected(index.Value);
                    }
                    else
                    {
                        _adapter?.SetFocusingCell(position:index.Value);
                    }
                }
            }

            _latestThreadId = null;
        }
        public string SearchBarText => _searchBar.Text;
        private bool IsShowing { get; set; }

        // MARK: GetDataTypes For Listview
        private async Task GetMessageThreads(Func<IList<MessageOverviewCellData>, Task> processingAction, bool isRequestingLoadMore = false)
        {
            // A load turned away here makes no request and leaves the spinner as it is.
            if (!await _singleThreadQueue.CanContinueAndAwaitLock())
            {
                return;
            }

            try
            {
                List<MessageOverviewCellData> list = null;
                await _singleTaskExecutionManager.RunTaskAsync(true, async (cToken) =>
                {
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        ShowSpinner(true);
                        _searchBar.StartLoading();
                    });
                }, async (cToken) =>
                {
                    // The search keyword always comes from the search bar text; advanced filter
                    // data is passed only while advanced search is active.
                    list = await _viewModel.GetThreadList(viewModelSearchActive: _viewModel.SearchActive,
                        searchKeyWord: _searchBar.Text,
                        cancellationToken: cToken,
                        isAdvancedSearchActive: _searchBar.IsAdvancedSearchActive,
                        advancedSearchData: _searchBar.IsAdvancedSearchActive ? _searchBar.MessageFilterViewModel : null,
                        isRequestingLoadMore: isRequestingLoadMore);
                }, async (cToken) =>
                {
                    await MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        if (list != null)
                        {
                            // processingAction is awaited here, so a callback's async work
                            // completes before drafts are bound and the list is notified.
                            await (processingAction?.Invoke(list) ?? Task.CompletedTask);
                            ShouldBindDraftMessage();
                            _adapter.NotifyDataSetChanged();
                        }

                        ShowSpinner(false);
                        _searchBar.StopLoading();
                        ShowEmptyListInfo(!_adapter.Data.Any());
                    });
                });
            }
            finally
            {
                // Released in finally, so an exception in any delegate does not keep later loads
                // out.
                _singleThreadQueue.Release();
            }
        }
        /// <summary>
        /// Resets Page to 0 and replaces all rows with the first page. Drafts are bound only
        /// outside search and only under the draft filter. Rows are then reduced: drafts (ThreadId
        /// 0) with Distinct, the rest to one row per ThreadId, with drafts first. For example,
        /// [D(0), T7, T7, T9] becomes [D, T7, T9].
        /// </summary>
        public async Task RefreshTableViewData()
        {

            // Records the present moment on the refresh scheduler before the load starts.
            _viewModel.RefreshTaskScheduler.MarkLastActionAtPresent();
            _viewModel.Page = 0;

            // GetMessageThreads awaits the lambda, so the draft binding and the dedup below are
            // done before it notifies the list and releases its lock.
            await GetMessageThreads(async list =>
            {
                try
                {
                    _adapter.Data.Clear();
                    _adapter.Data.AddRange(list);

                    if (!_viewModel.SearchActive &&
                        (_viewModel.Filter & FilterAndSortType.FilterDraft) == FilterAndSortType.FilterDraft)
                    {
                        await _adapter.BindThreadDraftsMessage(_viewModel.DbThreadManager);
                    }

                    // Ensure distinct ThreadId for drafts
                    var distinctDraftThreads =
                        _adapter.Data.Where(t => t.ThreadId == 0).Distinct().ToList();

                    var distinctThreads =
                        _adapter.Data.Where(x => x.ThreadId != 0).DistinctByCustom(t => t.ThreadId).ToList();

                    distinctDraftThreads.AddRange(distinctThreads);

                    _adapter.Data = distinctDraftThreads;
                    SelectLatestCellIfNeeded();
                }
                finally
                {
                    // In finally, so the spinner is turned off even when draft binding or
                    // deduplication throws.
                    ShowSpinner(false);
                }
            });

            // Runs after the load and asks the tab bar to recount the message badge.
            UpdateTabBarNotificationsInApp();
        }

        private void UpdateTabBarNotificationsInApp()
        {
            // The notification carries no specific item, only an Update for the Messages area.
            NotifyNotificationListChanged(
                this,
                new NotificationChangeArguments(null, NotificationChangeType.Update,
                    NotificationType.Irrelevant, NotificationArea.Messages));
        }

        private void InitSearchBar(View view)
        {
            // Typing runs OnSearch and clearing runs OnSearchClear; the advanced button opens
            // AdvancedSearchActivity.
            _searchBar = view.FindViewById<AulaSearchBar>(Resource.Id.search_bar);

            _searchBar.FocusableInTouchMode = true;
            _searchBar.Enabled = true;
            _searchBar.TypeAheadEnable = true;
            _searchBar.OnSearchExecuteDelegate += OnSearch;
            _searchBar.OnClearSearchExecuteDelegate += OnSearchClear;
            _searchBar.AllowControlSpinner = true;
            _searchBar.GoToAdvancedSearchAction += OnSearchBarGoToAdvancedSearchAction;
            _searchBar.ShowAdvancedSearchBtn(true);
            SetSearchBarPlaceholderText();
            _searchBar.ShouldShowFolderNameInSearch = true;
        }

        private void SetSearchBarPlaceholderText()
        {
            _searchBar.SetHint(_viewModel.SearchBarPlaceholderText);
        }

        /// <summary>
        /// Adds the current inbox and folder to the filter model before opening advanced search; a
        /// null model skips that and is passed on as null.
        /// </summary>
        private void OnSearchBarGoToAdvancedSearchAction(MessageFilterViewModel model)
        {
            model?.AddInboxData(_viewModel.CommonInboxName, _viewModel.CurrentFolderName,
                _viewModel.CommonInboxId, _viewModel.FolderViewModel.FolderIdOfCurrentFolder);
            var intent = AdvancedSearchActivity.NewIntent(Context, model);
            StartActivity(intent);
        }

        /// <summary>
        /// Reloads without search first, then drops the advanced search data from the bar.
        /// </summary>
        private async Task OnSearchClear()
        {
            await StopSearching();
            _searchBar.ClearAdvancedSearchData();
        }

        private async Task OnSearch(string query)
        {
            await PerformSearch(query);
        }

        /// <summary>
        /// An empty query with advanced search off ends the search. Otherwise it marks search
        /// active, reloads from page 0 and then shows the folder name as a prefix, e.g. "Inbox:".
        /// </summary>
        private async Task PerformSearch(string query)
        {
            if (String.IsNullOrEmpty(query) && !_searchBar.IsAdvancedSearchActive)
            {
                await StopSearching();
                return;
            }

            _viewModel.SearchActive = true;
            _viewModel.Page = 0;
            await RefreshTableViewData();

            _searchBar.UpdateFolderNameVisibilityAndText(_viewModel.CurrentFolderName + ":");
        }

        private async Task StopSearching()
        {
            // Clearing SearchActive before the reload makes the next GetThreadList call fetch the
            // folder list instead of search results.
            _viewModel.SearchActive = false;
            await RefreshTableViewData();
        }

        // MARK: Listview
        private void InitListView(View view)
        {
            // The adapter receives the fragment itself, which exposes the row actions (move,
            // forward, mark, mute, delete, open) that are public here.
            _adapter = new MessagesOverviewListAdapter(Context, ListView, _viewModel, this);

            ListAdapter = _adapter;
            ListView.VerticalScrollBarEnabled = false;

            _emptyListInfoText = view.FindViewById<TextView>(Resource.Id.messageList_emptyInfoText);
            // Initial text only; ShowEmptyListInfo replaces it with the view model's message
            // whenever the list turns out empty.
            _emptyListInfoText.Text = _viewModel.SearchActive ? "MESSAGE_SEARCH_NO_THREADS".Translate() : "MESSAGE_NO_THREADS".Translate();
        }

        // MARK: Spinner
        private void ShowSpinner(bool show)
        {

            (refresher)?.Post(() => { refresher.Refreshing = show; });
        }

        /// <summary>
        /// Walks only the row views currently attached to the ListView, so rows scrolled out of
        /// view are not touched. Every row action calls this before acting.
        /// </summary>
        private void CloseSwipeMenu()
        {
            for (var i = 0; i < ListView.ChildCount; i++)
            {
                var swipeLayout = ListView.GetChildAt(i) as SwipeLayout;
                if (swipeLayout.OpenStatus == SwipeLayout.Status.Open)
                {
                    swipeLayout.Close();
                }
            }
        }

        /// <summary>
        /// Opening is idempotent: a second long press while the bar is open changes nothing. Both
        /// dropdowns are closed so they do not cover the bar.
        /// </summary>
        public void ItemLongClickShowTopBar()
        {
            if (_longPressActionBarIsOpen) return;
            ShowEditActionbar(true);
            ShowHideLayoutSort(false);
            ShowHideLayoutFilter(false);
        }

        /// <summary>
        /// Toggles the row only while multi-select is open. Ticking a header applies its state to
        /// every row whose BundleId is its SubscriptionId. Ticking a child sets the header checked
        /// only if every sibling is checked. The count adds the non-header rows to the bundle sizes
        /// of ticked collapsed headers. For example, a ticked collapsed header of 4 plus 2 single
        /// rows shows 6. The read, mark and hidden-button states follow the selection.
        /// </summary>
        public void TickOnMessageThread(int position)
        {
            CloseSwipeMenu();
            if (_longPressActionBarIsOpen)
            {
                _adapter.Data[position].Checked = !_adapter.Data[position].Checked;
                if (_adapter.Data[position].IsBundledMessageHeader)
                {
                    foreach (var cell in _adapter.Data.Where(cell =>
                                 cell.BundleId == _adapter.Data[position].SubscriptionId))
                    {
                        cell.Checked = _adapter.Data[position].Checked;
                    }
                }
                else if (_adapter.Data[position].BundleId.HasValue)
                {
                    // The child's header row must be in Data, because First throws when none
                    // matches.
                    var parent = _adapter.Data.First(cell =>
                        cell.SubscriptionId == _adapter.Data[position].BundleId);

                    // The loop stops at the first unchecked sibling and sets the header unchecked.
                    // If all siblings are checked, the header ends up checked. Example: siblings
                    // [checked, unchecked] gives unchecked.
                    foreach (var cell in _adapter.Data.Where(cell =>
                                 cell.BundleId == parent.SubscriptionId))
                    {
                        if (cell.Checked == false)
                        {
                            parent.Checked = false;
                            break;
                        }
                        else parent.Checked = true;
                    }
                }

                // Expanded headers add nothing here, because their children are in Data and are
                // counted one by one below.
                var subMessageCount = ItemsChosenWithMultiSelect
                    .Where(items => items.IsBundledMessageHeader && !items.isFoldOutHeaderExpanded)
                    .Select(z => z.NumberOfBundleItems).ToList().Sum();

                var selectedMessageCount = ItemsChosenWithMultiSelect
                                               .Count(items => !items.IsBundledMessageHeader) +
                                           (int)subMessageCount;
                
                UpdateEditMenuCount(selectedMessageCount);

                // The read button shows the action a tap would perform on the whole selection,
                // with a label and icon to match.
                var isUnreadAction = ThreadsActionIsUnread(ItemsChosenWithMultiSelect.ToList());
                _multiedit_read_text.Text = isUnreadAction ? MessageOverviewPageViewModel.UnReadBtnLabel : MessageOverviewPageViewModel.ReadBtnLabel;

                var readImageRid = isUnreadAction
                    ? Resource.Drawable.read_selected
                    : Resource.Drawable.unread_menu_icon;
                _multiedit_read_image.SetImageResource(readImageRid);

                // Applies only to the direct mark button, and not when the tapped row is a draft.
                if (!MessageOverviewPageViewModel.CanAccessFoldersAndInboxesOptions &&
                    _adapter.Data[position].CellDataType != MessageOverviewCellData.MessageCellDataType.FromDraft)
                {
                    var unmark = ThreadsActionIsUnmark(ItemsChosenWithMultiSelect.ToList());
                    _multiedit_more_or_mark_text.Text =
                        unmark ? MessageOverviewPageViewModel.UnMarkBtnText : MessageOverviewPageViewModel.MarkBtnText;
                    var markImageRid = unmark
                        ? Resource.Drawable.unmark_menu_icon
                        : Resource.Drawable.mark_menu_icon;
                    _multiedit_more_or_mark_btn_icon.SetImageResource(markImageRid);
                }

                // Any chosen draft hides both the more/mark and read buttons, since those actions
                // are not offered for drafts.
                Utils.Utils.SetVisibility(_multiedit_more_or_mark_btn,
                    !ItemsChosenWithMultiSelect.Any(item => item.IsDraft));
                Utils.Utils.SetVisibility(_multiedit_read_btn,
                    !ItemsChosenWithMultiSelect.Any(item => item.IsDraft));

                _viewModel.RefreshTaskScheduler.MarkLastActionAtPresent();

                ReloadListView();
            }
        }

        // When we are tapping items
        private void UpdateEditMenuCount(int count)
        {
            _multiedit_count.Text = $"{count} {"MESSAGE_CHOSEN_HEADER".Translate()}";
        }

        private void Close_EditMenu(object sender, EventArgs e)
        {
            ShowEditActionbar(false);
        }

        /// <summary>
        /// Swaps the search and action bars for the multi-select bar. Closing unchecks every row
        /// and resets the count. On phones the profile bar is hidden while the bar is open; tablets
        /// keep it. The list is redrawn in both cases so the check boxes update.
        /// </summary>
        private void ShowEditActionbar(bool show)
        {
            _longPressActionBarIsOpen = show;
            Utils.Utils.SetVisibility(_searchBar, !show);
            Utils.Utils.SetVisibility(_actionbar, !show);
            Utils.Utils.SetVisibility(_longpress_actionbar, show);

            if (!show)
            {
                foreach (var threadCell in _adapter.Data)
                {
                    threadCell.Checked = false;
                }

                UpdateEditMenuCount(0);
            }

            if (!IsTablet && ProfileToolbar != null)
            {
                Utils.Utils.SetVisibility(ProfileToolbar, !show);
            }

            ReloadListView();
        }

        //For updating UI with data - binding
        private void ReloadListView()
        {
            ((MessagesOverviewListAdapter)ListView?.Adapter)?.NotifyDataSetChanged();
        }

        /// <summary>
        /// A header row is moved by its SubscriptionId and any other row by its ThreadId. During
        /// search the row's own FolderId goes to the dialog; otherwise null is passed.
        /// </summary>
        public void MoveItem(int position)
        {
            CloseSwipeMenu();
            var threadIds = Array.Empty<long>();
            var subscriptionIds = Array.Empty<long>();

            if (_adapter.Data[position].IsBundledMessageHeader)
            {
                subscriptionIds = new[] { _adapter.Data[position].SubscriptionId };
            }
            else
            {
                threadIds = new[] { _adapter.Data[position].ThreadId };
            }

            var isPrimaryThread = _adapter.Data[position].BundledMessageType == BundledMessageType.PrimaryMessage;
            var af = _viewModel.SearchActive
                ? new List<long?> { _adapter.Data[position].FolderId }
                : null;

            ShowDialogChooseFolder(threadIds, subscriptionIds, isPrimaryThread, af);
        }

        /// <summary>
        /// Builds the forward source from the row's parent: a subscription carries the current
        /// folder, a search result does not. Rows with any other parent are ignored.
        /// </summary>
        public void ForwardThread(int position)
        {
            CloseSwipeMenu();
            
            ThreadSubscriptionInfoViewModel subscriptionInfoViewModel;

            if (_adapter.Data[position].ParentObject is MessageThreadSubscription messageThread)
            {
                subscriptionInfoViewModel = new ThreadSubscriptionInfoViewModel(
                    threadSubscription: messageThread,
                    currentFolder: _viewModel.FolderViewModel.CurrentFolder);
            }
            else if (_adapter.Data[position].ParentObject is SearchResultMessageMessageModuleItem searchResultMessageMessageModuleItem)
            {
                subscriptionInfoViewModel = new ThreadSubscriptionInfoViewModel(
                    threadSubscription: searchResultMessageMessageModuleItem);
            }
            else
            {
                return;
            }

            GoToCreateMessageToForwardThread(subscriptionInfoViewModel);
        }

        /// <summary>
        /// On tablets the forward is abandoned if an unsaved edit in the thread pane is kept, and
        /// the composer is started for a result from the activity. Phones start it directly.
        /// </summary>
        private async void GoToCreateMessageToForwardThread(
            ThreadSubscriptionInfoViewModel threadSubscriptionInfoViewModel)
        {
            Intent intent = CreateMessageActivity.NewIntent(Activity,
                MessageFormViewModel.CreateModelForForward(threadSubscriptionInfoViewModel));

            if (IsTablet)
            {
                if (await CheckIfEditingMessage()) return;

                Activity.StartActivityForResult(intent, 232);
            }
            else
            {
                StartActivity(intent);
            }
        }

        // MARK: Mark Read/unread
        public async void MarkThreadAsReadUnread(int position)
        {
            CloseSwipeMenu();
            
            // A null row produces an empty list instead of a null argument.
            await ReadOrUnreadThreads(_adapter.Data[position]?.ToSingleElementList() ?? new List<MessageOverviewCellData>());
        }

        public void MarkItem(int position)
        {
            CloseSwipeMenu();
            
            // A null row produces an empty list, as in MarkThreadAsReadUnread.
            MarkOrUnmarkThreads(_adapter.Data[position]?.ToSingleElementList() ?? new List<MessageOverviewCellData>());
        }

        /// <summary>
        /// Works on a snapshot of the ticked rows and closes the multi-select bar afterwards, even
        /// when nothing was ticked.
        /// </summary>
        private void MarkMultiple()
        {
            var list = ItemsChosenWithMultiSelect.ToList();
            if (list != null & list.Any())
            {
                MarkOrUnmarkThreads(list);
            }

            ShowEditActionbar(false);
        }

        /// <summary>
        /// ThreadsActionIsUnmark decides one direction for the whole list, so a mixed selection is
        /// either all marked or all unmarked.
        /// </summary>
        private void MarkOrUnmarkThreads(IList<MessageOverviewCellData> threads)
        {
            ShowSpinner(true);
            if (ThreadsActionIsUnmark(threads))
            {
                UnmarkThreads(threads);
            }
            else
            {
                MarkThreads(threads);
            }

            ShowSpinner(false);
        }

        /// <summary>
        /// The request goes through the view model first. The adapter rows are changed only if the
        /// fragment can still take UI work after the await.
        /// </summary>
        private async void MarkThreads(IList<MessageOverviewCellData> threads)
        {
            await _viewModel.MarkThreads(threads);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            _adapter.UpdateMarkThreads(threads, true);
        }

        private async void UnmarkThreads(IList<MessageOverviewCellData> threads)
        {
            await _viewModel.UnmarkThreads(threads);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            _adapter.UpdateMarkThreads(threads, false);
        }

        /// <summary>
        /// Resets the read icon, applies read or unread to a snapshot of the ticked rows, then
        /// closes the bar.
        /// </summary>
        private async Task ReadUnreadMultiple(object sender, EventArgs args)
        {
            _multiedit_read_image.SetImageResource(Resource.Drawable.unread_menu_icon);
            var list = ItemsChosenWithMultiSelect.ToList();
            if (list != null & list.Any())
            {
                await ReadOrUnreadThreads(list);
            }

            ShowEditActionbar(false);
        }

        /// <summary>
        /// One direction for the whole list, chosen by ThreadsActionIsUnread. After the call
        /// completes, the spinner stops and the tab bar recounts its badge.
        /// </summary>
        private async Task ReadOrUnreadThreads(IList<MessageOverviewCellData> threads)
        {
            ShowSpinner(true);
            if (ThreadsActionIsUnread(threads))
            {
                await SetMessageThreadStatusUnRead(threads);
            }
            else
            {
                await SetMessageThreadStatusRead(threads);
            }

            ShowSpinner(false);

            UpdateTabBarNotificationsInApp();
        }

        private async Task SetMessageThreadStatusRead(IList<MessageOverviewCellData> threads)
        {
            // Server update first, then the adapter rows, and only if the fragment can still take
            // UI work.
            await _viewModel.SetMessageThreadsReadStatus(threads, true);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            _adapter.UpdateReadThreads(threads, true);
        }

        private async Task SetMessageThreadStatusUnRead(IList<MessageOverviewCellData> threads)
        {
            await _viewModel.SetMessageThreadsReadStatus(threads, false);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            _adapter.UpdateReadThreads(threads, false);
        }

        // MARK: Delete
        private async void DisplayMultiDeleteDialog(object sender, EventArgs e)
        {
            var list = ItemsChosenWithMultiSelect.ToList();

            if (list.Any(item => item.CellDataType != MessageOverviewCellData.MessageCellDataType.FromDraft))
            {
                if (await _viewModel.ShouldContinueDeleteThreads(list))
                {
                    DeleteMultiple(null, null);
                }

                if (list.Any(item => item.BundledMessageType == BundledMessageType.PrimaryMessage))
                {
                    await RefreshTableViewData();
                }
            }
            else
            {
                DeleteMultiple(null, null);
            }
        }

        /// <summary>
        /// Reads the ticked rows again at the moment of deletion, not the list the dialog was
        /// opened with.
        /// </summary>
        private void DeleteMultiple(object sender, EventArgs e)
        {
            var list = ItemsChosenWithMultiSelect.ToList();
            DeleteItems(list);
        }

        /// <summary>
        /// The swiped row is deleted after confirmation, and draft rows are deleted without asking.
        /// </summary>
        public async void DisplayDeleteDialog(int position)
        {
            _itemToDelete = _adapter.Data[position];
            CloseSwipeMenu();

            if (_adapter.Data[position].CellDataType != MessageOverviewCellData.MessageCellDataType.FromDraft)
            {
                var shouldDelete =
                    await _viewModel.ShouldContinueDeleteThreads(_adapter.Data[position].ToSingleElementList());
                if (!shouldDelete) return;

                DeleteItem(null, null);

                // This reads the deleted row, not the row now at its position.
                if (_itemToDelete.BundledMessageType == BundledMessageType.PrimaryMessage)
                {
                    await RefreshTableViewData();
                }
            }
            else
            {
                DeleteItem(null, null);
            }
        }

        /// <summary>
        /// Wraps the stored row in a one-item list so single and multiple deletion share
        /// DeleteItems.
        /// </summary>
        private void DeleteItem(object sender, EventArgs e)
        {
            var message = _itemToDelete;
            var tmpData = new List<MessageOverviewCellData> { message };
            DeleteItems(tmpData);
        }

        /// <summary>
        /// Drafts are removed from Data here, and server-side rows are sent to the view model.
        /// Thread rows are removed from the list by RemoveThreadIdsFromDataAndUI through the
        /// deletion and move subscriptions. Closing the bar unchecks everything, and the tablet
        /// thread pane is cleared.
        /// </summary>
        private void DeleteItems(List<MessageOverviewCellData> list)
        {
            DeleteListDraft(list);
            DeleteSubscriptions(list);

            ShowEditActionbar(false);

            ResetTabletView();
        }

        /// <summary>
        /// Only MainActivity holds a thread pane, so other hosts are skipped.
        /// </summary>
        private void ResetTabletView()
        {
            if (Activity is not MainActivity) return;

            var mainActivity = Activity as MainActivity;
            mainActivity.RemoveMessageThread();
            mainActivity.UpdateThreadsInOverview();
        }

        /// <summary>
        /// Returns when the list has no server-side rows. Otherwise the whole list, drafts
        /// included, is passed to DeleteThreads.
        /// </summary>
        private async void DeleteSubscriptions(List<MessageOverviewCellData> list)
        {
            var listThreadAndSubscription = list.Where(x => x.CellDataType != MessageOverviewCellData.MessageCellDataType.FromDraft);
            if (listThreadAndSubscription == null || !listThreadAndSubscription.Any()) return;

            await _viewModel.DeleteThreads(list);

            ServiceOperationUtils.CheckIfShouldContinue(this);
        }

        /// <summary>
        /// Deletes each draft through the view model and collects the row indices still present in
        /// Data. Removing them in descending order keeps the earlier indices valid. For example,
        /// [2, 5] removes index 5, then index 2.
        /// </summary>
        private void DeleteListDraft(List<MessageOverviewCellData> list)
        {
            var listDraft = list.Where(x => x.CellDataType == MessageOverviewCellData.MessageCellDataType.FromDraft);

            var messageDraftToDelete = new List<int>();

            foreach (var draft in listDraft)
            {
                _viewModel.DeleteNewMessageDraft((MessageThreadDraft)draft.ParentObject);

                var indexOfMessageDraftToDelete = _adapter.Data.IndexOf(draft);
                if (indexOfMessageDraftToDelete != -1)
                {
                    messageDraftToDelete.Add(indexOfMessageDraftToDelete);
                }
            }

            if (!messageDraftToDelete.Any()) return;

            foreach (var index in messageDraftToDelete.OrderByDescending(x => x))
            {
                _adapter.Data.RemoveAt(index);
            }

            _adapter.NotifyDataSetChanged();
        }

        // MARK: Mute
        public void MuteItem(int position)
        {
            CloseSwipeMenu();
            MuteOrUnmuteThreads(new[] { _adapter.Data[position] }.ToList());
        }

        /// <summary>
        /// ThreadsActionIsUnmute picks one direction for the whole list.
        /// </summary>
        private void MuteOrUnmuteThreads(IList<MessageOverviewCellData> threads)
        {
            ShowSpinner(true);
            if (ThreadsActionIsUnmute(threads))
            {
                UnmuteThreads(threads);
            }
            else
            {
                MuteThreads(threads);
            }

            ShowSpinner(false);
        }

        private async void MuteThreads(IList<MessageOverviewCellData> threads)
        {
            // Server update first, then the adapter's mute flags, and only if the fragment can
            // still take UI work.
            await _viewModel.MuteThreads(threads);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            _adapter.UpdateMuteThreads(threads, true);
        }

        private async void UnmuteThreads(IList<MessageOverviewCellData> threads)
        {
            await _viewModel.UnmuteThreads(threads);

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            _adapter.UpdateMuteThreads(threads, false);
        }

        private void OpenMoreMenu(object sender, EventArgs e)
        {
            // Each action model the view model offers for the ticked rows becomes an action-sheet
            // item, anchored to the more button.
            var activityvarions =
                _viewModel.GetLongPressMoreActionModels(ItemsChosenWithMultiSelect.ToList()).Select(action =>
                    new ActionSheetItem(action.Text,
                        () => OnLongPressMoreAction(action.Data)));

            AndroidActionSheet.ShowActionSheet(activityvarions.ToArray(), _multiedit_more_or_mark_btn);

        }

        /// <summary>
        /// For a move, non-header rows give thread ids, headers give subscription ids, and the
        /// primary flag is true when any chosen row is primary. The id sequences are not
        /// materialized, so they reflect the Checked flags at the moment DialogAddFolder enumerates
        /// them.
        /// </summary>
        private void OnLongPressMoreAction(
            MessageThreadCellMoreMenuActionEnum action)
        {
            switch (action)
            {
                case MessageThreadCellMoreMenuActionEnum.MoveToFolder:
                    ShowDialogChooseFolder(
                        ItemsChosenWithMultiSelect
                            .Where(thread => !thread.IsBundledMessageHeader)
                            .Select(x => x.ThreadId),
                        ItemsChosenWithMultiSelect.Where(thread => thread.IsBundledMessageHeader)
                            .Select(x => x.SubscriptionId),
                        ItemsChosenWithMultiSelect.Any(thread =>
                            thread.BundledMessageType == BundledMessageType.PrimaryMessage),
                        _viewModel.SearchActive
                            ? ItemsChosenWithMultiSelect.Select(thread => thread.FolderId).ToList()
                            : null);
                    break;

                case MessageThreadCellMoreMenuActionEnum.MarkAsImportant:
                    MarkMultiple();
                    break;
            }
        }

        /// <summary>
        /// Returns true when something was opened. A draft row loads its draft from the SQLite
        /// draft manager and opens the composer. A row below the required sensitivity level shows
        /// the step-up dialog and returns false. On tablets the thread fragment replaces the
        /// messages container; on phones a thread activity starts for a result.
        /// </summary>
        public async Task<bool> OpenMessageThread(int itemPosition)
        {
            CloseSwipeMenu();

            var cellData = _adapter.Data[itemPosition];
            if (cellData.CellDataType == MessageOverviewCellData.MessageCellDataType.FromDraft)
            {
                var draft = ServiceLocator.Current.GetInstance<SQLiteMessageThreadDraftManager>()
                    .GetById(((MessageThreadDraft)cellData.ParentObject).ID);

                // Only tablets check the thread pane for an unsaved edit before opening the draft.
                if (IsTablet && await CheckIfEditingMessage()) return false;

                StartActivity(CreateMessageActivity.NewIntent(Activity,
                    new MessageFormViewModel(draft)));

                return true;
            }

            if (!cellData.SurpassedSensitiveLevel)
            {
                ThreadSubscriptionInfoViewModel.ShowStepUpDialog();
                return false;
            }

            if (IsTablet)
            {
                if (await CheckIfEditingMessage()) return false;

                MessageThreadFragment messageThreadFragment;
                if (_viewModel.SearchActive)
                {
                    var searchResultMessageMessageModuleItem =
                        (SearchResultMessageMessageModuleItem)cellData.ParentObject;

                    messageThreadFragment = MessageThreadFragment.NewInstance(
                        new ThreadSubscriptionInfoViewModel(threadSubscription: searchResultMessageMessageModuleItem));
                }
                else
                {
                    var messageThreadSubscription = (MessageThreadSubscription)cellData.ParentObject;
                    // Opening a row that carries its own folder makes that folder current, so the
                    // thread view gets the folder the thread belongs to.
                    if(messageThreadSubscription.CurrentFolder != null)
                    {
                        this._viewModel.FolderViewModel.CurrentFolder = messageThreadSubscription.CurrentFolder;
                    }
                    
                    
                    messageThreadFragment = MessageThreadFragment.NewInstance(
                        new ThreadSubscriptionInfoViewModel(
                            threadSubscription: messageThreadSubscription,
                            currentFolder: _viewModel.FolderViewModel.CurrentFolder,
                            cellData.BundleId));
                }

                // Stored on the activity so that CheckIfEditingMessage and RemoveMessageThread
                // reach this pane later.
                _mainActivity.MessageThreadFragment = messageThreadFragment;

                Activity.SupportFragmentManager.BeginTransaction()
                    .Replace(
                        Resource.Id.messages_container,
                        messageThreadFragment).Commit();

                // The thread's notification is removed once the thread is shown.
                _viewModel.DeleteNotification(cellData.ThreadId);

                messageThreadFragment.IsPrimaryThread = cellData.BundledMessageType == BundledMessageType.PrimaryMessage;
            }
            else
            {
                Intent intent = null;
                if (cellData.ParentObject is SearchResultMessageMessageModuleItem searchResultMessageMessageModuleItem)
                {
                    intent = MessageThreadActivity.NewIntent(Context,
                        new ThreadSubscriptionInfoViewModel(threadSubscription: searchResultMessageMessageModuleItem));
                }
                else if (cellData.ParentObject is MessageThreadSubscription messageThreadSubscription)
                {
                    if(messageThreadSubscription.CurrentFolder != null)
                    {
                        this._viewModel.FolderViewModel.CurrentFolder = messageThreadSubscription.CurrentFolder;
                    }
                    
                    intent = MessageThreadActivity.NewIntent(Context,  new ThreadSubscriptionInfoViewModel(
                        threadSubscription:messageThreadSubscription,
                        currentFolder: _viewModel.FolderViewModel.CurrentFolder,
                        bundleId:cellData.BundleId){MailBoxOwner = _viewModel.FolderViewModel.MailboxOwnerForInbox});
                }

                // Tells the thread activity whether this is a primary thread; a Result.Ok return
                // for this request reloads the list in OnActivityResult.
                intent.PutExtra(PRIMARY_THREAD_INTENT_KEY, cellData.BundledMessageType == BundledMessageType.PrimaryMessage);
                StartActivityForResult(intent, PRIMARY_THREAD_MOVE_REQUEST_CODE);
                _viewModel.DeleteNotification(cellData.ThreadId);
            }

            return true;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Saves whether search was active under SEARCH_MODE.
            outState.PutBoolean(SEARCH_MODE, _viewModel.SearchActive);
        }

        private void ShowEmptyListInfo(bool show)
        {
            if (show)
            {
                // The view model's message is used only when the label is shown.
                _emptyListInfoText.Text = _viewModel.EmptyListMessage;
            }
            Utils.Utils.SetVisibility(_emptyListInfoText, show);
        }

        /// <summary>
        /// Fetches a bundle's messages for the given cell under the same gate as list loads. A call
        /// turned away by the gate returns before the try, so it makes no request and does not
        /// redraw. An accepted call always redraws the list in finally.
        /// </summary>
        public async Task LoadBundledData(MessageOverviewCellData messageOverviewCell)
        {
            if (!await _singleThreadQueue.CanContinueAndAwaitLock())
            {
                return;
            }

            try
            {
                await _singleTaskExecutionManager.RunTaskAsync(true, async (ctoken) =>
                        {

                            await _viewModel.GetBundledMessageForMessage(messageOverviewCell, ctoken);
                        }


                );
            }
            finally
            {
                _singleThreadQueue.Release();
                ReloadListView();
            }
        }

        //filter
        private void InitView(View view)
        {
            // The folder button is visible only to users with access to folders and common
            // inboxes.
            _btMapper = view.FindViewById<Button>(Resource.Id.btMapper);
            _btFilter = view.FindViewById<LinearLayout>(Resource.Id.btFilter);
            _btSort = view.FindViewById<LinearLayout>(Resource.Id.btSort);
            _btSettings = view.FindViewById<ImageView>(Resource.Id.btSettings);
            _helpTooltipButton = view.FindViewById<TooltipButton>(Resource.Id.help_tooltip_button);

            _filerSortLayout = view.FindViewById<RelativeLayout>(Resource.Id.llfilterSortLayout);
            _filerSortOverlay = view.FindViewById<View>(Resource.Id.tvFilterSortOverlay);
            _llFilter = view.FindViewById<LinearLayout>(Resource.Id.llFilter);
            _llFirstItemFilter = view.FindViewById<LinearLayout>(Resource.Id.llFirstItemFilter);
            _llSort = view.FindViewById<LinearLayout>(Resource.Id.llSort);
            _llFirstItemSort = view.FindViewById<LinearLayout>(Resource.Id.llFirstItemSort);
            _sortButtonText = view.FindViewById<TextView>(Resource.Id.sortButtonText);
            _sortDirectionImage = view.FindViewById<ImageView>(Resource.Id.sortDirectionImage);
            _sortArrowImage = view.FindViewById<ImageView>(Resource.Id.sortArrowImage);

            _filterButtonText = view.FindViewById<TextView>(Resource.Id.filterButtonText);
            _filterArrowImage = view.FindViewById<ImageView>(Resource.Id.filterArrowImage);

            _draftLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.llDraft);

            _tvFilterAll = view.FindViewById<TextView>(Resource.Id.tvFilterAll);
            _tvFilterUnread = view.FindViewById<TextView>(Resource.Id.tvFilterUnread);
            _tvFilterAnnotated = view.FindViewById<TextView>(Resource.Id.tvFilterAnnotated);
            _tvFilterDraft = view.FindViewById<TextView>(Resource.Id.tvFilterDraft);
            _tvSortDate = view.FindViewById<TextView>(Resource.Id.tvSortDate);
            _tvSortSubject = view.FindViewById<TextView>(Resource.Id.tvSortSubject);
            _ivFilterAll = view.FindViewById<ImageView>(Resource.Id.ivFilterAll);
            _ivFilterUnread = view.FindViewById<ImageView>(Resource.Id.ivFilterUnread);
            _ivFilterAnnotated = view.FindViewById<ImageView>(Resource.Id.ivFilterAnnotated);
            _ivFilterDraft = view.FindViewById<ImageView>(Resource.Id.ivFilterDraft);
            _ivSortDate = view.FindViewById<ImageView>(Resource.Id.ivSortDate);
            _ivSortSubject = view.FindViewById<ImageView>(Resource.Id.ivSortSubject);

            Utils.Utils.SetVisibility(_btMapper, MessageOverviewPageViewModel.CanAccessToFolderAndCommonInbox);
            UpdateFolderIcon(_viewModel.FolderViewModel.CurrentFolder);

            SetAutoReplyVisibility();
            _btSettings.ContentDescription = MessageOverviewPageViewModel.AccessCreateAutoReplyText;
            _createNewThreadBtn.ContentDescription = MessageOverviewPageViewModel.AccessCreateMessageText;
            _btMapper.ContentDescription = MessageOverviewPageViewModel.AccessChooseFolderText;
            _helpTooltipButton.Setup(AulaInfoUrls.AulaInfoMessageOverviewUrl);
            // The first filter and sort entries can take focus, so opening a dropdown can move
            // keyboard and screen-reader focus onto them.
            _tvFilterAll.Focusable = true;
            _tvFilterAll.FocusableInTouchMode = true;
            _tvSortDate.Focusable = true;
            _tvSortDate.FocusableInTouchMode = true;
            AccessibilityUtils.SetImportantForAccessibility(_tvFilterAll, true);
            AccessibilityUtils.SetImportantForAccessibility(_tvSortDate, true);
        }

        private void LoadTextResource()
        {
            // The folder button starts with the view model's folder name; OnFolderChosen and
            // UpdateNotifications change it later.
            _btMapper.Text = _viewModel.FolderName;
            _btMapper.ContentDescription = _viewModel.FolderName;

            _tvFilterAll.Text = FilterAndSortType.FilterAll.ToUiString();
            _tvFilterUnread.Text = FilterAndSortType.FilterUnread.ToUiString();
            _tvFilterAnnotated.Text = FilterAndSortType.FilterMarked.ToUiString();
            _tvFilterDraft.Text = FilterAndSortType.FilterDraft.ToUiString();
            _tvSortDate.Text = FilterAndSortType.SortDate.ToUiString();
            _tvSortSubject.Text = FilterAndSortType.SortSubject.ToUiString();
            _filterButtonText.Text = _viewModel.CurrentFilterText;
            _sortButtonText.Text = _viewModel.CurrentSortTypeText;

            // Only the active sort entry gets the direction appended, e.g. "<date text>,
            // <descending text>". The sort button gets the same suffix from its current label.
            if (_viewModel.SortType == FilterAndSortType.SortDate)
            {
                _tvSortDate.ContentDescription = _viewModel.SortOrder == SortOrderEnum.Descending
                    ? _tvSortDate.Text + ", " + MessageOverviewPageViewModel.Descending
                    : _tvSortDate.Text + ", " + MessageOverviewPageViewModel.Ascending;
            }
            else
            {
                _tvSortSubject.ContentDescription = _viewModel.SortOrder == SortOrderEnum.Descending
                    ? _tvSortSubject.Text + ", " + MessageOverviewPageViewModel.Descending
                    : _tvSortSubject.Text + ", " + MessageOverviewPageViewModel.Ascending;
            }

            _btSort.ContentDescription = _viewModel.SortOrder == SortOrderEnum.Descending
                ? _sortButtonText.Text + ", " + MessageOverviewPageViewModel.Descending
                : _sortButtonText.Text + ", " + MessageOverviewPageViewModel.Ascending;

            // The filter button's description is the current filter text in lower case.
            _btFilter.ContentDescription = _viewModel.CurrentFilterText.ToLower();
        }

        private void InitListener()
        {
            // The overlay click reads which menu is open before both are hidden, because
            // GetOpenMenu returns None once they are gone. Focus then goes back to that menu's
            // button and _lastOpenMenu is cleared.
            _btMapper.Click += (s, e) => _stressClickHelper.Run(() => GotoFolder(s, e));
            _filerSortOverlay.Click += (sender, e) =>
            {
                var openMenu = GetOpenMenu();
                ShowHideLayoutFilter(false);
                ShowHideLayoutSort(false);
                ShowHideOverlay(false);

                if (openMenu == OpenMenu.Filter)
                    _btFilter?.RequestAccessibilityFocus();
                else if (openMenu == OpenMenu.Sort)
                    _btSort?.RequestAccessibilityFocus();

                UpdateAccessibility(true);

                _lastOpenMenu = OpenMenu.None;
            };
            _btFilter.Click += ShowFilterLayout;
            _btSort.Click += ShowSortLayout;
            _btSettings.Click += (s, e) => _stressClickHelper.Run(() => GoToAutoLayoutActivity(s, e));

            // Every periodic tick from the refresh scheduler goes through ShouldReload.
            _viewModel.RefreshTaskScheduler.RepeatEvent += ShouldReload;
            _commonInboxParticipantsContainer.Click += OnCommonInboxParticipantsContainerClicked;
        }

        /// <summary>
        /// Checks the filter dropdown before the sort dropdown.
        /// </summary>
        private OpenMenu GetOpenMenu()
        {
            if (Utils.Utils.IsVisible(_llFilter)) return OpenMenu.Filter;
            if (Utils.Utils.IsVisible(_llSort)) return OpenMenu.Sort;
            return OpenMenu.None;
        }

        /// <summary>
        /// Returns silently when communication is blocked, and also when an unsaved edit in the
        /// thread pane is kept.
        /// </summary>
        private async void GoToAutoLayoutActivity(object sender, EventArgs e)
        {
            var communicationBlock = MessageOverviewPageViewModel.IsCommunicationBlock;
            if (communicationBlock) return;
            if (await CheckIfEditingMessage()) return;
            
            Activity.StartActivity(AutoReplyActivity.NewIntent(Activity));
        }

        // Click folder
        private async void GotoFolder(object sender, EventArgs e)
        {
            // Opens the folder picker with this fragment as its delegate; OnFolderChosen receives
            // the choice.
            if (await CheckIfEditingMessage()) return;

            StartActivity(MessageFolderActivity.NewIntent(Activity, _viewModel.FolderViewModel, this));
        }

        /// <summary>
        /// Returns true, meaning the caller should stop, only when the thread pane is editing, the
        /// message has changed, and the warning returns false. In every other editing case the edit
        /// is ended and false is returned. Without a thread pane it returns false.
        /// </summary>
        private async Task<bool> CheckIfEditingMessage()
        {
            if (_mainActivity.MessageThreadFragment?.MessageListViewModel?.IsEditingMessage == true)
            {
                if (_mainActivity.MessageThreadFragment.HasMessageBeenEdited())
                {
                    if (!await _mainActivity.MessageThreadFragment.MessageListViewModel
                            .ShowIfCancelEditingMessageWillNotBeSavedWarning())
                    {
                        return true;
                    }
                }

                _mainActivity.MessageThreadFragment.EndEditingMessage();
            }

            return false;
        }

        private void SetAutoReplyVisibility()
        {
            // The view model decides whether the auto-reply button applies to the current folder.
            Utils.Utils.SetVisibility(_btSettings, _viewModel.ShouldShowAutoReplyBtn);
        }

        /// <summary>
        /// Menu that RestoreAccessibility returns screen-reader focus to after the dropdowns close.
        /// </summary>
        private OpenMenu _lastOpenMenu = OpenMenu.None;

        //When clicked on "Filter"
        private void ShowFilterLayout(object sender, EventArgs e)
        {
            _lastOpenMenu = OpenMenu.Filter;
            var isClosed = Utils.Utils.IsGone(_llFilter);
            ShowHideLayoutFilter(isClosed, true);
            ShowHideLayoutSort(false);
            ShowHideOverlay(Utils.Utils.IsVisible(_llSort) || Utils.Utils.IsVisible(_llFilter));

            if (isClosed)
            {
                // Posted so the entry is laid out and visible before it takes focus.
                _llFilter.Post(() =>
                {
                    UpdateAccessibility(false);
                    _tvFilterAll?.RequestFocus();
                    _tvFilterAll?.RequestAccessibilityFocus();
                    _tvFilterAll?.SendAccessibilityEvent(EventTypes.ViewFocused);
                });
            }
            else
            {
                UpdateAccessibility(true);
                _lastOpenMenu = OpenMenu.None;
            }
        }

        /// <summary>
        /// Mirror of ShowFilterLayout for the sort dropdown; on opening, focus goes to the date
        /// entry.
        /// </summary>
        private void ShowSortLayout(object sender, EventArgs e)
        {
            _lastOpenMenu = OpenMenu.Sort;
            var isClosed = Utils.Utils.IsGone(_llSort);
            ShowHideLayoutSort(isClosed, true);
            ShowHideLayoutFilter(false);
            ShowHideOverlay(Utils.Utils.IsVisible(_llSort) || Utils.Utils.IsVisible(_llFilter));
            if (isClosed)
            {
                _llSort.Post(() =>
                {
                    UpdateAccessibility(false);
                    _tvSortDate?.RequestFocus();
                    _tvSortDate?.RequestAccessibilityFocus();
                    _tvSortDate?.SendAccessibilityEvent(EventTypes.ViewFocused);
                });
            }
            else
            {
                UpdateAccessibility(true);
                _lastOpenMenu = OpenMenu.None;
            }
        }

        /// <summary>
        /// While the overlay shows, the list, create button, search bar and empty label are taken
        /// out of screen-reader traversal, so only the dropdown can be reached.
        /// </summary>
        private void ShowHideOverlay(bool isShow)
        {
            refresher?.SetImportantForAccessibility(!isShow);
            _createNewThreadBtn?.SetImportantForAccessibility(!isShow);
            _searchBar?.SetImportantForAccessibility(!isShow);
            _emptyListInfoText?.SetImportantForAccessibility(!isShow);

            Utils.Utils.SetVisibility(_filerSortLayout, isShow);

            _filerSortOverlay.ContentDescription = "ACCESS_FILTER_LIST".Translate();
        }

        /// <summary>
        /// Resets the sort button's arrow and colors on each call. Opening hides the button from
        /// the screen reader and, on a later post, moves focus to the first entry. Closing makes
        /// the button reachable again and moves focus to it only when changeScreenReaderFocus is
        /// true.
        /// </summary>
        private void ShowHideLayoutSort(bool isShow, bool changeScreenReaderFocus = false)
        {
            Utils.Utils.SetVisibility(_llSort, isShow);
            var color = new Color(ContextCompat.GetColor(Activity, Resource.Color.grayDark));
            _sortArrowImage.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.icon_arrow_down));
            _sortButtonText.SetTextColor(color);
            _sortDirectionImage.SetColorFilter(color);
            if (Utils.Utils.IsVisible(_llSort))
            {
                _btSort?.SetImportantForAccessibility(false);
                _llFirstItemSort?.Post(() => _llFirstItemSort?.MoveAccessibilityFocusHere());
            }
            else
            {
                _btSort?.SetImportantForAccessibility(true);
                if (changeScreenReaderFocus) _btSort?.MoveAccessibilityFocusHere();
            }
        }

        /// <summary>
        /// Same as ShowHideLayoutSort, applied to the filter dropdown and its button.
        /// </summary>
        private void ShowHideLayoutFilter(bool isShow, bool changeScreenReaderFocus = false)
        {
            Utils.Utils.SetVisibility(_llFilter, isShow);
            var color = new Color(ContextCompat.GetColor(Activity, Resource.Color.grayDark));
            _filterArrowImage.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.icon_arrow_down));
            _filterButtonText.SetTextColor(color);
            if (Utils.Utils.IsVisible(_llFilter))
            {
                _btFilter?.SetImportantForAccessibility(false);
                _llFirstItemFilter?.Post(() => _llFirstItemFilter?.MoveAccessibilityFocusHere());
            }
            else
            {
                _btFilter?.SetImportantForAccessibility(true);
                if (changeScreenReaderFocus) _btFilter?.MoveAccessibilityFocusHere();
            }
        }

        //End

        //Filter and sort
        private void InitFilterSort()
        {
            CreateFilterSortDefault();

            // Each choice closes its dropdown and reloads through ClickFilter or ClickSort; the
            // draft choice is ignored while search is active.
            _tvFilterAll.Click +=
                (object o, EventArgs e) =>
                    _stressClickHelper.Run(() => { ClickFilter(FilterAndSortType.FilterAll); });

            _tvFilterUnread.Click +=
                (object o, EventArgs e) =>
                    _stressClickHelper.Run(() => { ClickFilter(FilterAndSortType.FilterUnread); });

            _tvFilterAnnotated.Click +=
                (object o, EventArgs e) =>
                    _stressClickHelper.Run(() => { ClickFilter(FilterAndSortType.FilterMarked); });

            _tvFilterDraft.Click +=
                (object o, EventArgs e) =>
                    _stressClickHelper.Run(() =>
                    {
                        if (_viewModel.SearchActive)
                            return;

                        ClickFilter(FilterAndSortType.FilterDraft);
                    });

            _tvSortDate.Click +=
                (object o, EventArgs e) =>
                    _stressClickHelper.Run(() => { ClickSort(FilterAndSortType.SortDate); });

            _tvSortSubject.Click +=
                (object o, EventArgs e) =>
                    _stressClickHelper.Run(() =>
                    {
                        ClickSort(FilterAndSortType.SortSubject);
                    });
        }

        /// <summary>
        /// Shows the check mark and the "chosen" description for the initial filter. For the All
        /// filter the filter button keeps the description from LoadTextResource. The sort icon
        /// points down for descending and up for ascending, and is shown on both the entry and the
        /// sort button.
        /// </summary>
        private void CreateFilterSortDefault()
        {
            switch (_viewModel.Filter)
            {
                case FilterAndSortType.FilterAll:
                {
                    Utils.Utils.SetVisibility(_ivFilterAll, true);
                    _tvFilterAll.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterAll.Text;
                    break;
                }
                case FilterAndSortType.FilterUnread:
                {
                    Utils.Utils.SetVisibility(_ivFilterUnread, true);
                    _tvFilterUnread.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterUnread.Text;
                    _btFilter.ContentDescription = FilterAndSortType.FilterUnread.ToFilterTypeString();
                    break;
                }
                case FilterAndSortType.FilterMarked:
                {
                    Utils.Utils.SetVisibility(_ivFilterAnnotated, true);
                    _tvFilterAnnotated.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterAnnotated.Text;
                    _btFilter.ContentDescription = FilterAndSortType.FilterMarked.ToFilterTypeString();
                    break;
                }
                case FilterAndSortType.FilterDraft:
                {
                    Utils.Utils.SetVisibility(_ivFilterDraft, true);
                    _tvFilterDraft.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterDraft.Text;
                    _btFilter.ContentDescription = FilterAndSortType.FilterDraft.ToFilterTypeString();
                    break;
                }
            }

            var sortIcon = _viewModel.SortOrder == SortOrderEnum.Descending
                ? Resource.Drawable.icon_arrow_down
                : Resource.Drawable.icon_arrow_up;
            switch (_viewModel.SortType)
            {
                case FilterAndSortType.SortDate:
                {
                    Utils.Utils.SetVisibility(_ivSortDate, true);
                    _ivSortDate.SetBackgroundResource(sortIcon);
                    break;
                }
                case FilterAndSortType.SortSubject:
                {
                    Utils.Utils.SetVisibility(_ivSortSubject, true);
                    _ivSortSubject.SetBackgroundResource(sortIcon);
                    break;
                }
            }

            _sortDirectionImage.SetImageDrawable(Resources.GetDrawable(sortIcon));
        }

        /// <summary>
        /// Closes the dropdown first. Choosing the filter that is already active changes nothing;
        /// any other choice is stored on the view model and the list is reloaded from page 0.
        /// </summary>
        private async void ClickFilter(FilterAndSortType filter)
        {
            _lastOpenMenu = OpenMenu.Filter;
            ShowHideLayoutFilter(false);
            ShowHideOverlay(false);
            UpdateAccessibility(true);

            if (_viewModel.Filter == filter) return;
            _viewModel.Filter = filter;

            await RefreshTableViewData();
        }

        /// <summary>
        /// Unlike ClickFilter, this reloads even when the same sort type is chosen again.
        /// </summary>
        private async void ClickSort(FilterAndSortType sortType)
        {
            _lastOpenMenu = OpenMenu.Sort;
            ShowHideLayoutSort(false);
            ShowHideOverlay(false);
            UpdateAccessibility(true);

            _viewModel.SortType = sortType;

            await RefreshTableViewData();
        }

        //Filter and sort clicked
        public void OnFilterChanged(FilterAndSortType filter)
        {
            Utils.Utils.MakeViewInvisible(_ivFilterAll, true);
            Utils.Utils.MakeViewInvisible(_ivFilterUnread, true);
            Utils.Utils.MakeViewInvisible(_ivFilterAnnotated, true);
            Utils.Utils.MakeViewInvisible(_ivFilterDraft, true);
            ResetFilterDescription();

            switch (filter)
            {
                case FilterAndSortType.FilterAll:
                {
                    Utils.Utils.SetVisibility(_ivFilterAll, true);
                    _tvFilterAll.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterAll.Text;
                    _btFilter.ContentDescription = FilterAndSortType.FilterAll.ToFilterTypeString();
                    break;
                }
                case FilterAndSortType.FilterUnread:
                {
                    Utils.Utils.SetVisibility(_ivFilterUnread, true);
                    _tvFilterUnread.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterUnread.Text;
                    _btFilter.ContentDescription = FilterAndSortType.FilterUnread.ToFilterTypeString();
                    break;
                }
                case FilterAndSortType.FilterMarked:
                {
                    Utils.Utils.SetVisibility(_ivFilterAnnotated, true);
                    _tvFilterAnnotated.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterAnnotated.Text;
                    _btFilter.ContentDescription = FilterAndSortType.FilterMarked.ToFilterTypeString();
                    break;
                }
                case FilterAndSortType.FilterDraft:
                {
                    Utils.Utils.SetVisibility(_ivFilterDraft, true);
                    _tvFilterDraft.ContentDescription =
                        MessageOverviewPageViewModel.AccessFilterChosen + ", " + _tvFilterDraft.Text;
                    _btFilter.ContentDescription = FilterAndSortType.FilterDraft.ToFilterTypeString();
                    break;
                }
            }

            _filterButtonText.Text = _viewModel.CurrentFilterText;
            _btFilter.ContentDescription = _viewModel.CurrentFilterText;
        }

        private void ResetFilterDescription()
        {
            _tvFilterAll.ContentDescription = _tvFilterAll.Text;
            _tvFilterAnnotated.ContentDescription = _tvFilterAnnotated.Text;
            _tvFilterDraft.ContentDescription = _tvFilterDraft.Text;
            _tvFilterUnread.ContentDescription = _tvFilterUnread.Text;
        }

        /// <summary>
        /// The switch reads _viewModel.SortType, not the filter parameter; sortOrder sets the icon
        /// and the spoken direction. The chosen entry and the sort button get the same description,
        /// and the other entry's mark is hidden.
        /// </summary>
        public void OnSortChanged(FilterAndSortType filter, SortOrderEnum sortOrder)
        {
            var sortIcon = sortOrder == SortOrderEnum.Descending
                ? Resource.Drawable.icon_arrow_down
                : Resource.Drawable.icon_arrow_up;

            _tvSortDate.ContentDescription = _tvSortDate.Text;
            _tvSortSubject.ContentDescription = _tvSortSubject.Text;

            switch (_viewModel.SortType)
            {
                case FilterAndSortType.SortDate:
                {
                    Utils.Utils.SetVisibility(_ivSortDate, true);
                    Utils.Utils.MakeViewInvisible(_ivSortSubject, true);
                    _tvSortDate.ContentDescription = sortOrder == SortOrderEnum.Descending
                        ? _tvSortDate.Text + ", " + MessageOverviewPageViewModel.Descending
                        : _tvSortDate.Text + ", " + MessageOverviewPageViewModel.Ascending;
                    _btSort.ContentDescription = _tvSortDate.ContentDescription;
                    _ivSortDate.SetBackgroundResource(sortIcon);
                    break;
                }
                case FilterAndSortType.SortSubject:
                {
                    Utils.Utils.MakeViewInvisible(_ivSortDate, true);
                    Utils.Utils.SetVisibility(_ivSortSubject, true);
                    _tvSortSubject.ContentDescription = sortOrder == SortOrderEnum.Descending
                        ? _tvSortSubject.Text + ", " + MessageOverviewPageViewModel.Descending
                        : _tvSortSubject.Text + ", " + MessageOverviewPageViewModel.Ascending;
                    _btSort.ContentDescription = _tvSortSubject.ContentDescription;
                    _ivSortSubject.SetBackgroundResource(sortIcon);
                    break;
                }
            }

            _sortButtonText.Text = _viewModel.CurrentSortTypeText;
            _sortDirectionImage.SetImageDrawable(Resources.GetDrawable(sortIcon));
        }

        /// <summary>
        /// A gray background marks the draft choice while search is active, when its tap is
        /// ignored.
        /// </summary>
        public void OnSearchActiveChanged(bool searchActive)
        {
            _draftLinearLayout.SetBackgroundColor(Resources.GetColor(searchActive
                ? Resource.Color.grayUltralight
                : Resource.Color.White));
        }

        //End

        //Folder

        private void ShowDialogChooseFolder(IEnumerable<long> threadIds, IEnumerable<long> subscriptionIds,
            bool isPrimaryThread, List<long?> folderIdsOfSelectedThreads = null)
        {
            // The dialog gets the current folder and the selection. Its success handler closes the
            // multi-select bar and reloads the list.
            var dialog = new DialogAddFolder(Activity, threadIds, _viewModel.FolderViewModel.CurrentFolder, subscriptionIds, isPrimaryThread, folderIdsOfSelectedThreads);
            dialog.AddSuccess += OnAddSuccess;
            dialog.Show();
        }

        /// <summary>
        /// Closing the bar also unchecks the rows that were moved.
        /// </summary>
        private async void OnAddSuccess()
        {
            ShowEditActionbar(false);
            await RefreshTableViewData();
        }

        /// <summary>
        /// Rebinds drafts from the message draft database whatever the filter, then redraws;
        /// neither parameter is read.
        /// </summary>
        public void LoadListDraftWithNewDraft(MessageDraft messageDraft, long threadId = 0)
        {
            _adapter.BindDraftMessages(_viewModel.DbMessageManager);

            _adapter.NotifyDataSetChanged();
        }

        //End Folder

        private void UpdateAccessibility(bool changeScreenReaderFocus)
        {
            // When a dropdown is open, the background is hidden from the screen reader and focus
            // goes into that dropdown. When none is open, everything is made reachable again, and
            // focus returns to the last menu's button when changeScreenReaderFocus is true.
            var filterIsOpen = Utils.Utils.IsVisible(_llFilter);
            var sortIsOpen = Utils.Utils.IsVisible(_llSort);
            var menuIsOpen = filterIsOpen || sortIsOpen;

            ApplyMenuAccessibilityState(menuIsOpen);

            if (filterIsOpen)
            {
                FocusFilterMenu();
                return;
            }

            if (sortIsOpen)
            {
                FocusSortMenu();
                return;
            }

            RestoreAccessibility(changeScreenReaderFocus);
        }

        /// <summary>
        /// An open menu hides the background views completely from accessibility; a closed one
        /// makes them important again.
        /// </summary>
        private void ApplyMenuAccessibilityState(bool menuOpen)
        {
            if (menuOpen)
            {
                refresher?.HideCompletelyFromAccessibility();
                _createNewThreadBtn?.HideCompletelyFromAccessibility();
                _searchBar?.HideCompletelyFromAccessibility();
                _emptyListInfoText?.HideCompletelyFromAccessibility();
            }
            else
            {
                refresher?.SetImportantForAccessibility(true);
                _createNewThreadBtn?.SetImportantForAccessibility(true);
                _searchBar?.SetImportantForAccessibility(true);
                _emptyListInfoText?.SetImportantForAccessibility(true);
            }
        }

        /// <summary>
        /// Hides the other toolbar buttons and links traversal order from the filter button to the
        /// first filter entry, which then takes focus.
        /// </summary>
        private void FocusFilterMenu()
        {
            _btSort?.HideCompletelyFromAccessibility();
            _helpTooltipButton?.HideCompletelyFromAccessibility();
            _btSettings?.HideCompletelyFromAccessibility();
            _btMapper?.HideCompletelyFromAccessibility();

            _btFilter?.SetTraversalBefore(_tvFilterAll);
            _tvFilterAll?.SetTraversalAfter(_btFilter);

            _tvFilterAll?.RequestAccessibilityFocus();
        }

        /// <summary>
        /// Same as FocusFilterMenu for the sort dropdown and its date entry.
        /// </summary>
        private void FocusSortMenu()
        {
            _btFilter?.HideCompletelyFromAccessibility();
            _helpTooltipButton?.HideCompletelyFromAccessibility();
            _btSettings?.HideCompletelyFromAccessibility();
            _btMapper?.HideCompletelyFromAccessibility();

            _btSort?.SetTraversalBefore(_tvSortDate);
            _tvSortDate?.SetTraversalAfter(_btSort);

            _tvSortDate?.RequestAccessibilityFocus();
        }

        /// <summary>
        /// Makes all toolbar buttons reachable. Focus moves only when asked, to the button of
        /// _lastOpenMenu.
        /// </summary>
        private void RestoreAccessibility(bool changeScreenReaderFocus)
        {
            _btFilter?.SetImportantForAccessibility(true);
            _btSort?.SetImportantForAccessibility(true);
            _helpTooltipButton?.SetImportantForAccessibility(true);
            _btSettings?.SetImportantForAccessibility(true);
            _btMapper?.SetImportantForAccessibility(true);

            if (!changeScreenReaderFocus) return;

            if (_lastOpenMenu == OpenMenu.Filter)
            {
                _btFilter?.RequestAccessibilityFocus();
            }
            else if (_lastOpenMenu == OpenMenu.Sort)
            {
                _btSort?.RequestAccessibilityFocus();
            }
        }

        // MARK: IAulaNotificationHandler impl

        /// <summary>
        /// For updating badges for     Messages /  Kalender / Meddelelser
        /// </summary>
        public async Task OnUpdateAppNotifications(NotificationType notificationType)
        {
            // Posts the badge update to the main thread and returns before it completes.
            ThreadingUtils.ExecuteOnMainThread(async () => { await UpdateNotifications(); });
        }

        /// <summary>
        /// For displaying notifications when load tabbar bar
        /// </summary>
        public async void LoadAppNotificationsOnStart()
        {
        }

        private async Task UpdateNotifications()
        {
            // Hidden first, so the badge stays hidden when the user lacks folder access or the
            // count is zero.
            Utils.Utils.SetVisibility(_tvNotificationBadge, false);
            if (MessageOverviewPageViewModel.CanAccessToFolderAndCommonInbox)
            {
                await _viewModel.LoadNotification();
                if (_viewModel.BadgeNumberOfCurrentFolder > 0)
                {
                    Utils.Utils.SetVisibility(_tvNotificationBadge, true);
                    _tvNotificationBadge.BadgeText = _viewModel.BadgeNumberOfCurrentFolderFormattedString;
                    // The folder button's description gains the notification text while the badge
                    // shows.
                    _btMapper.ContentDescription = _viewModel.FolderViewModel.CurrentFolder.Name + " " +
                                                   _viewModel.AccessFolderWithNotification;
                }
            }
        }


        /// <summary>
        /// For updating UI on read / deletion of specific required thread
        /// </summary>
        public async void OnDeleteAppNotifications(object sender, NotificationChangeArguments arg)
        {
            // Any deletion notification triggers the same badge refresh, with a default
            // notification type.
            await OnUpdateAppNotifications(default);
        }

        //Lifecycle call
        public void OnCameBackFromPinScreenFragment()
        {
            // Returning from the PIN screen reloads the list without awaiting it.
            RefreshTableViewData();
        }

        /// <summary>
        /// Choosing a different folder clears the search (without awaiting it) and the search text.
        /// Any choice then sets the folder, refreshes the placeholder, participants strip, button
        /// text, icon and auto-reply visibility, clears the thread pane and scrolls to the top. The
        /// reload itself is left to the next OnMainModuleResume through _forceReload.
        /// </summary>
        public void OnFolderChosen(IMessageFolderListItem folder)
        {
            ThreadingUtils.ExecuteOnMainThread(() => ShowSpinner(true));

            if (!(folder.Equals(_viewModel.FolderViewModel.CurrentFolder)))
            {
                OnSearchClear();
                _searchBar.Text = string.Empty;
            }

            _viewModel.FolderViewModel.CurrentFolder = folder;

            SetSearchBarPlaceholderText();

            BindCommonInboxParticipantsSection();

            _searchBar.UpdateFolderNameVisibilityAndText(string.Empty);

            _btMapper.Text = folder.Name;
            _btMapper.ContentDescription = folder.Name + " " + folder.NotificationBadges;
            _mainActivity.RemoveMessageThread();
            ListView.SetSelection(0);
            _forceReload = true;
            UpdateFolderIcon(folder);
            SetAutoReplyVisibility();
        }

        /// <summary>
        /// Shows the strip with the participant count only when the current folder is a common
        /// inbox, and hides it otherwise.
        /// </summary>
        private void BindCommonInboxParticipantsSection()
        {
            if (_viewModel.FolderViewModel.CurrentFolder is IMessageCommonInboxListItem commonInbox)
            {
                Utils.Utils.SetVisibility(_commonInboxParticipantsContainer, true);
                _commonInboxParticipantsCountTextView.Text = commonInbox.Participants.Count.ToString();
            }
            else
            {
                Utils.Utils.SetVisibility(_commonInboxParticipantsContainer, false);
            }
        }

        /// <summary>
        /// A common inbox at IndentLevel 1 gets the child-inbox icon, any other common inbox the
        /// inbox icon, and every other folder the folder icon. The icon gets 8 of right padding
        /// before it is set as the button's left drawable.
        /// </summary>
        private void UpdateFolderIcon(IMessageFolderListItem folder)
        {
            var iconResourceId = folder is IMessageCommonInboxListItem
                ? (folder.IndentLevel == 1 ? Resource.Drawable.inbox_children : Resource.Drawable.inbox)
                : Resource.Drawable.folder;
            var icon = ContextCompat
                .GetDrawable(Context, iconResourceId)
                ?.SetPadding(Context, left: 0, top: 0, right: 8, bottom: 0);
            _btMapper.SetCompoundDrawablesWithIntrinsicBounds(icon, null, null, null);
        }

        /// <summary>
        /// Posted to the main thread so view-model callbacks from any thread can drive the
        /// spinners.
        /// </summary>
        public void StartLoading()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                ShowSpinner(true);
                _searchBar.StartLoading();
            });
        }

        public void StopLoading()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                ShowSpinner(false);
                _searchBar.StopLoading();
            });
        }

        //Insert new messages into cell
        public void InsertMessagesForBundle(List<MessageOverviewCellData> bundleData)
        {
            var index = _adapter.Data.IndexOf(SelectedItem);
            var parentIndex = _adapter.Data.FindIndex(thr => thr.ThreadId == SelectedItem.ThreadId);
            var indexList = new List<int>();
            for (var i = 0; i < bundleData.Count; i++)
            {
                var indexValue = parentIndex;
                indexList.Add(indexValue);
            }

            if (SelectedItem.isFoldOutHeaderExpanded)
            {
                _adapter.Data.RemoveRange(index + 1, bundleData.Count);
                ThreadingUtils.ExecuteOnMainThread(() => _adapter.NotifyDataSetChanged());
                SelectedItem.isFoldOutHeaderExpanded = false;
            }
            else
            {
                _adapter.Data.InsertRange(index + 1, bundleData);
                ThreadingUtils.ExecuteOnMainThread(() => _adapter.NotifyDataSetChanged());
                SelectedItem.isFoldOutHeaderExpanded = true;
            }
        }
        

        /// <summary>
        /// Only PRIMARY_THREAD_MOVE_REQUEST_CODE is handled, and only a Result.Ok return reloads
        /// the list.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            
            switch (requestCode)
            {
                case PRIMARY_THREAD_MOVE_REQUEST_CODE:
                    if (resultCode == (int)Result.Ok)
                    {
                       await RefreshTableViewData();
                    }
                    break;
            }
        }

        /// <summary>
        /// Which filter-sort dropdown is open, as read by GetOpenMenu and remembered in
        /// _lastOpenMenu.
        /// </summary>
        private enum OpenMenu
        {
            None,
            Filter,
            Sort
        }
    }
}
