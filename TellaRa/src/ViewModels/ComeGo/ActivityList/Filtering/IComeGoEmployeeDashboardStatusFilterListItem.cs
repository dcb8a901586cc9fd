/*
 * Row of the employee dashboard status filter: selectable, with text, an optional id, an indent
 * level, a presence status and expand state flags.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.ComeGo.ActivityList.Filtering;

public interface IComeGoEmployeeDashboardStatusFilterListItem : ISelection, IControlWithText
{
    long? Id { get; }
    string Name { get; }
    int IndentLevel { get; }
    PresenceStatusEnum Value { get; set; }
    bool IsExpandable { get; }
    bool HasExpandableData { get; }
    bool IsExpanding { get; set; }
}
