using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;
using I18NPortable;

namespace TellaRa.Droid.Activities.Messages.MessageFolder
{
    /// <summary>
    /// Lets the user choose a folder of the inbox being viewed and moves the chosen threads there;
    /// AddSuccess is raised once the server moved them.
    /// </summary>
    public class DialogAddFolder : Dialog
    {
        private readonly long[] _threadIds;
        private readonly long[] _subscriptionIds;
        private readonly IMessageFolderListItem _currentFolder;
        private readonly List<long?> _folderIdsOfSelectedThreads;
        private readonly MessageFolderViewModel _folderViewModel;
        private readonly MessageFolderAdapter _adapter = new MessageFolderAdapter { IsDialog = true };

        public event Action AddSuccess;

        public DialogAddFolder(Activity activity, IEnumerable<long> threadIds, IMessageFolderListItem currentFolder,
            IEnumerable<long> subscriptionIds, bool isPrimaryThread, List<long?> folderIdsOfSelectedThreads = null) : base(activity)
        {
            // Null thread or subscription lists become empty arrays, so the move request never
            // gets null.
            _threadIds = threadIds?.ToArray() ?? Array.Empty<long>();
            _subscriptionIds = subscriptionIds?.ToArray() ?? Array.Empty<long>();
            _currentFolder = currentFolder;
            _folderIdsOfSelectedThreads = folderIdsOfSelectedThreads;
            // A common-inbox folder loads the folders of that common inbox. Any other folder loads
            // the user's own folders.
            _folderViewModel = currentFolder is IMessageCommonInboxListItem commonInbox
                ? new MessageFolderViewModel(commonInbox.CommonInboxId, commonInbox.InstitutionCode)
                : new MessageFolderViewModel();

            SetContentView(Resource.Layout.dialog_add_folder);
            FindViewById<TextView>(Resource.Id.tvTitleToolbar).Text = "MESSAGE_MOVE_TO_FOLDER".Translate();
            var list = FindViewById<RecyclerView>(Resource.Id.rvListFolder);
            list.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(activity));
            list.SetAdapter(_adapter);
            _adapter.ItemClick += (sender, folder) => MoveThreads(folder);
        }

        public override async void Show()
        {
            base.Show();
            // The dialog is shown first and filled in once the folders arrive.
            await _folderViewModel.LoadFolderOverviewPageList(false, false, false);
            // The folder the threads are in already is no target, nor are rows that are no folder.
            _adapter.UpdateData(_folderViewModel.Folders.Where(folder => folder.Selectable && !IsFolderOfSelectedThreads(folder)));
        }

        private bool IsFolderOfSelectedThreads(IMessageFolderListItem folder)
        {
            // Without the folder ids of the chosen threads, the folder being viewed counts as the
            // one they are all in. A folder is excluded only when every chosen thread is in it.
            // Threads spread over several folders, or an empty id list, exclude none.
            var folderIds = _folderIdsOfSelectedThreads ?? new List<long?> { _currentFolder?.Id };
            return folderIds.Count > 0 && folderIds.All(id => id == folder.Id);
        }

        private async void MoveThreads(IMessageFolderListItem folder)
        {
            // The common inbox comes from the folder being viewed, not from the target.
            var commonInboxId = (_currentFolder as IMessageCommonInboxListItem)?.CommonInboxId;
            var arguments = new MoveThreadsToFolderRequestArguments(_threadIds, folder.Id, commonInboxId)
            {
                SubscriptionIds = _subscriptionIds
            };
            var ok = await new FolderServiceManager().PostMoveThreadsToFolder(arguments);
            // On failure the dialog stays open and AddSuccess is not raised.
            if (!ok) return;

            AddSuccess?.Invoke();
            Dismiss();
        }
    }
}
