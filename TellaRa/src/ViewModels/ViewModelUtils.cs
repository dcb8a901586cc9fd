using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Mapper;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;

namespace TellaRa.ViewModels;

/// <summary>
/// Helpers the view models share: hash codes for change detection, paging indexes, and the
/// institutions and children of the signed-in profile as the top bar has them selected.
/// </summary>
public partial class ViewModelUtils
{
    private static ViewModelUtils _instance;

    public static ViewModelUtils Instance => _instance ??= new ViewModelUtils();

    /// <summary>
    /// One hash over all the values; a list counts by its items, in order, so two lists with the
    /// same items give the same hash. Nulls count as 0.
    /// </summary>
    public int GenerateHashCode(params object[] values)
    {
        var hash = new HashCode();
        foreach (var value in values)
        {
            if (value is IEnumerable items && value is not string)
            {
                foreach (var item in items)
                {
                    hash.Add(item?.GetHashCode() ?? 0);
                }
            }
            else
            {
                hash.Add(value?.GetHashCode() ?? 0);
            }
        }

        return hash.ToHashCode();
    }

    /// <summary>
    /// The positions in the original list of the given items (items it does not hold are left
    /// out), so a view can insert exactly the rows that were added.
    /// </summary>
    public List<int> GetListIndexesFromOriginalList<T>(IEnumerable<T> originalList, IEnumerable<T> items)
    {
        var original = originalList.ToList();
        return items.Select(item => original.IndexOf(item)).Where(index => index >= 0).ToList();
    }

    public bool IsInGroup => GroupManager.Instance.IsInGroupDashboard;

    /// <summary>
    /// The institution picker is shown outside a group when the user has more than one
    /// institution to choose from.
    /// </summary>
    public bool ShouldShowInstitutionEditor => !IsInGroup && GetInstitutionViewModelsForLoggedInUser().Count > 1;

    public List<InstitutionViewModel> GetInstitutionViewModelsForLoggedInUser()
    {
        return ProfileManager.Instance.GetInstitutions()
            .Select(institution => AutoMapperConfig.AulaMapper.Map<InstitutionViewModel>(institution))
            .ToList();
    }

    /// <summary>
    /// Employees pick among their selected institutions, guardians among their selected
    /// children's; only more than one gives a choice.
    /// </summary>
    public static bool ShouldAllowUsersToSelectInstitutionInOpeningHoursAndClosedDays =>
        ProfileManager.Instance.IsSelectingMultipleInstitutions;

    public static List<Institution> GetInstitutionList => ProfileManager.Instance.SelectedInstitutions;

    public static List<ChildProfile> GetSelectedChildren => ProfileManager.Instance.SelectedChildren;

    /// <summary>
    /// The profile's institutions where at least one of the given children goes.
    /// </summary>
    public static List<Institution> GetInstitutionsFromSelectedChildren(List<ChildProfile> children)
    {
        var codes = children.Select(child => child.InstCode).ToList();
        return ProfileManager.Instance.GetInstitutions().Where(i => codes.Contains(i.InstitutionCode)).ToList();
    }
}
