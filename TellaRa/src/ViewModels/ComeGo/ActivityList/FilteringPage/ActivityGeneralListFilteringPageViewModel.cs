/*
 * Backs a filtering page for an activity list with up to four sections (status, activity type,
 * note, sorting), each held in its own data object and seeded from the same arguments. In
 * status-only mode only the status section is set up, and the page shows one header titled with
 * the status text. Navigation goes through a presenter attached with SetPresenter after
 * construction. On the way back, the current selections of all four sections are copied into one
 * result and handed to the delegate.
 */
using I18NPortable;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Activity;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Sorting;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note;
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage
{
	public class ActivityGeneralListFilteringPageViewModel
	{
		/// <summary>
		/// Receives the gathered result; may be null, in which case going back reports nothing.
		/// </summary>
		private readonly IActivityListFilteringPageDelegate _delegate;

		public static string PAGE_TITLE => "COME_GO_GENERAL_FILTERING_PAGE_TITLE".Translate();
		public static string STATUS_HEADER_TITLE => "COME_GO_DAILY_OVERVIEW_STATUS".Translate();
		public static string ACTIVITY_HEADER_TITLE => "ACTIVITY_LIST_TYPE_FILTER_TEXT".Translate();
		public static string SORTING_HEADER_TITLE => "SORTING".Translate();
		public static string NOTE_HEADER_TITLE => "ACTIVITY_LIST_TYPE_NOTE_FILTER_TEXT".Translate();

		/// <summary>
		/// All four sections are created up front, so they exist even when the constructor leaves
		/// three of them unseeded; those keep their default values, which still end up in the
		/// result.
		/// </summary>
		public ActivityListFilteringStatusData StatusFiltering { get; set; } = new ActivityListFilteringStatusData();
		public ActivityListFilteringActivityData ActivityFiltering { get; set;} = new ActivityListFilteringActivityData();
		public ActivityListFilteringNoteData NoteFiltering { get; set; } = new ActivityListFilteringNoteData();
		public ActivityListFilteringSortingData SortingFiltering { get; set; } = new ActivityListFilteringSortingData();

		public string PageTitle;
		/// <summary>
		/// Set to 4 when all sections are shown and 1 in status-only mode.
		/// </summary>
		public int NumberOfHeaders;

		public ActivityGeneralListFilteringPageViewModel(ActivityListStatusFilteringArguments arguments, IActivityListFilteringPageDelegate @delegate, bool onlyShowStatus)
		{
			_delegate = @delegate;

			// The status section is seeded in both modes.
			StatusFiltering.SetupData(arguments);

			if (!onlyShowStatus)
			{
				ActivityFiltering.SetupData(arguments);
				SortingFiltering.SetupData(arguments);
				NoteFiltering.SetupData(arguments);

				PageTitle = PAGE_TITLE;
				NumberOfHeaders = 4;
			}
			else
			{
				PageTitle = STATUS_HEADER_TITLE;
				NumberOfHeaders = 1;
			}
		}

		/// <summary>
		/// Casts the index to the section enum; an index matching none of the four cases returns
		/// null.
		/// </summary>
		public static string GetSectionHeaderTitle(int section)
		{
			var result = default(string);

			switch ((ActivityGeneralListFilteringEnum)section)
			{
				case ActivityGeneralListFilteringEnum.STATUS_SECTION:
					result = STATUS_HEADER_TITLE;
					break;

				case ActivityGeneralListFilteringEnum.ACTIVITY_TYPE_SECTION:
					result = ACTIVITY_HEADER_TITLE;
					break;

				case ActivityGeneralListFilteringEnum.NOTE_SECTION:
					result = NOTE_HEADER_TITLE;
					break;

				case ActivityGeneralListFilteringEnum.SORTING_SECTION:
					result = SORTING_HEADER_TITLE;
					break;
			}

			return result;
		}

		public IActivityListGeneralFilteringPagePresenter Presenter { get; private set; }

		public void SetPresenter(IActivityListGeneralFilteringPagePresenter presenter)
		{
			Presenter = presenter;
		}

		/// <summary>
		/// Throws NullReferenceException if SetPresenter was not called first. The result is
		/// gathered inside the navigation callback, so it reflects the selections at the time that
		/// callback runs.
		/// </summary>
		public void GoingBack()
		{
			Presenter.NavigateBack(() =>
			{
				_delegate?.OnFinish(GatherResultData());
			});
		}

		/// <summary>
		/// Copies the status lists into fresh arrays, so later edits to the lists do not change the
		/// reported result.
		/// </summary>
		private ActivityListStatusFilteringResult GatherResultData()
		{
			return new ActivityListStatusFilteringResult()
			{
				SelectedPresenceStatus = StatusFiltering.SelectedPresenceStatus.ToArray(),
				SelectedLocationIds = StatusFiltering.SelectedLocationIds.ToArray(),
				SelectedSorting = SortingFiltering.SelectedSorting,
				SelectedNoteFiler = NoteFiltering.SelectedFilter,
				SelectedActivityType = ActivityFiltering.SelectedActivityType
			};
		}
	}

	/// <summary>
	/// Inputs to the page: the current selections plus the rows to offer for activity types and
	/// status filtering.
	/// </summary>
	public class ActivityListStatusFilteringArguments
	{
		public PresenceStatusEnum[] SelectedStatus { get; set; }
		public long[] SelectedLocationIds { get; set; }
		public ActivityTypeEnum SelectedActivityType { get; set; }
		public ActivityListSortingEnum SelectedSorting { get; set; }
		public ActivityListNoteEnum SelectedNoteFilter { get; set; }

		public ActivityTypeEnum[] ActivityTypesSource { get; set; }
		public IComeGoActivityListStatusFilterListItem[] PresenceStatusSource { get; set; }
	}

	/// <summary>
	/// Returned through the delegate; status and location selections come back as arrays.
	/// </summary>
	public class ActivityListStatusFilteringResult
	{
		public PresenceStatusEnum[] SelectedPresenceStatus { get; set; }
		public long[] SelectedLocationIds { get; set; }
		public ActivityTypeEnum SelectedActivityType { get; set; }
		public ActivityListSortingEnum SelectedSorting { get; set; }
		public ActivityListNoteEnum SelectedNoteFiler { get; set; }
	}
}
