/*
 * Describes a linked document by its id, title, type, an access flag and a deletion flag.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaDocumentLinkContent
    {
        public long Id { get; set; }

        public string Title { get; set; }

        public bool CanAccess { get; set; }

        public string DocumentType { get; set; }

        public bool IsDeleted { get; set; }
    }
}
