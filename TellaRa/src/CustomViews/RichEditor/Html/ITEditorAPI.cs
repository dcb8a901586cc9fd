namespace TellaRa.CustomViews.RichEditor.Html;

/// <summary>
/// The HTML editor a toolbar item's click acts on; the platform's editor implements it.
/// </summary>
public interface ITEditorAPI
{
}
