/*
 * Pairs a result id with the id of a linked document.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class DocumentLinkResult
    {
        public long Id { get; set; }
        public long DocumentId { get; set; }
    }
}
