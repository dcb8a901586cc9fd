using TellaRa.CustomViews.Dropdown;
using TellaRa.Enums.Comments;
using TellaRa.Models.Comments.DTO;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.Comments
{
    /// <summary>
    /// One comment on the comment screen, with the replies loaded for it so far.
    /// </summary>
    public class CommentViewModel
    {
        public static string TITLE_COMMENT_TITLE => "COMMENTS_TITLE".Translate();
        public static string ACCESS_ANSWER => "COMMENTS_ACCESSIBILITY_ANSWER".Translate() + " ";
        public static string COMMENTS_ANSWER => "COMMENTS_ANSWER".Translate();
        public static string ACCESS_MORE => "ACCESS_MORE_BTN".Translate();
        public static string UNREAD_LABEL => "COMMENTS_UNREAD".Translate();

        public CommentViewModel(CommentResultModel model, CommentViewModel parent = null)
        {
            Id = model.Id;
            Content = model.Content;
            CreatedAt = model.CreatedAt;
            UpdatedAt = model.UpdatedAt;
            CommentCount = model.CommentCount;
            CanDelete = model.CanDelete;
            CanReport = model.CanReport;
            IsDeleted = model.IsDeleted;
            IsReported = model.IsReported;
            Parent = parent;
            CreatorInstitutionProfileId = model.Creator?.InstitutionProfileId;
            CommentCreator = model.Creator != null ? new ProfileRecipientViewModel(model.Creator) : null;
            AuthorName = model.Creator?.Name ?? string.Empty;
            SubComments = model.Comments?.Select(x => new CommentViewModel(x, this)).ToList() ?? new List<CommentViewModel>();
        }

        public long Id { get; }
        public string Content { get; set; }
        public DateTime CreatedAt { get; }
        public DateTime? UpdatedAt { get; set; }
        public string AuthorName { get; }
        public long? CreatorInstitutionProfileId { get; }
        public ProfileRecipientViewModel CommentCreator { get; }
        public bool CanDelete { get; }
        public bool CanReport { get; }
        public bool IsDeleted { get; set; }
        public bool IsReported { get; set; }

        /// <summary>
        /// The number of replies the server holds, loaded or not.
        /// </summary>
        public int CommentCount { get; set; }

        /// <summary>
        /// Null for a top-level comment; a reply points at the comment it answers.
        /// </summary>
        public CommentViewModel Parent { get; set; }
        public List<CommentViewModel> SubComments { get; set; }

        public bool IsSubComment => Parent != null;
        public bool IsUnread { get; set; }
        public bool ShouldShowUnreadLine { get; set; }

        public string DisplayedDate => DateUtils.GetRelativeDateText(UpdatedAt ?? CreatedAt, DateTime.Now);

        /// <summary>
        /// The reply link shows on a top-level comment whose replies are not loaded yet.
        /// </summary>
        public bool ShouldShowLoadSubComment => !IsSubComment && CommentCount > 0 && SubComments.Count == 0;

        /// <summary>
        /// Replies still on the server once some are loaded.
        /// </summary>
        public int RemainingSubCommentCount => Math.Max(CommentCount - SubComments.Count, 0);

        public string LoadMoreText => string.Format(CommentPagedListViewModel.COMMENT_LOAD_REPLY, RemainingSubCommentCount);

        public string CommentIsRemovedText => (IsReported ? "COMMENTS_COMMENT_IS_REPORTED" : "COMMENTS_COMMENT_IS_DELETED").Translate();

        /// <summary>
        /// A removed comment offers no actions; otherwise edit (when the caller allows it), delete and
        /// report as the server allows.
        /// </summary>
        public List<SimpleDropdownPickerModel<CommentDropDownEnumeration>> MoreAction(bool canEdit)
        {
            var actions = new List<SimpleDropdownPickerModel<CommentDropDownEnumeration>>();
            if (IsDeleted || IsReported)
                return actions;

            if (canEdit)
                actions.Add(new SimpleDropdownPickerModel<CommentDropDownEnumeration>(CommentDropDownEnumeration.Edit, "COMMENTS_EDIT".Translate()));
            if (CanDelete)
                actions.Add(new SimpleDropdownPickerModel<CommentDropDownEnumeration>(CommentDropDownEnumeration.Delete, "COMMENTS_DELETE".Translate()));
            if (CanReport)
                actions.Add(new SimpleDropdownPickerModel<CommentDropDownEnumeration>(CommentDropDownEnumeration.Report, "COMMENTS_REPORT".Translate()));
            return actions;
        }

        public bool ShouldShowMoreActionButton => !IsDeleted && !IsReported && (CanDelete || CanReport);

        /// <summary>
        /// How a comment cell is drawn.
        /// </summary>
        public class CommentDisplayConfig
        {
            public bool CanReplyTo { get; set; }
            public bool CanEdit { get; set; }
            public bool IsFirstComment { get; set; }
            public bool IsSubComment { get; set; }
        }
    }
}
