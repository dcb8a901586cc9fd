/*
 * Shared style values for attachment cells: opacity for disabled and enabled states, and small and
 * large sizes for media overlay icons and labels.
 */
namespace TellaRa.CustomViews;

public static class AttachmentCellStyleConfig
{
    /// <summary>
    /// At 0.4, a disabled cell is drawn at 40% opacity.
    /// </summary>
    public const float DisabledAlpha = 0.4f;
    public const float EnabledAlpha = 1f;
    public const int MediaOverlayIconSizeSmall = 16;
    public const int MediaOverlayIconSizeLarge = 24;
    public const int MediaOverlayLabelTextSizeSmall = 10;
    public const int MediaOverlayLabelTextSizeLarge = 13;
    public const int OverlayIconPadding = 8;
}
