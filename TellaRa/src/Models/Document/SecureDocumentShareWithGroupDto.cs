using TellaRa.DTOs.Group.ResultModel;

namespace TellaRa.Models.Document
{
    /// <summary>
    /// A group that a secure document is shared with.
    /// </summary>
    public class SecureDocumentShareWithGroupDto
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public MembershipCountResultModel MembershipCount { get; set; }

        public bool AllowMembersToBeShown { get; set; } = true;

        public bool CanEdit { get; set; }
    }
}
