using TellaRa.Enums.Comments;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Comments.DTO;
using TellaRa.Models.Common;
using TellaRa.Models.Comments.Parameter;
using TellaRa.Models.Notification.Api;
using TellaRa.ServiceManagers;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Web;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Notification;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.Comments
{
    /// <summary>
    /// The comments on one item (a post or a media), loaded a page at a time. The list is shown as
    /// sections: an optional first section with one "load more" row while older comments remain on
    /// the server, then one section per top-level comment holding the comment and its loaded
    /// replies. Comments are shown oldest first, so the newest sits next to the editor.
    /// </summary>
    public class CommentPagedListViewModel
    {
        public const int PageSize = 10;

        public static string CANCEL_ANSWER => "CANCEL".Translate();
        public static string COMMENTS_COMMENT_PLACEHOLDER => "COMMENTS_COMMENT_PLACEHOLDER".Translate();
        public static string COMMENTS_SUBCOMMENT_PLACEHOLDER => "COMMENTS_SUBCOMMENT_PLACEHOLDER".Translate();
        public static string COMMENTS_WRITE_COMMENT => "COMMENTS_WRITE_COMMENT".Translate();
        public static string COMMENT_WRITE_COMMENT => "COMMENT_WRITE_COMMENT".Translate();
        public static string COMMENT_EDITING_A_COMMENT => "COMMENT_EDITING_A_COMMENT".Translate();
        public static string COMMENT_LOAD_MORE_COMMENT => "COMMENT_LOAD_MORE_COMMENT".Translate();
        public static string COMMENT_LOAD_REPLY => "COMMENT_LOAD_REPLY".Translate();
        public static string COMMENT_RESPONDING_TO_COMMENT => "COMMENT_RESPONDING_TO_COMMENT".Translate();

        private readonly ICommentServiceManager _commentServiceManager;

        public CommentPagedListViewModel(CommentItem commentableItem) : this(commentableItem, new CommentServiceManager())
        {
        }

        public CommentPagedListViewModel(CommentItem commentableItem, ICommentServiceManager commentServiceManager)
        {
            CommentableItem = commentableItem;
            _commentServiceManager = commentServiceManager;
        }

        public CommentItem CommentableItem { get; }

        /// <summary>
        /// Top-level comments, oldest first.
        /// </summary>
        public List<CommentViewModel> Comments { get; private set; } = new();

        public int TotalResultCount { get; private set; }

        public List<CommentableInstitutionProfile> CommentableInstitutionProfiles { get; private set; } = new();

        public CommentableInstitutionProfile SelectedInstitutionProfile { get; set; }

        public CommentViewModel EditingComment { get; set; }

        public CommentViewModel ReplyToComment { get; set; }

        /// <summary>
        /// The user may comment unless the host turned commenting off (a media whose album does not
        /// allow comments); the screen reads it before the comments are loaded.
        /// </summary>
        public bool AllowComment { get; set; } = true;

        public bool ShouldShowInstitutionPicker => CommentableInstitutionProfiles.Count > 1;

        public bool HasMoreComments => TotalResultCount > Comments.Count;

        private int FirstCommentSection => HasMoreComments ? 1 : 0;

        public int SectionCount() => FirstCommentSection + Comments.Count;

        /// <summary>
        /// A comment section has the comment, its loaded replies, and one "load more" row while only
        /// part of the replies is loaded.
        /// </summary>
        public int RowCount(int section)
        {
            if (section < FirstCommentSection)
                return 1;

            var comment = CommentAtSection(section);
            if (comment == null)
                return 0;

            var rows = 1 + comment.SubComments.Count;
            if (comment.SubComments.Count > 0 && comment.RemainingSubCommentCount > 0)
                rows++;
            return rows;
        }

        /// <summary>
        /// Null for a "load more" row.
        /// </summary>
        public CommentViewModel GetComment(int row, int section)
        {
            var comment = CommentAtSection(section);
            if (comment == null)
                return null;
            if (row == 0)
                return comment;
            return row - 1 < comment.SubComments.Count ? comment.SubComments[row - 1] : null;
        }

        private CommentViewModel CommentAtSection(int section)
        {
            var index = section - FirstCommentSection;
            return index >= 0 && index < Comments.Count ? Comments[index] : null;
        }

        /// <summary>
        /// Only the author may edit, that is a comment written as one of the user's own institution
        /// profiles, and only while it still stands.
        /// </summary>
        public bool CanEditComment(CommentViewModel comment)
        {
            if (comment == null || comment.IsDeleted || comment.IsReported || comment.CreatorInstitutionProfileId == null)
                return false;
            return CommentableInstitutionProfiles.Any(x => x.InstitutionProfileId == comment.CreatorInstitutionProfileId);
        }

        public async Task<bool> LoadCommentsAndDeleteBadgeUnreadNotifications()
        {
            var page = await _commentServiceManager.GetComments(new GetCommmentsRequestModel
            {
                ParentType = CommentableItem.Type,
                ParentId = CommentableItem.Id,
                StartIndex = 0,
                Limit = PageSize
            });
            if (page == null)
                return false;

            TotalResultCount = page.TotalResultCount;
            Comments = ToDisplayOrder(page.Comments);
            CommentableInstitutionProfiles = page.CommentableInstitutionProfiles ?? new List<CommentableInstitutionProfile>();
            SelectedInstitutionProfile = CommentableInstitutionProfiles.Any()
                ? TopBarUtils.DefaultCommentableInstitutionBasedOnTopBar(CommentableInstitutionProfiles)
                : null;

            await DeleteBadgeUnreadNotifications();
            return true;
        }

        /// <summary>
        /// Loads the next page of older comments and puts it above the ones shown.
        /// </summary>
        public async Task<bool> LoadMoreCommentsAndDeleteBadgeUnreadNotifications()
        {
            var page = await _commentServiceManager.GetComments(new GetCommmentsRequestModel
            {
                ParentType = CommentableItem.Type,
                ParentId = CommentableItem.Id,
                StartIndex = Comments.Count,
                Limit = PageSize
            });
            if (page == null)
                return false;

            TotalResultCount = page.TotalResultCount;
            var loadedIds = Comments.Select(x => x.Id).ToHashSet();
            var older = ToDisplayOrder(page.Comments).Where(x => !loadedIds.Contains(x.Id));
            Comments = older.Concat(Comments).ToList();

            await DeleteBadgeUnreadNotifications();
            return true;
        }

        /// <summary>
        /// Loads every reply of a top-level comment.
        /// </summary>
        public async Task<bool> LoadSubComments(CommentViewModel comment)
        {
            var parent = comment?.Parent ?? comment;
            if (parent == null)
                return false;

            var page = await _commentServiceManager.GetComments(new GetCommmentsRequestModel
            {
                ParentType = CommentType.Comment,
                ParentId = parent.Id,
                StartIndex = 0,
                Limit = Math.Max(parent.CommentCount, PageSize)
            });
            if (page == null)
                return false;

            parent.SubComments = ToDisplayOrder(page.Comments, parent);
            parent.CommentCount = Math.Max(page.TotalResultCount, parent.SubComments.Count);
            return true;
        }

        /// <summary>
        /// Sends the editor text: an edit of EditingComment, a reply to ReplyToComment, or else a new
        /// comment on the item. Empty text is not sent.
        /// </summary>
        public async Task<AddCommentResultViewModel> AddComment(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new AddCommentResultViewModel { Success = false };

            if (EditingComment != null)
            {
                var edited = EditingComment;
                var success = await _commentServiceManager.UpdateComment(new UpdateCommentRequestModel { CommentId = edited.Id, Content = text });
                if (success)
                {
                    edited.Content = text;
                    edited.UpdatedAt = DateTime.Now;
                    EditingComment = null;
                }
                return new AddCommentResultViewModel { Success = success, ResultCommentIndexPath = success ? IndexPathOf(edited) : null };
            }

            var replyTo = ReplyToComment?.Parent ?? ReplyToComment;
            var item = replyTo != null
                ? new CommentItem { Type = CommentType.Comment, Id = replyTo.Id }
                : CommentableItem;
            var added = await _commentServiceManager.AddComment(new AddCommentRequestModel
            {
                CommentableItem = item,
                Content = text,
                CreatorInstProfileId = SelectedInstitutionProfile?.InstitutionProfileId ?? 0
            });
            if (added == null)
                return new AddCommentResultViewModel { Success = false };

            var shown = added;
            if (replyTo != null)
            {
                shown.Parent = replyTo;
                replyTo.SubComments.Add(shown);
                replyTo.CommentCount++;
            }
            else
            {
                Comments.Add(shown);
                TotalResultCount++;
            }
            ReplyToComment = null;
            return new AddCommentResultViewModel { Success = true, ResultCommentIndexPath = IndexPathOf(shown) };
        }

        /// <summary>
        /// A deleted comment stays in place, drawn as removed, so its replies keep their thread.
        /// </summary>
        public async Task<bool> DeleteComment(CommentViewModel comment)
        {
            if (comment == null)
                return false;

            var success = await _commentServiceManager.DeleteComment(new DeleteCommentRequestModel
            {
                CommentId = comment.Id,
                ParentType = comment.IsSubComment ? CommentType.Comment : CommentableItem.Type
            });
            if (success)
            {
                comment.IsDeleted = true;
                if (EditingComment == comment)
                    EditingComment = null;
                if (ReplyToComment == comment)
                    ReplyToComment = null;
            }
            return success;
        }

        /// <summary>
        /// Asks whether to leave with an unsent comment; true means leave.
        /// </summary>
        public static async Task<bool> UnfinishedWorkCommentDialog()
        {
            var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            return await dialogService.Show(new ConfirmBoxTexts
            {
                Title = ConfirmBoxTexts.GenericWarningTitle,
                Description = "COMMENTS_UNFINISHED_WORK_WARNING".Translate(),
                OKBtnTxt = "BUTTON_YES".Translate().ToUpper(),
                CancelBtnTxt = "CANCEL".Translate().ToUpper(),
                ShowConfirmBox = true
            });
        }

        public IndexPath IndexPathOf(CommentViewModel comment)
        {
            var top = comment.Parent ?? comment;
            var index = Comments.IndexOf(top);
            if (index < 0)
                return null;
            var row = comment.Parent == null ? 0 : top.SubComments.IndexOf(comment) + 1;
            return new IndexPath(index + FirstCommentSection, row);
        }

        /// <summary>
        /// The server sends the newest first; the screen shows the oldest first.
        /// </summary>
        private static List<CommentViewModel> ToDisplayOrder(List<CommentResultModel> comments, CommentViewModel parent = null)
        {
            return (comments ?? new List<CommentResultModel>())
                .OrderBy(x => x.CreatedAt)
                .Select(x => new CommentViewModel(x, parent))
                .ToList();
        }

        /// <summary>
        /// Reading a post's comments clears the user's badge notifications of new comments on it,
        /// and tells the lists to refresh their unread counts.
        /// </summary>
        private async Task DeleteBadgeUnreadNotifications()
        {
            if (CommentableItem.Type != CommentType.Post)
                return;

            var area = CommentableItem.Type.ToNotificationAreaEnum();
            var badges = await NotificationDataManager.Instance.GetBadgeNotificationViewModels(area);
            var toDelete = badges
                .Where(x => x.PostId == CommentableItem.Id && x.NotificationEventType == NotificationEventType.NewPostComment)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                .ToArray();
            if (!toDelete.Any())
                return;

            var response = await new NotificationServiceManager().DeleteNotifications(toDelete, area, NotificationType.Badge);
            if (response?.Success ?? false)
            {
                CommentMessagingCenter.NotifyUnreadCommentCountChanged(this,
                    new CommentMessagingCenter.CommentChangeArguments(CommentMessagingCenter.CommentChangeType.UnreadCount, CommentableItem.Type));
            }
        }
    }
}
