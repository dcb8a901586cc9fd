/*
 * Static predicates that classify a file scanning status or a thumbnail size, so callers test
 * these enum values through one shared set of comparisons.
 */
using TellaRa.Enums;
using TellaRa.Enums.File;

namespace TellaRa.DomainService.Attachment;

public static class AttachmentDomainService
{
    public static bool IsScanningStatusAvailableOrBypassed(FileScanningStatus status)
    {
                // Available and Bypassed are treated alike, while any other status, such as
                // Processing or Blocked, returns false.
                return status == FileScanningStatus.Available || status == FileScanningStatus.Bypassed;
    }

    public static bool IsScanningStatusProcessing(FileScanningStatus status)
    {
        return status == FileScanningStatus.Processing;
    }

    public static bool IsScanningStatusBlocked(FileScanningStatus status)
    {
        return status == FileScanningStatus.Blocked;
    }

    public static bool IsSmallThumbnailSize(ThumbnailSizeEnum thumbnailSize)
    {
        // ExtraSmall also counts as small.
        return thumbnailSize is ThumbnailSizeEnum.Small or ThumbnailSizeEnum.ExtraSmall;
    }
}
