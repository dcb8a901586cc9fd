/*
 * Loads one day's child presence distribution from the service and turns it into lists the view
 * can show. The constructor sets the header date and starts an asynchronous load. The load runs
 * under a wait-queue lock and brackets the service call with the view's loading indicator. When a
 * result arrives, ApplyLoadedData picks past- or present-tense labels by comparing the shown date
 * with now. It then fills the public fields and finally asks the view to build its list.
 */
using System;
using System.Collections.Generic;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview
{
	public class PresenceChildrenDistributionViewModel : BaseViewModel
	{
		/// <summary>
		/// Fixed at construction; drives both the header date and every past/present tense choice.
		/// </summary>
		private readonly DateTime _showingDate;
		private readonly ComeGoServiceManager _serviceManager;
		private PresenceChildrenDistributionDto _distributionDto;
		private readonly IPresenceChildrenDistributionViewInterface _viewInterface;
		/// <summary>
		/// These public fields are filled only by ApplyLoadedData and stay unset until a load
		/// succeeds.
		/// </summary>
		public bool IsArrivalOrDepartureEnabled;
		public string IntervalSectionHeaderText;
		public List<PresenceIntervalModel> IntervalList;
		public List<OverallItemModel> OverallList;

		private static string COME_GO_WEEKLY_OVERVIEW_EXPECTED_CHILDREN_PAST_TENSE => "COME_GO_WEEKLY_OVERVIEW_EXPECTED_CHILDREN_PAST_TENSE".Translate();
		private static string COME_GO_WEEKLY_OVERVIEW_EXPECTED_CHILDREN_PRESENT_TENSE => "COME_GO_WEEKLY_OVERVIEW_EXPECTED_CHILDREN_PRESENT_TENSE".Translate();
		private static string COME_GO_WEEKLY_OVERVIEW_ARRIVE_PAST_TENSE => "COME_GO_WEEKLY_OVERVIEW_ARRIVE_PAST_TENSE".Translate();
		private static string COME_GO_WEEKLY_OVERVIEW_ARRIVE_PRESENT_TENSE => "COME_GO_WEEKLY_OVERVIEW_ARRIVE_PRESENT_TENSE".Translate();
		private static string COME_GO_WEEKLY_OVERVIEW_VACATION => "COME_GO_WEEKLY_OVERVIEW_VACATION".Translate();
		private static string COME_GO_WEEKLY_OVERVIEW_SICK => "COME_GO_WEEKLY_OVERVIEW_SICK".Translate();
		private static string COME_GO_WEEKLY_OVERVIEW_DISABLE_INTERVALS_IN_EMPLOYEE => "COME_GO_WEEKLY_OVERVIEW_DISABLE_INTERVALS_IN_EMPLOYEE".Translate();

		/// <summary>
		/// Guards GetData so that overlapping loads cannot interleave their view updates.
		/// </summary>
		private readonly SingleThreadWaitQueueLock _singleThreadWaitQueueLock = new SingleThreadWaitQueueLock();

		public PresenceChildrenDistributionViewModel(DateTime showingDate, IPresenceChildrenDistributionViewInterface viewInterface, PresenceChildrenDistributionRequestDto requestDto, ComeGoServiceManager serviceManager = null)
		{
			_showingDate = showingDate;
			// Falls back to a fresh service manager when the caller supplies none.
			_serviceManager = serviceManager ?? new ComeGoServiceManager();
			_viewInterface = viewInterface;

			// The header is set before loading starts, so the date is visible while data is still
			// loading.
			_viewInterface.SetupHeaderBarText(DateUtils.GetShortDateFromDateTimeInPresenceDistribution(_showingDate));

			// GetData is async void, so the constructor returns before data arrives.
			GetData(requestDto);
		}

		/// <summary>
		/// A negative CompareDates result is read as the shown date lying before today.
		/// </summary>
		private bool IsPast() => DateUtils.CompareDates(_showingDate, DateTime.Now) < 0;

		private async void GetData(PresenceChildrenDistributionRequestDto requestDto)
		{
			// When the lock refuses entry, the method returns without touching the loading
			// indicator.
			if (!await _singleThreadWaitQueueLock.CanContinueAndAwaitLock())
			{
				return;
			}

			// The finally block stops loading and releases the lock even when the service call
			// throws.
			try
			{
				_viewInterface.StartLoading();
				_distributionDto = await _serviceManager.GetPresenceChildrenDistribution(requestDto);

				// A null result leaves earlier field values untouched and does not reinitialize
				// the view.
				if (_distributionDto != null)
				{
					ApplyLoadedData();
				}
			}
			finally
			{
				_viewInterface.StopLoading();
				_singleThreadWaitQueueLock.Release();
			}
		}

		private void GenerateOverallList()
		{
			var arriveText = IsPast() ? COME_GO_WEEKLY_OVERVIEW_ARRIVE_PAST_TENSE : COME_GO_WEEKLY_OVERVIEW_ARRIVE_PRESENT_TENSE;

			OverallList = new List<OverallItemModel>
			{
				new OverallItemModel
				{
					// The label is upper-cased for display and lower-cased for the accessibility
					// text.
					LeftText = arriveText.ToUpper(),
					RightText = _distributionDto.NumberPresent.ToString(),
					LeftTextAccessibility = arriveText.ToLower()
				},
				new OverallItemModel
				{
					LeftText = COME_GO_WEEKLY_OVERVIEW_VACATION.ToUpper(),
					RightText = _distributionDto.NumberOnVacation.ToString(),
					LeftTextAccessibility = COME_GO_WEEKLY_OVERVIEW_VACATION.ToLower()
				},
				new OverallItemModel
				{
					LeftText = COME_GO_WEEKLY_OVERVIEW_SICK.ToUpper(),
					RightText = _distributionDto.NumberSick.ToString(),
					LeftTextAccessibility = COME_GO_WEEKLY_OVERVIEW_SICK.ToLower()
				}
			};
		}

		private void GenerateIntervalList()
		{
			// Assigns the DTO's own list reference.
			IntervalList = _distributionDto.Intervals;
		}

		private void ApplyLoadedData()
		{
			var noDistributionText = "";

			IntervalSectionHeaderText = IsPast() ? COME_GO_WEEKLY_OVERVIEW_EXPECTED_CHILDREN_PAST_TENSE.ToUpper() : COME_GO_WEEKLY_OVERVIEW_EXPECTED_CHILDREN_PRESENT_TENSE.ToUpper();
			IsArrivalOrDepartureEnabled = _distributionDto.IsDistributionEnabled;

			GenerateOverallList();

			// When distribution is disabled, IntervalList keeps its previous value, which is null
			// on the first load.
			if (IsArrivalOrDepartureEnabled)
			{
				GenerateIntervalList();
			}
			else
			{
				noDistributionText = COME_GO_WEEKLY_OVERVIEW_DISABLE_INTERVALS_IN_EMPLOYEE;
			}

			// This runs after every field is set, so the view builds its list from complete data.
			_viewInterface.InitializeList();
			_viewInterface.ShowInfoTextOnDisableDistribution(noDistributionText);
		}
	}
}
