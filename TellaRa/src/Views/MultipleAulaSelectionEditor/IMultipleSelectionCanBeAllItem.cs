/*
 * Lets a selection item report whether it stands for all items.
 */
namespace TellaRa.Views.MultipleAulaSelectionEditor;

public interface IMultipleSelectionCanBeAllItem
{
    bool IsAllItem { get; }
}
