/*
 * Single-choice note filter with two translated rows, All and OnlyDailyNote, built by SetupData
 * along with the initial choice. ToggleSelection moves the choice and reports which row indices
 * need redrawing, and ToApiString turns a choice into its request string.
 */
using System;
using System.Linq;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note
{
	public class ActivityListFilteringNoteData
	{
		public ActivityListNoteEnum SelectedFilter { get; set; }

		public void SetupData(ActivityListStatusFilteringArguments arguments)
		{
			Source = BuildFilteringSource();
			SelectedFilter = arguments.SelectedNoteFilter;
		}

		/// <summary>
		/// I18Ns can not be reresented in constants
		/// So need to create them dynamically
		/// </summary>
		private ActivityListFilteringNoteRowViewModel[] BuildFilteringSource()
		{
			return new ActivityListFilteringNoteRowViewModel[]
			{
				new ActivityListFilteringNoteRowViewModel
				{
					SelectedFilter = ActivityListNoteEnum.All,
					Text = "ALL".Translate()
				},
				new ActivityListFilteringNoteRowViewModel
				{
					SelectedFilter = ActivityListNoteEnum.OnlyDailyNote,
					Text = "COME_GO_NOTE_FILTERING".Translate()
				}
			};
		}

		public ActivityListFilteringNoteRowViewModel[] Source { get; set; } = new ActivityListFilteringNoteRowViewModel[0];

		/// <summary>
		/// Returns an empty array when the tapped row is already chosen; otherwise the old index,
		/// then the new one. With All (index 0) chosen, tapping OnlyDailyNote returns [0, 1].
		/// </summary>
		public int[] ToggleSelection(ActivityListFilteringNoteRowViewModel data)
		{
			if (IsNoteRowSelected(data))
			{
				return new int[0];
			}

			var currentSelectedIndex = GetIndexOfCurrentSelectedItem();
			SelectedFilter = data.SelectedFilter;

			return new[]
			{
				currentSelectedIndex,
				GetIndexOfCurrentSelectedItem()
			};
		}

		private int GetIndexOfCurrentSelectedItem()
		{
			// First throws InvalidOperationException when no row matches SelectedFilter. This
			// happens if SetupData has not run (Source is empty) or the chosen value is not one of
			// the two rows.
			return Source.ToList().IndexOf(Source.First(IsNoteRowSelected));
		}

		public bool IsNoteRowSelected(ActivityListFilteringNoteRowViewModel noteRow)
		{
			return noteRow.SelectedFilter == SelectedFilter;
		}
	}

	public class ActivityListFilteringNoteRowViewModel : Status.IComeGoActivityListStatusFilterListItem
	{
		/// <summary>
		/// Text is the raw enum name, not a translated string.
		/// </summary>
		public static ActivityListFilteringNoteRowViewModel CreateFrom(ActivityListNoteEnum noteFilter)
		{
			return new ActivityListFilteringNoteRowViewModel()
			{
				Text = noteFilter.ToString(),
				SelectedFilter = noteFilter
			};
		}

		public string Text { get; set; }
		public int IndentLevel { get => 1; }
		public bool UseWhiteBackground { get => true; }
		public ActivityListNoteEnum SelectedFilter { get; set; }
	}

	public static class ActivityListSortingEnumHelpers
	{
		public static string ToApiString(this ActivityListNoteEnum sorting)
		{
			switch (sorting)
			{
				case ActivityListNoteEnum.All:
					return "all";

				case ActivityListNoteEnum.OnlyDailyNote:
					return "onlyDailyNote";
			}

			// Any value other than the two listed gives null.
			return null;
		}
	}
}
