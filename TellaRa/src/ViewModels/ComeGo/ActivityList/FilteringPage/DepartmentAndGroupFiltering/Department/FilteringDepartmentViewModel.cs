/*
 * Turns a department model into a selectable list entry with text for department and group
 * filtering. The entry carries the institution code and one child entry per filtering group. The
 * parameterless constructor leaves every property unset for callers that fill them in directly.
 * IsSelected starts false and is changed only from outside.
 */
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group;
using System;
using System.Linq;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;

public class FilteringDepartmentViewModel : ISelection, IControlWithText, IEquatable<FilteringDepartmentViewModel>
{
    public FilteringDepartmentViewModel()
    {
    }

    public FilteringDepartmentViewModel(string institutionCode, PresenceFilterDepartmentModel department)
    {
        InstitutionCode = institutionCode;
        // The displayed text is the name of the department's main group, not a name of the
        // department itself.
        Text = department.MainGroup.Name;
        DepartmentId = department.Id;
        // Child groups are sorted by name, so their order does not depend on the order in the
        // model.
        Groups = department.FilteringGroups
            .OrderBy(x => x.Name)
            .Select(fg => new FilteringGroupViewModel
            {
                GroupId = fg.Id,
                Text = fg.Name
            })
            .ToArray();
    }

    public string InstitutionCode { get; set; }
    public long DepartmentId { get; set; }
    public string Text { get; set; }
    public FilteringGroupViewModel[] Groups { get; set; }
    public bool IsSelected { get; set; }
    public string AccessibilityText => Text;

    /// <summary>
    /// Two entries count as equal when their DepartmentId matches, even if their text, institution
    /// code, groups or selection state differ.
    /// </summary>
    public bool Equals(FilteringDepartmentViewModel other)
    {
        if (other == null) return false;
        return other.DepartmentId == DepartmentId;
    }
}
