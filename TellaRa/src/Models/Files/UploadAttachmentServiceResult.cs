using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Files
{
    /// <summary>
    /// Ids of the attachments that one upload created, by kind. Success is false when the upload
    /// was cancelled or a part of it failed.
    /// </summary>
    public class UploadAttachmentServiceResult
    {
        public bool Success { get; set; }

        public List<long> MediaIds { get; set; } = new List<long>();

        public List<long> FileIds { get; set; } = new List<long>();

        public List<long> LinkIds { get; set; } = new List<long>();

        public List<long> DocumentIds { get; set; } = new List<long>();

        /// <summary>
        /// False when a tagged child's consent did not allow the media to be tagged.
        /// </summary>
        public bool IsAllConsentsValid { get; set; } = true;

        /// <summary>
        /// All created ids: media, files, links, then documents.
        /// </summary>
        public List<long> AttachmentIds => MediaIds.Concat(FileIds).Concat(LinkIds).Concat(DocumentIds).ToList();
    }
}
