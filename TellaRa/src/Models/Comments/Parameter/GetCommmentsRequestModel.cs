using TellaRa.Enums.Comments;

namespace TellaRa.Models.Comments.Parameter;

/// <summary>
/// One page of the comments on an item: Limit comments from StartIndex on.
/// </summary>
public class GetCommmentsRequestModel
{
    public CommentType ParentType { get; set; }

    public long ParentId { get; set; }

    public int StartIndex { get; set; }

    public int Limit { get; set; }
}
