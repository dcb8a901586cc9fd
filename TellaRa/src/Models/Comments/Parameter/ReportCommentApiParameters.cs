/*
 * Report request whose comment id and reason are both set by the constructor. The id is serialized
 * under the key "Commentid".
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Comments.Parameter;

public class ReportCommentApiParameters
{
    [JsonProperty("Commentid")]
    public long CommentId;
    public string ReportReason;

    public ReportCommentApiParameters(long id, string reportReason)
    {
        CommentId = id;
        ReportReason = reportReason;
    }
}
