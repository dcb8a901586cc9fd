/*
 * Builds the label texts and visibility flags for a comment button from counts and permissions
 * copied once from a CommentButtonViewModelArgument in the constructor. Nothing changes the fields
 * afterwards, so each text property rebuilds the same string from them, translating its keys on
 * every read.
 */
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.Comments
{
    public class CommentButtonViewModel
    {
        private readonly bool _allowToViewComment;
        private readonly int _commentCount;
        private readonly int _unreadCommentCount;
        public readonly bool AllowToMakeComment;

        public CommentButtonViewModel(CommentButtonViewModelArgument argument)
        {
            _commentCount = argument.CommentCount;
            _allowToViewComment = argument.AllowToViewComment;
            AllowToMakeComment = argument.AllowToMakeComment;
            _unreadCommentCount = argument.UnreadCommentCount;
        }

        public string TotalAndUnreadCommentCountText => TotalCommentCountText + GetDisplayedUnreadCommentsCountText();
        /// <summary>
        /// No space is added between the translated "AND" and the unread part because
        /// GetUnreadCommentCountText already starts with two spaces.
        /// </summary>
        public string CommentCountAccessibilityText => TotalCommentCountText + " " + "AND".Translate() + GetUnreadCommentCountText();

        /// <summary>
        /// Only counts above 1 take the plural key, so 0 and 1 both use COMMENT_SINGULAR, while 2
        /// gives "2 " plus the translated plural.
        /// </summary>
        private string TotalCommentCountText =>
            $"{_commentCount} {(_commentCount > 1 ? "COMMENT_PLURAL" : "COMMENT_SINGULAR").Translate()}";

        /// <summary>
        /// Any non-zero count, including a negative one, appends two spaces, the mid dot and the
        /// unread text. Zero appends nothing.
        /// </summary>
        private string GetDisplayedUnreadCommentsCountText() => _unreadCommentCount != 0 ? "  " + StringUtils.MidDotChar + GetUnreadCommentCountText(): string.Empty;

        /// <summary>
        /// Here only exactly 1 is singular, so 0 and 3 both take the lowercased plural key.
        /// </summary>
        private string GetUnreadCommentCountText() => $"  {_unreadCommentCount} {(_unreadCommentCount == 1 ? "UNREAD_SINGULAR".Translate().ToLower() : "UNREAD_PLURAL".Translate().ToLower())}";
        
        /// <summary>
        /// The button appears when there are comments or when either permission is set, even with
        /// zero comments.
        /// </summary>
        public bool ShouldShowCommentButton => ShouldShowCommentCount || _allowToViewComment || AllowToMakeComment;
        public bool ShouldShowCommentCount => _commentCount != 0;
        public bool HasUnreadComments => _unreadCommentCount > 0;

        public class CommentButtonViewModelArgument
        {
            public int CommentCount { get; init; }
            public bool AllowToViewComment { get; init; }
            /// <summary>
            /// Defaults to true, so a caller that leaves it unset still allows making a comment and
            /// the button is shown.
            /// </summary>
            public bool AllowToMakeComment { get; init; } = true;
            public int UnreadCommentCount { get; init; }
        }
    }
}
