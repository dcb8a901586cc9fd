/*
 * Carries a stored picture's id, storage key, bucket, URL and a pending-scaling flag.
 */
namespace TellaRa.Models.MessageThreads
{
    public class ProfilePicture
    {

        public long Id { get; set; }

        public string Key { get; set; }

        public string Bucket { get; set; }

        public bool IsImageScalingPending { get; set; }

        public string Url { get; set; }

    }
}
