/*
 * A request filter for common inboxes; the institution profile id list starts empty, not null.
 */
namespace TellaRa.Models.MessageThreads.Argument.Folder
{
    public class GetCommonInboxesArguments
    {
        public bool ShouldIncludeProfilePictureUrl { get; set; }

        public long[] InstitutionProfileIds { get; set; } = System.Array.Empty<long>();
    }
}
