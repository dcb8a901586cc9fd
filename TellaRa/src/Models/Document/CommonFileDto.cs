using System;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Institutions;

namespace TellaRa.Models.Document
{
    /// <summary>
    /// A file the institution shares with everyone (common files, data policies).
    /// </summary>
    public class CommonFileDto
    {
        public long Id { get; set; }

        public string Title { get; set; }

        public DateTime Created { get; set; }

        public Institution Institution { get; set; }

        public AulaFileResultDto Attachment { get; set; }

        public bool IsDataPolicy { get; set; }
    }
}
