/*
 * Pairs an institution profile id with a media id; the constructor sets both, but they stay
 * settable afterwards.
 */
namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class AddOrRemoveTagArguments
    {
        public long InstProfileId { get; set; }
        public long MediaId { get; set; }

        public AddOrRemoveTagArguments(long instProfileId, long mediaId)
        {
            InstProfileId = instProfileId;
            MediaId = mediaId;
        }
    }
}
