/*
 * Wraps one attachment result whose content arrives in one of File, Media, Link or Document. The
 * JSON-ignored Name and CalculatedFileContent read whichever part is filled. Two results count as
 * equal when their Ids match.
 */
using TellaRa.Enums.File;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaFileResultDto
    {
        public long Id { get; set; }

        public AulaFileResultProfileDto Creator { get; set; }

        public AulaFileContent File { get; set; }

        public AulaMediaFileContent Media { get; set; }

        public AulaLinkContent Link { get; set; }

        public AulaDocumentLinkContent Document { get; set; }

        public FileStatusEnum Status { get; set; }

        [JsonIgnore]
        public string Name
        {
            // Checks File, Media, Link and Document in that order. A Media without a File gives
            // null, and a result with nothing filled gives an empty string.
            get
            {
                if (File != null)
                {
                    return File.Name;
                }

                if (Media != null)
                {
                    return Media.File?.Name;
                }

                if (Link != null)
                {
                    return Link.Name;
                }

                if (Document != null)
                {
                    return Document.Title;
                }

                return string.Empty;
            }
        }

        [JsonIgnore]
        public AulaFileContent CalculatedFileContent
        {
            get
            {
                // Returns the Media's file whenever Media is set, even if that file is null;
                // otherwise returns File, which may itself be null.
                if (Media == null)
                {
                    return File;
                }

                return Media.File;
            }
        }

        public override bool Equals(object obj)
        {
            // Two DTOs with the same Id are equal whatever their content; any other object falls
            // back to base equality.
            if (obj is AulaFileResultDto attachmentFileResultDto)
            {
                return attachmentFileResultDto.Id == Id;
            }

            return base.Equals(obj);
        }
    }
}
