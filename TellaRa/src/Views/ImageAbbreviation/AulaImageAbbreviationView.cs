/*
 * Contract for a view that shows an image or initials, with a background style, async profile
 * image loading and scanning status. It comes with enums for background, border and picture style.
 */
namespace TellaRa.Views.ImageAbbreviation;

public interface AulaImageAbbreviationViewInterface
{
    /// <summary>
    /// Takes object, so the interface does not fix the image type.
    /// </summary>
    void SetImage(object obj);

    void SetInitials(ViewModels.ImageViewModel model);

    void ApplyBackgroundStyle(BackgroundStyle backgroundStyle);

    /// <summary>
    /// This is the only asynchronous member.
    /// </summary>
    Task LoadAndSetProfileImage(ViewModels.ImageViewModel model);

    void BindScanningStatusData(ViewModels.ImageViewModel imageViewModel);
}

public enum BackgroundStyle
{
    Enabled,
    Disabled
}

public enum BorderStyle
{
    DarkBorder,
    WhiteBorder,
    None
}

public enum ProfilePictureStyle
{
    Rounded,
    Square,
    RoundedCorner,
    Small,
    Gray,
    CheckIn
}
