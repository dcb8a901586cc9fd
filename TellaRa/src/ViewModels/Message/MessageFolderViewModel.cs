using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using I18NPortable;

namespace TellaRa.ViewModels.Message
{
    /// <summary>
    /// Where the user is in the messages module: the current inbox (own or common) and folder, and
    /// the folder list of the folder page. The mailbox owner of requests follows the current inbox.
    /// </summary>
    public class MessageFolderViewModel
    {
        private readonly FolderServiceManager _folderServiceManager;

        public MessageFolderViewModel() : this(true)
        {
        }

        /// <summary>
        /// With startInInbox false the current folder is left for the caller to set.
        /// </summary>
        public MessageFolderViewModel(bool startInInbox, FolderServiceManager folderServiceManager = null)
        {
            _folderServiceManager = folderServiceManager ?? new FolderServiceManager();
            if (startInInbox)
            {
                CurrentFolder = new FolderInboxHeaderItem();
            }
        }

        public MessageFolderViewModel(long commonInboxId, string institutionCode) : this(false)
        {
            CurrentFolder = new FolderCommonInboxHeaderItem(commonInboxId, institutionCode);
        }

        /// <summary>
        /// Places a found thread in the inbox and folder it was found in.
        /// </summary>
        public MessageFolderViewModel(BaseSearchResultMessageItem searchResultMessageItem) : this(false)
        {
            var owner = searchResultMessageItem.MailBoxOwner;
            IMessageFolderListItem inbox = owner?.RecipientType == RecipientApiType.CommonInbox
                ? new FolderCommonInboxHeaderItem(owner.Id, searchResultMessageItem.InstitutionCode)
                : new FolderInboxHeaderItem();

            if (searchResultMessageItem.FolderId is { } folderId)
            {
                var folder = new Folder((int)folderId, searchResultMessageItem.FolderName);
                CurrentFolder = inbox is FolderCommonInboxHeaderItem commonInbox
                    ? new CommonInboxFolderItem(folder, commonInbox)
                    : new MessageFolderItem(folder);
            }
            else
            {
                CurrentFolder = inbox;
            }
        }

        public IMessageFolderListItem CurrentFolder { get; set; }

        public List<IMessageFolderListItem> Folders { get; private set; } = new List<IMessageFolderListItem>();

        public bool IsInCommonInBox => CurrentFolder is IMessageCommonInboxListItem;

        public long? CurrentCommonInboxId => (CurrentFolder as IMessageCommonInboxListItem)?.CommonInboxId;

        public string CurrentCommonInboxInstitutionCode => (CurrentFolder as IMessageCommonInboxListItem)?.InstitutionCode;

        /// <summary>
        /// Inbox rows have no folder id; null means the inbox itself.
        /// </summary>
        public long? FolderIdOfCurrentFolder => CurrentFolder is MessageFolderItem ? CurrentFolder.Id : null;

        /// <summary>
        /// The folder a draft written here is stored with and restored into: the current folder's
        /// id, or null for an inbox.
        /// </summary>
        public long? FolderIdForSavingDraft => FolderIdOfCurrentFolder;

        public bool IsInDeletedThreadsFolder => CurrentFolder?.FolderType == FolderType.Deleted;

        /// <summary>
        /// The common inbox of the current folder, or the user's own institution profile.
        /// </summary>
        public RecipientApiModel MailboxOwnerForInbox => IsInCommonInBox
            ? new RecipientApiModel(CurrentCommonInboxId, true)
            : new RecipientApiModel(null, false);

        /// <summary>
        /// Builds the folder list: the own inbox and its folders, then, when asked for, a section
        /// with each common inbox and its folders. Deleted-threads folders and the create-folder
        /// row are put last under each inbox, only when asked for.
        /// </summary>
        public async Task LoadFolderOverviewPageList(bool includeCommonInboxes, bool includeDeletedFolders, bool includeCreateFolderButton)
        {
            var result = new List<IMessageFolderListItem>();

            var ownInbox = new FolderInboxHeaderItem();
            result.Add(ownInbox);
            var ownFolders = await _folderServiceManager.GetFolders(new GetFoldersArguments(includeDeletedFolders));
            result.AddRange(OrderFolders(ownFolders, includeDeletedFolders, includeCreateFolderButton, f => new MessageFolderItem(f)));

            if (includeCommonInboxes)
            {
                var commonInboxes = await _folderServiceManager.GetCommonInboxes(new GetCommonInboxesArguments
                {
                    InstitutionProfileIds = ProfileManager.Instance.InstitutionProfileIdList.ToArray()
                });
                if (commonInboxes.Any())
                {
                    result.Add(new FolderSectionItem("MESSAGE_COMMON_INBOXES".Translate(), 0, null, true));
                }
                foreach (var commonInboxDto in commonInboxes)
                {
                    var commonInbox = new FolderCommonInboxHeaderItem(commonInboxDto);
                    result.Add(commonInbox);
                    result.AddRange(OrderFolders(commonInboxDto.Folders ?? new List<Folder>(), includeDeletedFolders, includeCreateFolderButton,
                        f => new CommonInboxFolderItem(f, commonInbox)));
                }
            }

            Folders = result;
        }

        private static IEnumerable<IMessageFolderListItem> OrderFolders(IEnumerable<Folder> folders, bool includeDeletedFolders, bool includeCreateFolderButton,
            System.Func<Folder, MessageFolderItem> createItem)
        {
            var list = folders.ToList();
            foreach (var folder in list.Where(f => f.Type == FolderType.Normal))
            {
                yield return createItem(folder);
            }
            if (includeCreateFolderButton)
            {
                yield return createItem(new Folder(null, "MESSAGE_CREATE_FOLDER".Translate()) { Type = FolderType.ButtonCell });
            }
            if (includeDeletedFolders)
            {
                foreach (var folder in list.Where(f => f.Type == FolderType.Deleted))
                {
                    yield return createItem(folder);
                }
            }
        }

        /// <summary>
        /// The deleted-threads folder of the current inbox, null when it has none.
        /// </summary>
        public async Task<Folder> GetCurrentDeletedThreadsFolder()
        {
            var folders = await _folderServiceManager.GetFolders(new GetFoldersArguments(true) { CommonInboxId = CurrentCommonInboxId });
            return folders.FirstOrDefault(f => f.Type == FolderType.Deleted);
        }

        /// <summary>
        /// Creates the folder in the current inbox; an empty name is refused without a call.
        /// </summary>
        public async Task<bool> CreateNewFolder(CreateFolderPageViewModel createFolderPageViewModel, long? parentFolderId)
        {
            var name = createFolderPageViewModel?.FolderName?.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            var response = await _folderServiceManager.PostNewFolder(new CreateFolderArguments(name, CurrentCommonInboxId));
            return response?.Success ?? false;
        }

        public async Task<bool> UpdateFolder(IMessageFolderListItem folder)
        {
            if (folder?.Id is not { } folderId || string.IsNullOrWhiteSpace(folder.Name))
            {
                return false;
            }
            return await _folderServiceManager.UpdateFolder(new UpdateFolderArguments(folderId, folder.Name.Trim()));
        }

        public async Task<bool> DeleteFolder(IMessageFolderListItem folder)
        {
            if (folder?.Id is not { } folderId)
            {
                return false;
            }
            return await _folderServiceManager.PostDeleteFolder(folderId);
        }

        /// <summary>
        /// Opening a common inbox clears its "added to common inbox" notifications.
        /// </summary>
        public async Task DeleteCommonInboxNotification(IMessageFolderListItem folder)
        {
            if (folder is FolderCommonInboxHeaderItem commonInbox)
            {
                var notifications = await NotificationDataManager.Instance.GetMessageViewModel();
                await notifications.DeleteNewCommonInboxNotification(commonInbox.CommonInboxId);
            }
        }

        /// <summary>
        /// Counts the unread threads of each row from the message notifications: a row counts the
        /// threads of its own inbox and folder. Common inboxes the user was just added to are
        /// marked as new.
        /// </summary>
        public async Task UpdateFolderBadgeNotification()
        {
            var notifications = (await NotificationDataManager.Instance.GetMessageViewModel())?.NotificationMessages
                                ?? new List<NotificationMessageViewModel>();
            foreach (var folder in Folders)
            {
                var commonInboxId = (folder as IMessageCommonInboxListItem)?.CommonInboxId;
                var folderId = folder is MessageFolderItem ? folder.Id : null;
                if (folder is FolderSectionItem)
                {
                    continue;
                }

                var count = notifications
                    .Where(n => n.CommonInboxId == commonInboxId && n.FolderId == folderId
                                && n.NotificationEventType != Enums.Notifications.NotificationEventType.AddedToCommonInbox)
                    .Select(n => n.ThreadId)
                    .Distinct()
                    .Count();
                folder.NotificationBadges = count.ToString();

                if (folder is FolderCommonInboxHeaderItem header)
                {
                    header.ShouldShowNewItemNotification = notifications.Any(n => n.CommonInboxId == header.CommonInboxId
                                                                                  && n.NotificationEventType == Enums.Notifications.NotificationEventType.AddedToCommonInbox);
                }
            }
        }
    }
}
