/*
 * Gallery drop-down actions, numbered Download 0 through ViewInfo 4.
 */
namespace TellaRa.Enums.Gallery;

public enum GalleryDropDownEnumeration
{
    Download,
    Delete,
    Report,
    EditTags,
    ViewInfo
}
