/*
 * Result of creating attachments, grouped as media, files, documents and links, plus a flag for
 * whether all consents are valid.
 */
using System.Collections.Generic;
using TellaRa.Models.Common.Api.Files.Parameters;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class CreateAttachmentsResult
    {
        public List<FileResultDto> Media { get; set; }

        public List<FileResultDto> Files { get; set; }

        public List<FileResultDto> Documents { get; set; }

        public List<LinkResultDto> Links { get; set; }

        public bool IsAllConsentsValid { get; set; }
    }
}
