namespace TellaRa.ViewModels.Post;

/// <summary>
/// The actions of a post's more menu.
/// </summary>
public enum PostDropDownTypeEnum
{
    Edit,
    Delete,
    Report
}
