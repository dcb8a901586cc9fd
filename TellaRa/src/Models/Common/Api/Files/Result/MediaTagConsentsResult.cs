/*
 * Carries one flag for whether all media tag consents are valid.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class MediaTagConsentsResult
    {
        public bool IsAllConsentsValid { get; set; }
    }
}
