/*
 * Profile picture file reference: id, storage key and bucket, URL, scaling-pending flag and
 * scanning status. The type implements IHasUrl.
 */
using TellaRa.Enums.File;
using TellaRa.Interfaces;

namespace TellaRa.DTOs
{
    public class ProfilePictureDto:IHasUrl
    {
        public long Id { get; set; }
        public string Key { get; set; }
        public string Bucket { get; set; }
        public bool IsImageScalingPending { get; set; }
        public string Url { get; set; }
        public FileScanningStatus ScanningStatus { get; set; }
    }
}
