/*
 * Arguments for reporting a post, filled through the constructor into public fields.
 */
namespace TellaRa.Models.Posts.Api
{
    public class ReportApiParameter
    {
        public ReportApiParameter(long id, string reportReason)
        {
            Id = id;
            ReportReason = reportReason;
        }

        public long Id;
        public string ReportReason;
    }
}
