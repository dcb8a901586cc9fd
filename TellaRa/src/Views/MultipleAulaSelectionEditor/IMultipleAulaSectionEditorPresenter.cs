/*
 * Contract for an editor presenter that shows the selected text and navigates to a selection page.
 */
namespace TellaRa.Views.MultipleAulaSelectionEditor;

public interface IMultipleAulaSectionEditorPresenter
{
    void BindSelectedText(string text);
    void NavigateToSelectionPage(MultipleAulaSelectionPageViewModel pageViewModel);
}
