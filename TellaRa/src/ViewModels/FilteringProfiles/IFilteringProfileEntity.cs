/*
 * Contract for a selectable filtering-profile entry with text, an image and two label getters.
 */
namespace TellaRa.ViewModels.FilteringProfiles;

public interface IFilteringProfileEntity
{
    string Text { get; }
    bool Selected { get; set; }
    public ImageViewModel ImageViewModel { get; }
    /// <summary>
    /// Both label getters default withoutSelectedWord to false, so omitting the argument passes
    /// false.
    /// </summary>
    public string GetAccessGlobalFilterLabel(bool withoutSelectedWord = false);
    public string GetAccessFilterLabel(bool withoutSelectedWord = false);
}
