/*
 * Request to delete a comment, given with its parent type.
 */
using TellaRa.Enums.Comments;

namespace TellaRa.Models.Comments.Parameter
{
    public class DeleteCommentRequestModel
    {
        public long CommentId { get; set; }

        public CommentType ParentType { get; set; }
    }
}
