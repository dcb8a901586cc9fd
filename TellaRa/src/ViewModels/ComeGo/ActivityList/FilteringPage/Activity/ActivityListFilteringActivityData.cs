/*
 * Keeps the list of activity types offered for filtering and the one type currently chosen.
 * SetupData copies both from the page arguments, and ToggleSelection switches the choice.
 * ToggleSelection also returns the positions of the old and new choice, so a caller can refresh
 * only those two entries.
 */
using TellaRa.Enums.ComeGo;
using System;
using System.Linq;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Activity;

public class ActivityListFilteringActivityData
{
    public ActivityTypeEnum[] Source { get; set; } = Array.Empty<ActivityTypeEnum>();
    public ActivityTypeEnum SelectedActivityType { get; set; }

    public void SetupData(ActivityListStatusFilteringArguments arguments)
    {
        Source = arguments.ActivityTypesSource;
        SelectedActivityType = arguments.SelectedActivityType;
    }

    /// <summary>
    /// Returns an empty array when the type is already chosen; otherwise it returns the previous
    /// and the new index. For example, with Source {A, B, C} and A chosen, toggling C gives {0, 2}.
    /// An index is -1 when that type is not in Source.
    /// </summary>
    public int[] ToggleSelection(ActivityTypeEnum activityFilteringItem)
    {
        if (IsActivityTypeSelected(activityFilteringItem))
        {
            return Array.Empty<int>();
        }

        var indexOfChecked = GetIndexOfCurrentSelectedItem();
        SelectedActivityType = activityFilteringItem;
        return new[] { indexOfChecked, GetIndexOfCurrentSelectedItem() };
    }

    private int GetIndexOfCurrentSelectedItem()
    {
        return Source.ToList().IndexOf(SelectedActivityType);
    }

    public bool IsActivityTypeSelected(ActivityTypeEnum activityFilteringItem)
    {
        return activityFilteringItem == SelectedActivityType;
    }
}
