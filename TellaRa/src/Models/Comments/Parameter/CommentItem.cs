/*
 * Points at an item by its comment type and id.
 */
using TellaRa.Enums.Comments;

namespace TellaRa.Models.Comments.Parameter;

public class CommentItem
{
    public CommentType Type { get; set; }

    public long Id { get; set; }
}
