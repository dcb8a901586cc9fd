/*
 * Lists the dropdown actions for an album: edit, download, delete and add media.
 */
namespace TellaRa.ViewModels.Gallery;

public enum AlbumDropDownTypeEnum
{
    Edit,
    Download,
    Delete,
    AddMedias
}
