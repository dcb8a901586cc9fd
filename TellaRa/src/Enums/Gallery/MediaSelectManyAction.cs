/*
 * Actions on several selected media at once, AddTags 0 through AddToAlbum 7.
 */
namespace TellaRa.Enums.Gallery;

public enum MediaSelectManyAction
{
    AddTags,
    Download,
    Delete,
    EditInfo,
    RotateRight,
    Share,
    Publish,
    AddToAlbum
}
