/*
 * Describes a filter-group entry that may be unselectable and is placed at an indent level.
 */
namespace TellaRa.ViewModels.ContactList;

public interface IContactListFilterGroupItem
{
    bool Selectable { get; }
    int IndentLevel { get; }
}
