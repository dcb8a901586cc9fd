using System.Collections.Generic;
using TellaRa.Enums.Document;
using TellaRa.Models.Messages.AttachMessagesToSecureDocument;
using Newtonsoft.Json;

namespace TellaRa.Models.Document.Arguments
{
    /// <summary>
    /// What a created or edited secure document is sent with; Id 0 is a new document.
    /// </summary>
    public class CreateDocumentArguments
    {
        public long Id { get; set; }

        public string Title { get; set; }

        [JsonProperty("category")]
        public DocumentCategoryEnum CategoryEnum { get; set; }

        public long CreatorInstitutionProfileId { get; set; }

        public List<long> RegardingInstitutionProfileIds { get; set; } = new List<long>();

        public List<CreateDocumentShareGroupArguments> SharedWithGroups { get; set; } = new List<CreateDocumentShareGroupArguments>();

        public List<CreateDocumentSharedProfileArguments> SharedWithInstitutionProfiles { get; set; } = new List<CreateDocumentSharedProfileArguments>();

        /// <summary>
        /// The version the edit started from; the server refuses an update of an older version
        /// unless ForceUpdate is set.
        /// </summary>
        public int? Version { get; set; }

        public bool? ForceUpdate { get; set; }

        public class CreateDocumentShareGroupArguments
        {
            public long GroupId { get; set; }

            public bool CanEdit { get; set; }
        }

        public class CreateDocumentSharedProfileArguments
        {
            public long InstitutionProfileId { get; set; }

            public bool CanEdit { get; set; }
        }
    }

    /// <summary>
    /// A note written in the app: its HTML, its uploaded attachments and, when made from a
    /// message thread, the thread it attaches.
    /// </summary>
    public class CreateInternalDocumentArguments : CreateDocumentArguments
    {
        public string Content { get; set; }

        public List<long> AttachmentIds { get; set; } = new List<long>();

        public List<ImplicitSharingOverride> ImplicitSharingOverrides { get; set; } = new List<ImplicitSharingOverride>();

        public AttachMessagesToSecureDocumentRequest AttachedThread { get; set; }
    }
}
