/*
 * Holds the media ids to delete and wraps them as "ids" in an anonymous API object.
 */
namespace TellaRa.Models.Common.Api.Files.Result
{
    public class DeleteMediaParameters
    {
        public long[] MediaIds { get; set; }

        public object ToApiObjects()
        {
            return new
            {
                ids = MediaIds
            };
        }
    }
}
