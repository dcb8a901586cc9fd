/*
 * Request that replaces a comment's content, given by comment id.
 */
namespace TellaRa.Models.Comments.Parameter
{
    public class UpdateCommentRequestModel
    {
        public long CommentId { get; set; }

        public string Content { get; set; }
    }
}
