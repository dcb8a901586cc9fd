/*
 * Holds a profile picture's storage key and bucket, its URL and whether image scaling is still
 * pending.
 */
namespace TellaRa.Models.MessageThreads
{
    public class ProfilePictureDto
    {
        public long Id { get; set; }
        public string Key { get; set; }
        public string Bucket { get; set; }
        public bool IsImageScalingPending { get; set; }
        public string Url { get; set; }

    }
}
