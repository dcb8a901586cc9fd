/*
 * Shows the selectable folder list and owns its loading, pull-to-refresh and edit mode. It creates
 * its own MessageFolderViewModel, loads folders into a MessageFolderAdapter, and routes adapter
 * clicks through a shared click helper. Clicks become either CreateNewOrEditFolder or BackToMain
 * events for the hosting activity, and delete or update calls on the view model followed by a
 * reload. Edit mode is stored on the adapter. This fragment's IsEdit only records the mode at the
 * moment a create or edit request was raised. Notification updates refresh badge counts and
 * re-feed the adapter on the main thread.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.Features;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Notifications;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;
using TellaRa.ViewModels.Notification;
using TellaRa.Droid.CustomViews;
using System.Threading.Tasks;

namespace TellaRa.Droid.Activities.Messages.MessageFolder
{
    public class MessageFolderFragment : AulaBaseFragment, IAulaNotificationHandler
    {
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        public delegate void OnCreateNewOrEditFolder(bool isEdit,IMessageFolderListItem folder);
        private RecyclerView _rvListFolder;
        private SwipeRefreshLayout _refresher;

        private MessageFolderAdapter _adapter;

        private NotificationMessageListViewModel _notificationVM;

        private MessageFolderViewModel _messageFolderViewModel;
        public bool IsEdit { get; set; }
        public event OnCreateNewOrEditFolder CreateNewOrEditFolder;

        public delegate void OnBackToMain(IMessageFolderListItem folder);
        public event OnBackToMain BackToMain;

        public static MessageFolderFragment NewInstance() => new MessageFolderFragment();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.FragmentMessageFolder, container, false);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The view model is created here, so it is null until the view exists. Notification
            // callbacks arriving earlier would fail on it.
            _messageFolderViewModel = new MessageFolderViewModel();
            // The setup order matters. _refresher must exist before the initial load sets
            // Refreshing, and _adapter must exist before that load hands it data.
            CreateView(view);
            CreateRefreshListFolder(view);
            CreateRecyclerView();
            GetListFolderAndUpdateAsync();
        }

        private void CreateView(View view)
        {
            _rvListFolder = view.FindViewById<RecyclerView>(Resource.Id.rvListFolder);
            _rvListFolder.ContentDescription = MessageOverviewPageViewModel.AccessFolderListText;
        }

        private void CreateRecyclerView()
        {
            _adapter = new MessageFolderAdapter();

            _adapter.ItemClick += (object s, IMessageFolderListItem e) => _stressClickHelper.Run(() => OnItemCLick(s, e));
            _adapter.DeleteFolderClick += (object s, IMessageFolderListItem e) => _stressClickHelper.Run(() => OnDeleteItemCLick(s, e));
            _adapter.UpdateFolderClick += (object s, IMessageFolderListItem e) => _stressClickHelper.Run(() => OnUpdateItemClick(s, e));

            // The layout manager is built from the host activity, so this requires the fragment to
            // be attached.
            var itemManager = new OutOfBoundCatchingLinearLayoutManager(Activity);
            _rvListFolder.SetLayoutManager(itemManager);
            _rvListFolder.AddItemDecoration(new DividerItemDecoration(Activity, DividerItemDecoration.Vertical));
            _rvListFolder.SetAdapter(_adapter);
        }

        /// <summary>
        /// Awaits the view model update, reloads with edit mode kept (ReloadListFolder defaults to
        /// true), and rebinds so the cells stay in edit layout.
        /// </summary>
        private async void OnUpdateItemClick(object s, IMessageFolderListItem folder)
        {
            await _messageFolderViewModel.UpdateFolder(folder);
            await ReloadListFolder();
            UpdateUIEdit();
        }

        private async void OnDeleteItemCLick(object s, IMessageFolderListItem folder)
        {
            await _messageFolderViewModel.DeleteFolder(folder);
            await ReloadListFolder();
            UpdateUIEdit();
        }

        /// <summary>
        /// Shows the refresh spinner during the load. If the context check fails after the await,
        /// it returns without touching the adapter or the spinner.
        /// </summary>
        private async Task GetListFolderAndUpdateAsync()
        {
            _refresher.Refreshing = true;
            await _messageFolderViewModel.LoadFolderOverviewPageList(true, true, true);
            if (!Context.CheckIfShouldContinue())
            {
                return;
            }
            _adapter.UpdateData(_messageFolderViewModel.Folders);
            _refresher.Refreshing = false;
        }
        
        /// <summary>
        /// In edit mode only custom folders react. A custom folder always goes to the activity as a
        /// create or edit request, carrying the current edit flag, so a non-edit tap reaches the
        /// activity's create branch. Any other folder, outside edit mode, clears its common inbox
        /// notification and then ends the picker through BackToMain.
        /// </summary>
        private async void OnItemCLick(object sender,IMessageFolderListItem folder)
        {
            if(_adapter.IsEdit && folder.FolderType != Models.MessageThreads.Folders.FolderType.CustomFolder){
                return;
            }
            else if(folder.FolderType == Models.MessageThreads.Folders.FolderType.CustomFolder)
            {
                CreateNewOrEditFolder(_adapter.IsEdit,folder);
                IsEdit = _adapter.IsEdit;
            }else{
                await _messageFolderViewModel.DeleteCommonInboxNotification(folder);
                BackToMain(folder);
            }
        }

        /// <summary>
        /// Edit mode is forced off only when isEdit is false. The default true keeps whatever mode
        /// the adapter is in.
        /// </summary>
        public async Task ReloadListFolder(bool isEdit = true)
        {
            if(!isEdit)
            {
                _adapter.EditFolder(isEdit);
            }
            await GetListFolderAndUpdateAsync();
        }

        private void CreateRefreshListFolder(View view)
        {
            _refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.refreshFolders);
            // The value passed is a resource id, not a resolved colour value.
            _refresher.SetColorSchemeColors(Resource.Color.color_action_blue);
            _refresher.Refresh += OnPullToRefreshTriggered;
        }

        private void OnPullToRefreshTriggered(object sender, System.EventArgs e)
        {
            GetListFolderAndUpdateAsync();
        }

        /// <summary>
        /// Toggles edit mode and disables pull-to-refresh while editing, so a reload cannot run in
        /// the middle of an edit. If the view was never created, the adapter is null and the host
        /// activity is finished instead.
        /// </summary>
        public void EditFolder()
        {
            if(_adapter != null)
            {
                _adapter.IsEdit = !_adapter.IsEdit;
                UpdateUIEdit();
                _refresher.Enabled = !_adapter.IsEdit;
                return;
            }
            Activity.Finish();
        }

        /// <summary>
        /// Runs after the create or edit overlay closes. It rebinds the cells only when the list is
        /// not in edit mode.
        /// </summary>
        public void ReloadScreenAfterCreate()
        {
            if(_adapter != null && !_adapter.IsEdit)
            {
                UpdateUIEdit();
            }
        }

        /// <summary>
        /// True when the list is not in edit mode. The activity reads this before toggling.
        /// </summary>
        public bool GetScreenStatus()
        {
            return !_adapter.IsEdit;
        }
        
        /// <summary>
        /// Reapplies the adapter's current flag, which forces a full rebind without changing the
        /// mode.
        /// </summary>
        private void UpdateUIEdit()
        {
            _adapter.EditFolder(_adapter.IsEdit);
        }
        
        /// <summary>
        /// Both notification entry points marshal onto the main thread, because the refresh touches
        /// the adapter. The NotificationType passed in is not used by the refresh.
        /// </summary>
        public void LoadAppNotificationsOnStart()
        {
            ThreadingUtils.ExecuteOnMainThread(async () => await OnUpdateAppNotifications(NotificationType.Irrelevant));
        }

        public void OnDeleteAppNotifications(
            object sender,
            NotificationMessagingCenter.NotificationChangeArguments arg)
        {
            ThreadingUtils.ExecuteOnMainThread(async () => await OnUpdateAppNotifications(NotificationType.Irrelevant));
        }

        /// <summary>
        /// Updates the badge counts in the view model, then pushes the whole folder list to the
        /// adapter again, unless the fragment should no longer continue.
        /// </summary>
        public async Task OnUpdateAppNotifications(NotificationType notificationType)
        {
            await _messageFolderViewModel.UpdateFolderBadgeNotification();
            if (!this.CheckIfShouldContinue())
            {
                return;
            }
            _adapter.UpdateData(_messageFolderViewModel.Folders);
        }
    }
}
