/*
 * Loads and pages a presence overview of children for the selected department, date and status
 * filters, and pushes the results to a view interface. The constructor picks the starting date,
 * shows it, and starts filter loading without awaiting it. Date moves, filter changes and showing
 * the page all lead to ReloadData, which fetches page 0 and refreshes the table; LoadNextPage
 * appends later pages. FetchDataAsync is serialized by a shared queue lock, and each fetch first
 * loads opening hours and closed-day state. Subclasses own the cell view models through
 * ClearChildrenList and AddCellViewModelsFromDto.
 */
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums.ComeGo;
using TellaRa.Enums.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.ServiceManagers;
using TellaRa.SQLiteData.Managers;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.Filtering;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview
{
	public abstract class ComeGoEmployeeWeekOverviewViewmodel : BaseViewModel
	{
		public static string COME_GO_NO_DATA => "COME_GO_NOT_AVAILABLE".Translate();
		public static string COME_GO_NO_SEARCH_RESULT => "COME_GO_NO_SEARCH_RESULT".Translate();

		public static string FILTER_BUTTON_TEXT => "COME_GO_WEEKLY_OVERVIEW_STATUS".Translate();
		public static string COME_GO_WEEKLY_OVERVIEW_NEXT_DAY => "COME_GO_WEEKLY_OVERVIEW_NEXT_DAY".Translate();
		public static string COME_GO_WEEKLY_OVERVIEW_PREVIOUS_DAY => "COME_GO_WEEKLY_OVERVIEW_PREVIOUS_DAY".Translate();
		public static string COME_GO_WEEKLY_OVERVIEW_NEXT_WEEK => "COME_GO_WEEKLY_OVERVIEW_NEXT_WEEK".Translate();
		public static string COME_GO_WEEKLY_OVERVIEW_PREVIOUS_WEEK => "COME_GO_WEEKLY_OVERVIEW_PREVIOUS_WEEK".Translate();
		public static string PRESENCE_INDICATOR_TEXT => "COME_GO_WEEKLY_OVERVIEW_PRESENCE_INDICATOR_TEXT".Translate();

		public static string PRESENCE_INDICATOR_PAST_TEXT => "COME_GO_WEEKLY_OVERVIEW_PRESENCE_INDICATOR_PAST_TEXT".Translate();
		public static string THIS_WEEK_TEXT => "COME_GO_WEEKLY_OVERVIEW_PRESENCE_THIS_WEEK".Translate();

		public static string CLOSED_DAY_TEXT => "COME_GO_EMPLOYEE_WEEK_OVERVIEW_CLOSED_DAY_TEXT".Translate();

		internal IComeGoEmployeeDashboardWeekOverviewDomainService _weekOverviewDomainService;
		private ComeGoServiceManager _comeGoServiceManager;
		private SQLiteCachingSettingsManager _sqliteCachingSettings;

		private IComeGoEmployeeWeekOverviewViewBaseInterface _weekOverviewBaseViewInterface;

		/// <summary>
		/// Serializes FetchDataAsync; when CanContinueAndAwaitLock returns false the fetch is
		/// skipped and null is returned, which callers treat as cancelled.
		/// </summary>
		public SingleThreadWaitQueueLock _singleThreadQueue = new SingleThreadWaitQueueLock();
		/// <summary>
		/// Set only at the end of InitiateFilterAndData, so showing the page before that does not
		/// start a second load alongside the initial one.
		/// </summary>
		private bool _initialLoadingDone = false;
		/// <summary>
		/// Becomes true once a page returns fewer than 20 rows and is reset by every page 0 fetch;
		/// while true, requests for later pages return an empty list without calling the service.
		/// </summary>
		private bool _isAllDataLoaded = false;
		/// <summary>
		/// Before the first successful fetch timeOfLastDataUpdate is DateTime.MinValue, so this
		/// span is very large.
		/// </summary>
		public TimeSpan timeSinceLastUpdate { get => DateTime.Now - timeOfLastDataUpdate; }
		public DateTime timeOfLastDataUpdate = DateTime.MinValue;

		/// <summary>
		/// Holds every loaded page: replaced on a page 0 fetch and appended to for later pages,
		/// whereas weekList only keeps the most recent page.
		/// </summary>
		public GetPresenceOverviewDto _rawLoadedData;
		public GetPresenceOverviewDto newlyLoadedWeekData;
		public GetPresenceOverviewDto weekList = new GetPresenceOverviewDto();

		/// <summary>
		/// Set when filters change while the page is hidden; it blocks LoadNextPage until showing
		/// the page clears it and reloads from page 0.
		/// </summary>
		private bool _filtersChanged = false;
		private int _currentPage = 0;

		internal DateTime _showingDate;
		public string WeekNumber => _weekOverviewDomainService.WeekNumberForDisplay(_showingDate);
		public List<OpeningHoursDto> OpeningHours;
		public bool IsClosedDay = false;
		public string ClosedDayText = null;
		public bool HasPermissionToEditPresence => PermissionUtils.HasRightOnInstitution(Models.Institutions.PermissionEnum.EDIT_PRESENCE_TEMPLATES, Filter.CurrentInstitutionCode);
		/// <summary>
		/// True for null, empty or whitespace-only filter text.
		/// </summary>
		public bool HideInstitutionFilterBtn => string.IsNullOrEmpty(Filter.DepartmentAndGroupFilterText) || string.IsNullOrWhiteSpace(Filter.DepartmentAndGroupFilterText);
		public string NoDataLabel => HideInstitutionFilterBtn ? COME_GO_NO_DATA : COME_GO_NO_SEARCH_RESULT;


		private bool _isShowing;
		public bool IsShowing
		{
			get => _isShowing;
			set
			{
				// Reloads in the background only after initial loading, clearing the
				// deferred-filter flag first so paging works again once page 0 is back.
				if (value == true && _initialLoadingDone)
				{
					_filtersChanged = false;
					_ = Task.Run(async () =>
					{
						await ReloadData();
					});
				}

				_isShowing = value;
			}
		}

		public ComeGoEmployeeDashboardFilteringViewModel Filter { get; set; }

		public ComeGoEmployeeWeekOverviewViewmodel(
			IComeGoEmployeeWeekOverviewViewBaseInterface weekOverviewBaseViewInterface,
			IComeGoEmployeeDashboardWeekOverviewDomainService weekOverviewDomainService,
			ComeGoServiceManager comeGoServiceManager,
			SQLiteCachingSettingsManager sqliteCachingSettings = null
			)
		{
			_weekOverviewDomainService = weekOverviewDomainService;
			_comeGoServiceManager = comeGoServiceManager;
			_weekOverviewBaseViewInterface = weekOverviewBaseViewInterface;
			_sqliteCachingSettings = sqliteCachingSettings ?? new SQLiteCachingSettingsManager();

			Filter = new ComeGoEmployeeDashboardFilteringViewModel(_comeGoServiceManager, _sqliteCachingSettings, true);

			// On tablet the date anchors a range built by the domain service; otherwise the
			// request covers this single day.
			_showingDate = _weekOverviewDomainService.GetClosestValidDateFromWantedDate(DateTime.Now, Services.Singleton.DeviceManager.Instance.IsTablet);
			_weekOverviewBaseViewInterface.SetupChosenTimeText(_showingDate);
			// Not awaited; if the page is not showing yet, FilterChanged only marks filters as
			// changed, and the first data fetch happens when IsShowing is later set to true.
			InitiateFilterAndData();
		}

		/// <summary>
		/// Page size is 20, so page 2 gives offset 40; an empty group selection is sent as null,
		/// and status filters are sent as lowercase enum names.
		/// </summary>
		public ComeGoGetWeekOverviewRequestDto GenerateActivityRequestModel(int page)
		{
			// Must match the 20 used in FetchDataAsync to detect the last page.
			int limit = 20;
			int offset = page * 20;

			return new ComeGoGetWeekOverviewRequestDto
			{
				Limit = limit,
				Offset = offset,
				DepartmentId = Filter.SelectingData.DepartmentId,
				GroupIds = Filter.SelectingData.GroupIds.Length == 0 ? null : Filter.SelectingData.GroupIds.ToList(),
				StatusFilters = Filter.SelectingData.PresenceStatus.Select(x => x.ToWeeklyOverviewFilterStatus().ToString().ToLower()).ToArray(),
				StartDate = DateUtils.GetDateStringFormatForRequestApi(Services.Singleton.DeviceManager.Instance.IsTablet ? _weekOverviewDomainService.GetTabletStartTime(_showingDate) : _showingDate),
				EndDate = DateUtils.GetDateStringFormatForRequestApi(Services.Singleton.DeviceManager.Instance.IsTablet ? _weekOverviewDomainService.GetTabletEndTime(_showingDate) : _showingDate)
			};
		}

		/// <summary>
		/// Defaults to the showing date; unlike the week request, group ids are passed as-is even
		/// when empty, and statuses use ToStringForApiRequest.
		/// </summary>
		PresenceChildrenDistributionRequestDto GeneratePresenceChildrenDistributionRequestDto(DateTime? selectedDate = null)
		{
			return new PresenceChildrenDistributionRequestDto
			{
				DepartmentId = Filter.SelectingData.DepartmentId,
				Date = DateUtils.GetDateStringFormatForRequestApi(selectedDate ?? _showingDate), //picked date
				GroupIds = Filter.SelectingData.GroupIds,
				StatusFilters = Filter.SelectingData.PresenceStatus.Select(item => item.ToWeeklyOverviewFilterStatus().ToStringForApiRequest()).ToArray()
			};
		}

		/// <summary>
		/// Builds a new model with a fresh request on each access.
		/// </summary>
		public ChildrenPresenceDistributionModel GetChildrenPresenceDistributionModelForShowingDate => new ChildrenPresenceDistributionModel(_showingDate, GeneratePresenceChildrenDistributionRequestDto());
		public ChildrenPresenceDistributionModel GetChildrenPresenceDistributionModelForSpecificDate(DateTime specificDate) => new ChildrenPresenceDistributionModel(specificDate, GeneratePresenceChildrenDistributionRequestDto(specificDate));

		/// <summary>
		/// Returns null when the lock declines, an empty list when nothing was added, otherwise the
		/// row indexes produced for the new page so the view can insert them.
		/// </summary>
		internal async Task<List<int>> FetchDataAsync(int pageToLoad)
		{
			var canContinue = await _singleThreadQueue.CanContinueAndAwaitLock();
			if (!canContinue)
			{
				return null; //returns null as if we canceled the data fetch
			}

			try
			{
				// Page 0 clears both the end-of-list flag and the child list before loading, so a
				// reload always starts empty.
				if (pageToLoad == 0)
				{
					_isAllDataLoaded = false;
					ClearChildrenList();
				}
				else if (_isAllDataLoaded)
				{
					return new List<int>();
				}

				_weekOverviewBaseViewInterface.StartLoading();
				newlyLoadedWeekData = null;

				var requestModel = GenerateActivityRequestModel(pageToLoad);

				// Opening hours for the request range must be loaded first because the closed-day
				// lookup reads them for the start date.
				await SetOpeningHours(requestModel.StartDate, requestModel.EndDate);
				FetchClosedDay(requestModel.StartDate);

				_weekOverviewBaseViewInterface.SetCloseDay(IsClosedDay, ClosedDayText);

				// Department id 0 skips the service call and clears the table; newlyLoadedWeekData
				// stays null, so an empty list is returned.
				if (Filter.SelectingData != null && requestModel.DepartmentId != 0)
				{
					newlyLoadedWeekData = await _comeGoServiceManager.GetPresenceWeekOverview(requestModel);
					weekList = newlyLoadedWeekData;
				}
				else
				{
					_weekOverviewBaseViewInterface.ClearTableView();
				}

				if (newlyLoadedWeekData != null)
				{
					//a page smaller than the page size means we are at the bottom of the list, disabling paging here
					if (newlyLoadedWeekData.ChildActivities.Count != 20)
					{
						_isAllDataLoaded = true;
					}

					var indexes = ApplyLoadedDataToTheView(newlyLoadedWeekData, pageToLoad == 0);
					timeOfLastDataUpdate = DateTime.Now;
					// The page counter advances only when data arrived, so a cancelled or failed
					// fetch re-requests the same page next time.
					_currentPage = pageToLoad;
					return indexes;
				}
			}
			finally
			{
				// Runs on every exit from the try block, including the early return and
				// exceptions, so the lock is always released.
				_weekOverviewBaseViewInterface.StopLoading();
				_singleThreadQueue.Release();
			}
			return new List<int>();
		}

		public async Task InitiateFilterAndData()
		{
			_weekOverviewBaseViewInterface.StartLoading();
			await Filter.LoadFilteringData();
			await FilterChanged();
			_weekOverviewBaseViewInterface.SetupGroupFilterText(Filter.DepartmentAndGroupFilterText);
			_weekOverviewBaseViewInterface.StopLoading();

			_initialLoadingDone = true;
		}

		/// <summary>
		/// A refresh replaces the accumulated data; otherwise the page is appended, which needs an
		/// earlier page 0 to have set _rawLoadedData.
		/// </summary>
		List<int> ApplyLoadedDataToTheView(GetPresenceOverviewDto newlyLoadedWeekData, bool refreshAll)
		{
			if (refreshAll)
			{
				ClearChildrenList();
				_rawLoadedData = newlyLoadedWeekData;
			}
			else
			{
				_rawLoadedData.ChildActivities.AddRange(newlyLoadedWeekData.ChildActivities);
			}

			// Uses the first presence day of the new page; First throws if PresenceDays is empty.
			_weekOverviewBaseViewInterface.SetupPresenceIndicatorText(GetPresenceIndicatorText(newlyLoadedWeekData.PresenceDays.First()));
			AddCellViewModelsFromDto(newlyLoadedWeekData.ChildActivities);

			var changedIndexes = Utils.GetListIndexesFromOriginalList(_rawLoadedData.ChildActivities, newlyLoadedWeekData.ChildActivities);
			return changedIndexes;
		}

		/// <summary>
		/// The date is parsed with the DateUtils.Dk culture; a date before today selects the past
		/// wording, and a parse failure falls back to the present wording, with NumberOfChildren as
		/// {0} and TotalNumberOfChildren as {1}.
		/// </summary>
		public string GetPresenceIndicatorText(WeekOverviewPresenceDaysDto weekOverviewPresenceDaysDto)
		{
			DateTime weekOverviewPresenceDaysDateTimeFormatted;

			if (DateTime.TryParse(weekOverviewPresenceDaysDto.Date, DateUtils.Dk, DateTimeStyles.None, out weekOverviewPresenceDaysDateTimeFormatted))
			{
				return string.Format(weekOverviewPresenceDaysDateTimeFormatted < DateTime.Now.Date ? PRESENCE_INDICATOR_PAST_TEXT : PRESENCE_INDICATOR_TEXT, weekOverviewPresenceDaysDto.NumberOfChildren, weekOverviewPresenceDaysDto.TotalNumberOfChildren);
			}
			else
			{
				return string.Format(PRESENCE_INDICATOR_TEXT, weekOverviewPresenceDaysDto.NumberOfChildren, weekOverviewPresenceDaysDto.TotalNumberOfChildren);
			}
		}

		public async Task LoadNextPage()
		{
			// Paging is ignored while filter changes are pending, since the loaded pages belong to
			// the old filters.
			if (!_filtersChanged)
			{
				var changedIndexes = await FetchDataAsync(_currentPage + 1);

				if (changedIndexes != null && changedIndexes.Count > 0)
					_weekOverviewBaseViewInterface.InsertNewPageData(changedIndexes);
			}
		}

		/// <summary>
		/// When visible, the new filters are applied at once; when hidden, only the filter data and
		/// text update, and the reload waits for IsShowing.
		/// </summary>
		public async Task FilterChanged()
		{
			if (IsShowing)
			{
				await LoadFilterData();

				await ReloadData();
				_weekOverviewBaseViewInterface.SetupGroupFilterText(Filter.DepartmentAndGroupFilterText);
			}
			else
			{
				_filtersChanged = true;
				await LoadFilterData();
				_weekOverviewBaseViewInterface.SetupGroupFilterText(Filter.DepartmentAndGroupFilterText);
			}
		}

		async Task LoadFilterData()
		{
			_weekOverviewBaseViewInterface.StartLoading();
			await Filter.LoadFilteringData();

			_weekOverviewBaseViewInterface.StopLoading();
		}

		public void SetDateTimeFilterText()
		{
			_weekOverviewBaseViewInterface.SetupChosenTimeText(_showingDate);
		}

		public async Task GoBackInTime()
		{
			// Steps back one day and then snaps to the closest valid date, while moving forward
			// asks the domain service for the next valid day.
			_showingDate = _weekOverviewDomainService.GetClosestValidDateFromWantedDate(_showingDate.AddDays(-1), Services.Singleton.DeviceManager.Instance.IsTablet);
			_weekOverviewBaseViewInterface.SetupChosenTimeText(_showingDate);
			await ReloadData();
		}

		public async Task GoForwardInTime()
		{
			_showingDate = _weekOverviewDomainService.GetNextValidDay(_showingDate, Services.Singleton.DeviceManager.Instance.IsTablet);
			_weekOverviewBaseViewInterface.SetupChosenTimeText(_showingDate);
			await ReloadData();
		}

		public async Task OnChosenTimeChanged(DateTime? chosenDate)
		{
			// A null choice keeps the current date but still refreshes the text and reloads.
			if (chosenDate != null)
			{
				_showingDate = _weekOverviewDomainService.GetClosestValidDateFromWantedDate(chosenDate.Value, Services.Singleton.DeviceManager.Instance.IsTablet);
			}

			_weekOverviewBaseViewInterface.SetupChosenTimeText(_showingDate);
			await ReloadData();
		}

		public async Task ReloadData()
		{
			var indexes = await FetchDataAsync(0);
			// Null means the fetch was skipped by the lock, so the table is left as it is; an
			// empty list still refreshes, such as after clearing.
			if (indexes != null)
			{
				_weekOverviewBaseViewInterface.RefreshTableView();
			}
		}

		/// <summary>
		/// Returns a flat list: the Present header with no children, then the not-present header
		/// followed by its Sick and Vacation items, each linked back to that header via ParentItem.
		/// </summary>
		public IComeGoActivityListStatusFilterListItem[] GetStatusFilterSource()
		{
			var sickItem = new ComeGoActivityListStatusFilterListInnerPresenceStatusItem { PresenceStatusEnum = ComeGoEmployeeWeekOverviewFilterOptionEnum.Sick.ToPresenceStatus() };
			var vacationItem = new ComeGoActivityListStatusFilterListInnerPresenceStatusItem { PresenceStatusEnum = ComeGoEmployeeWeekOverviewFilterOptionEnum.Vacation.ToPresenceStatus() };

			var noChildrenHeader = new NoChildrenComeGoActivityListOverviewStatusFilterListHeaderItem
			{
				Text = ComeGoEmployeeWeekOverviewFilterOptionEnum.Present.ToFriendlyString(),
				PresenceStatusEnum = ComeGoEmployeeWeekOverviewFilterOptionEnum.Present.ToPresenceStatus(),
				ChildFilteringItems = Array.Empty<IComeGoActivityListStatusFilterListInnerItem>()
			};

			var groupByHeader = new ComeGoActivityListStatusFilterListHeaderItem()
			{
				Text = ComeGoEmployeeWeekOverviewFilterOptionEnumHelper.NOT_PRESENT_TEXT,
				ChildFilteringItems = new IComeGoActivityListStatusFilterListInnerItem[]
				{
					sickItem,
					vacationItem
				}
			};

			sickItem.ParentItem = groupByHeader;
			vacationItem.ParentItem = groupByHeader;

			return new IComeGoActivityListStatusFilterListItem[]
			{
				noChildrenHeader,
				groupByHeader,
				sickItem,
				vacationItem
			};
		}

		public ComeGoActivityEditFormPageViewModel GetEditFormPageViewModelBySelectedChildIds(EmployeeWeekOverviewChildActivitiesDto activity, int selectedIndex)
		{
			// Opens the edit form for a single child, using 0 when there is no registration id and
			// starting from NotPresent, with editable states taken from the current status filter.
			var arguments = new ComeGoActivityEditFormChildArguments()
			{
				ChildId = activity.Child.Id,
				PresenceConfigurationId = activity.PresenceRegistrationId ?? 0,
				FullName = activity.Child.Name,
				EditablePresenceStates = Filter.SelectingData.PresenceStatus,
				Status = PresenceStatusEnum.NotPresent
			};

			return ComeGoActivityEditFormPageViewModel.Create(new[] { arguments }, Filter.CurrentInstitutionCode, Filter.SelectingData.DepartmentId.ToString(), null, null, true);
		}

		public abstract void ClearChildrenList();
		internal abstract void AddCellViewModelsFromDto(List<EmployeeWeekOverviewChildActivitiesDto> childActivities);

		/// <summary>
		/// Only the first institution entry is used; a missing service manager or empty response
		/// leaves OpeningHours at its previous value.
		/// </summary>
		async Task SetOpeningHours(string startDate, string endDate)
		{
			var request = new GetOpeningHoursByByInstitutionCodesRequestModel(new[] { Filter.CurrentInstitutionCode }, startDate, endDate);
			var response = (await (_comeGoServiceManager?.GetOpeningHoursByInstitutionCodes(request) ?? Task.FromResult<GetOpeningHoursByInstitutionCodesDto>(null)))?.OpeningHoursOverviewDto ?? new List<OpeningHoursOverviewDto>();

			if (response.Any())
			{
				OpeningHours = response[0].OpeningHoursDto;
			}
		}

		public OpeningHoursDto GetOpeningHoursByDate(DateTime date)
		{
			// Matches dates exactly, time included; returns null with no match or no opening
			// hours, and SingleOrDefault throws if two entries share a date.
			return OpeningHours?.Where(x => x.Date == date).SingleOrDefault();
		}

		void FetchClosedDay(string date)
		{
			// The string is parsed with the current culture; with no entry for the date,
			// IsClosedDay and ClosedDayText keep their previous values.
			var openingHoursForClosedDay = GetOpeningHoursByDate(Convert.ToDateTime(date));

			if (openingHoursForClosedDay != null)
			{
				IsClosedDay = openingHoursForClosedDay.Type == OpeningHoursType.ClosedDay;
				// An unnamed entry gives empty text even when the day is closed.
				ClosedDayText = string.IsNullOrEmpty(openingHoursForClosedDay.Name) ?
						string.Empty :
						string.Format(CLOSED_DAY_TEXT, openingHoursForClosedDay.Name);
			}
		}
	}
}
