/*
 * Single-choice sorting with three translated rows (next activity date, name, status), built by
 * SetupData together with the initial choice. ToggleSelection changes the choice and reports the
 * row indices to redraw, and ToApiString maps a choice to the string sent in requests.
 */
using System;
using System.Linq;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting
{
	public class ActivityListFilteringSortingData
	{
		public ActivityListSortingEnum SelectedSorting { get; set; }

		public void SetupData(ActivityListStatusFilteringArguments arguments)
		{
			Source = BuildSortingSource();
			SelectedSorting = arguments.SelectedSorting;
		}

		/// <summary>
		/// I18Ns can not be reresented in constants
		/// So need to create them dynamically
		/// </summary>
		private ActivityListFilteringSortingRowViewModel[] BuildSortingSource()
		{
			return new ActivityListFilteringSortingRowViewModel[]
			{
				new ActivityListFilteringSortingRowViewModel
				{
					Sorting = ActivityListSortingEnum.NextActivityDate,
					Text = "COME_GO_SORTING_CHRONOLOGY".Translate()
				},
				new ActivityListFilteringSortingRowViewModel
				{
					Sorting = ActivityListSortingEnum.Name,
					Text = "COME_GO_SORTING_NAME".Translate()
				},
				new ActivityListFilteringSortingRowViewModel
				{
					Sorting = ActivityListSortingEnum.Status,
					Text = "COME_GO_SORTING_STATUS".Translate()
				}
			};
		}

		public ActivityListFilteringSortingRowViewModel[] Source { get; set; } = new ActivityListFilteringSortingRowViewModel[0];

		/// <summary>
		/// An already chosen row yields an empty array; otherwise the previous index comes first
		/// and the new one second. With Name (index 1) chosen, tapping Status returns [1, 2].
		/// </summary>
		public int[] ToggleSelection(ActivityListFilteringSortingRowViewModel sortingRow)
		{
			if (IsSortingRowSelected(sortingRow))
			{
				return new int[0];
			}

			// Read before SelectedSorting changes, so it still points at the old row.
			var currentSelectedIndex = GetIndexOfCurrentSelectedItem();
			SelectedSorting = sortingRow.Sorting;

			return new[]
			{
				currentSelectedIndex,
				GetIndexOfCurrentSelectedItem()
			};
		}

		private int GetIndexOfCurrentSelectedItem()
		{
			// First throws InvalidOperationException if no row matches, as when SetupData has not
			// run and Source is still empty.
			return Source.ToList().IndexOf(Source.First(x => x.Sorting == SelectedSorting));
		}

		public bool IsSortingRowSelected(ActivityListFilteringSortingRowViewModel sortingRow)
		{
			return sortingRow.Sorting == SelectedSorting;
		}
	}

	public class ActivityListFilteringSortingRowViewModel : Status.IComeGoActivityListStatusFilterListItem
	{
		/// <summary>
		/// Uses the untranslated enum name as Text.
		/// </summary>
		public static ActivityListFilteringSortingRowViewModel CreateFrom(ActivityListSortingEnum sorting)
		{
			return new ActivityListFilteringSortingRowViewModel
			{
				Sorting = sorting,
				Text = sorting.ToString()
			};
		}

		public string Text { get; set; }
		public int IndentLevel { get => 1; }
		public bool UseWhiteBackground { get => true; }
		public ActivityListSortingEnum Sorting { get; set; }
	}

	public static class ActivityListSortingEnumHelpers
	{
		public static string ToApiString(this ActivityListSortingEnum sorting)
		{
			switch (sorting)
			{
				case ActivityListSortingEnum.NextActivityDate:
					return "next_activity_date";

				case ActivityListSortingEnum.Name:
					return "name";

				case ActivityListSortingEnum.Status:
					return "status";
			}

			// Values outside the three cases map to null.
			return null;
		}
	}
}
