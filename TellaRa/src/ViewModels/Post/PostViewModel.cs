using System.Collections.ObjectModel;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Enums.Comments;
using TellaRa.Enums.Notifications;
using TellaRa.Models.Comments.Parameter;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Notification.Api;
using TellaRa.Models.Posts.Api;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using TellaRa.ViewModels.Comments;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Notification;
using I18NPortable;

namespace TellaRa.ViewModels.Post
{
    /// <summary>
    /// One post as the post list and the post page show it.
    /// </summary>
    public class PostViewModel
    {
        public static string ImportantText => "POSTS_IMPORTANT".Translate();
        public static string PostExpiredText => "POSTS_EXPIRED".Translate();
        public static string PostPlannedText => "POSTS_PLANNED".Translate();
        public static string MoreMenuText => "ACCESS_MORE_MENU".Translate();
        public static string ReportPostText => "REPORT_POST".Translate();
        public static string DeleteTitleText => "POSTS_DELETE_TITLE".Translate();
        public static string EditActionTextViewText => "POSTS_EDITED".Translate();
        public static string GoToPostText => "POSTS_GO_TO_POST".Translate();
        public static string AccessDetailTitle => "ACCESS_POST_DETAIL".Translate();
        public static string AccessFilterList => "ACCESS_POST_FILTER_LIST".Translate();
        public static string AccessFilterPostInfo => "ACCESS_POST_FILTER_INFO".Translate();

        public static ConfirmBoxTexts GetDeleteTexts() => new ConfirmBoxTexts("POSTS_DELETE_WARNING".Translate())
        {
            Title = DeleteTitleText,
            OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        };

        /// <summary>
        /// An empty post, for a page that holds one before its post is loaded.
        /// </summary>
        public PostViewModel() : this(new PostApiDto())
        {
        }

        public PostViewModel(PostApiDto dto)
        {
            Id = dto.Id;
            InstitutionCode = dto.InstitutionCode;
            Subject = dto.Title;
            Content = dto.Content?.Html ?? string.Empty;
            CommentCount = dto.CommentCount;
            TimeStamp = dto.TimeStamp;
            OwnerProfile = dto.OwnerProfile;
            AllowComments = dto.AllowComments;
            IsImportant = dto.IsImportant;
            ImportantFrom = dto.ImportantFrom;
            ImportantTo = dto.ImportantTo;
            SharedWithGroups = dto.SharedWithGroups?.ToList() ?? new List<ShareWithGroupDto>();
            Attachments = dto.Attachments ?? new List<AulaFileResultDto>();
            RelatedProfiles = dto.RelatedProfiles?.ToList() ?? new List<ProfileApiDto>();
            CanCurrentUserReport = dto.CanCurrentUserReport;
            CanCurrentUserDelete = dto.CanCurrentUserDelete;
            CanCurrentUserComment = dto.CanCurrentUserComment;
            PublishAt = dto.PublishAt;
            ExpireAt = dto.ExpireAt;
            EditedAt = dto.EditedAt;
        }

        public long Id { get; }
        public string InstitutionCode { get; }
        public string Subject { get; }
        public string Content { get; }
        public int CommentCount { get; }
        public DateTime TimeStamp { get; }
        public ProfileApiDto OwnerProfile { get; }
        public bool AllowComments { get; }
        public bool IsImportant { get; }
        public DateTime? ImportantFrom { get; }
        public DateTime? ImportantTo { get; }
        public List<ShareWithGroupDto> SharedWithGroups { get; }
        public List<AulaFileResultDto> Attachments { get; }
        public List<ProfileApiDto> RelatedProfiles { get; }
        public bool CanCurrentUserReport { get; }
        public bool CanCurrentUserDelete { get; }
        public bool CanCurrentUserComment { get; }
        public DateTime PublishAt { get; }
        public DateTime ExpireAt { get; }
        public DateTime? EditedAt { get; }

        public int UnreadCommentCount { get; private set; }

        /// <summary>
        /// The post has a badge notification of its own, so the user has not opened it yet.
        /// </summary>
        public bool NotReadYet { get; private set; }

        public bool HasUnreadComments => UnreadCommentCount > 0;

        public bool ShowSpecialLabel => IsImportantNow || IsPlanned || IsExpired;

        public bool AllowToReport => CanCurrentUserReport && !IsOwnPost;

        public string NumberOfComments => $"{CommentCount} {(CommentCount == 1 ? "COMMENT_SINGULAR" : "COMMENT_PLURAL").Translate()}";

        public string AccessibilityTextForListItem => string.Join(", ", new[]
        {
            IsImportantNow ? ImportantText : null, Subject, AuthorDisplayName, CreatedTextForDetails
        }.Where(x => !string.IsNullOrEmpty(x)));

        /// <summary>
        /// The first group the post is shared with, and "+n" for the others, e.g. ("3.A", "+2").
        /// </summary>
        public (string, string) FirstGroupAndCountOfHiddenText => (
            SharedWithGroups.FirstOrDefault()?.Name ?? string.Empty,
            SharedWithGroups.Count > 1 ? $"+{SharedWithGroups.Count - 1}" : string.Empty);

        public string AuthorDisplayName => OwnerProfile?.FullName ?? string.Empty;

        public ImageViewModel CreatorEntity => OwnerProfile != null ? new ImageViewModel(OwnerProfile) : null;

        /// <summary>
        /// The pictures of the profiles the post concerns, in the order the server gives them.
        /// </summary>
        public List<ImageViewModel> RelatedEntities => RelatedProfiles.Select(profile => new ImageViewModel(profile)).ToList();

        /// <summary>
        /// Files are shown in two places: media in the thumbnail grid, everything else in the file
        /// list. Both are rebuilt on every read.
        /// </summary>
        public List<AulaFileResultViewModel> AttachmentsWithoutMediaFiles =>
            FileUtils.StripMediaFiles(Attachments.Select(AulaFileResultViewModel.Create)).ToList();

        public ObservableCollection<AulaMediaResultViewModel> AttachmentsWithOnlyMediaFiles =>
            new(FileUtils.GetMediaFiles(Attachments.Select(AulaFileResultViewModel.Create)).ToList());

        /// <summary>
        /// The groups the post is shared with, as a recipient label.
        /// </summary>
        public RecipientLabelViewModel GetRecipientLabelViewModel =>
            new RecipientLabelViewModel(ISearchRecipientCellDataHelper.ConvertLinkedGroupIntoViewModel(SharedWithGroups), 1);

        /// <summary>
        /// The post is written by one of the signed-in user's institution profiles.
        /// </summary>
        public bool IsOwnPost => OwnerProfile != null &&
                                 (ProfileManager.Instance.Profile?.InstitutionProfileIds?.Contains(OwnerProfile.InstitutionProfileId) ?? false);

        public bool AllowToDelete => CanCurrentUserDelete;
        public bool AllowToEdit => IsOwnPost;

        public bool IsExpired => ExpireAt < DateTime.Now;
        public bool IsPlanned => PublishAt > DateTime.Now;

        /// <summary>
        /// Marked important only within its important period; an open end keeps it important.
        /// </summary>
        public bool IsImportantNow => IsImportant &&
                                      (ImportantFrom == null || ImportantFrom.Value.Date <= DateTime.Now.Date) &&
                                      (ImportantTo == null || ImportantTo.Value.Date >= DateTime.Now.Date);

        public bool ShowEditText => EditedAt.HasValue;

        public string CreatedTextForDetails => DateUtils.GetLongDate(PublishAt);

        public string DateText => EditedAt.HasValue
            ? EditActionTextViewText + " " + DateUtils.GetLongDate(EditedAt)
            : string.Empty;

        public string CloseMoreMenuAccessibility => "ACCESS_CLOSE_MORE_MENU".Translate();

        /// <summary>
        /// Edit for the author, delete when the server allows it, report for others' posts when
        /// the server allows it.
        /// </summary>
        public List<SimpleDropdownPickerModel<PostDropDownTypeEnum>> GetMoreActions()
        {
            var actions = new List<SimpleDropdownPickerModel<PostDropDownTypeEnum>>();
            if (AllowToEdit)
                actions.Add(new SimpleDropdownPickerModel<PostDropDownTypeEnum>(PostDropDownTypeEnum.Edit, "POSTS_EDIT".Translate()));
            if (AllowToDelete)
                actions.Add(new SimpleDropdownPickerModel<PostDropDownTypeEnum>(PostDropDownTypeEnum.Delete, "POSTS_DELETE".Translate()));
            if (AllowToReport)
                actions.Add(new SimpleDropdownPickerModel<PostDropDownTypeEnum>(PostDropDownTypeEnum.Report, ReportPostText));
            return actions;
        }

        public CommentPagedListViewModel GenerateCommentViewModel() =>
            new CommentPagedListViewModel(new CommentItem { Type = CommentType.Post, Id = Id });

        /// <summary>
        /// Comments can be read when the post allows them or already has some, and written when the
        /// post allows them and the server lets this user comment.
        /// </summary>
        public CommentButtonViewModel GenerateCommentButtonViewModel() =>
            new CommentButtonViewModel(new CommentButtonViewModel.CommentButtonViewModelArgument
            {
                CommentCount = CommentCount,
                AllowToViewComment = AllowComments || CommentCount > 0,
                AllowToMakeComment = AllowComments && CanCurrentUserComment,
                UnreadCommentCount = UnreadCommentCount
            });

        /// <summary>
        /// The unread comments are the badge notifications of new comments on this post.
        /// </summary>
        public void SetUnreadCommentData(NotificationBadgeListViewModel badges)
        {
            var postBadges = badges?.PostsBadgeModels?.Where(x => x.PostId == Id).ToList() ?? new();
            UnreadCommentCount = postBadges.Count(x => x.NotificationEventType == NotificationEventType.NewPostComment);
            NotReadYet = postBadges.Any(x => x.NotificationEventType != NotificationEventType.NewPostComment);
        }

        public async Task<bool> DeletePost() => await new PostServiceManager().DeletePost(Id);

        /// <summary>
        /// Opening a post clears its badge notifications, except those of new comments, which go
        /// when the comments are read.
        /// </summary>
        public async Task DeletePostBadgeNotificationIfAny(long postId)
        {
            var badges = await NotificationDataManager.Instance.GetBadgeNotificationViewModels(NotificationArea.Posts);
            var toDelete = badges
                .Where(x => x.PostId == postId && x.NotificationEventType != NotificationEventType.NewPostComment)
                .Select(x => new DeleteNotificationParameter(x.NotificationId, x.InstitutionProfileId))
                .ToArray();
            if (toDelete.Any())
            {
                await new NotificationServiceManager().DeleteNotifications(toDelete, NotificationArea.Posts, NotificationType.Badge);
            }
        }
    }
}
