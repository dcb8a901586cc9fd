namespace TellaRa.Models.Comments.Parameter;

/// <summary>
/// A new comment on an item, or a reply when the item is itself a comment.
/// </summary>
public class AddCommentRequestModel
{
    public CommentItem CommentableItem { get; set; }

    public string Content { get; set; }

    /// <summary>
    /// The institution profile the comment is written as.
    /// </summary>
    public long CreatorInstProfileId { get; set; }
}
