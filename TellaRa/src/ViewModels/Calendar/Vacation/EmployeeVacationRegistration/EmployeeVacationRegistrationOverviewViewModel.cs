/*
 * View model for one vacation registration event as seen by staff. The simple-event constructor
 * keeps per-day child counts for calendar titles, and the detailed constructor loads totals,
 * pending children, departments and the guardian note, then seeds Filter with those departments.
 * GetWeeksData and GetUpdatedWeekData both build their server request from the filter's current
 * selection through GetVacationRequestModel, so a filter change takes effect on the next fetch.
 * Closed days, deletion and existing child requests go through service managers, and every label
 * text is translated again on each read.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.Calendar.Vacation;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Enums;
using TellaRa.Models.Calendar.Event;
using TellaRa.Models.Common;
using TellaRa.Models.ComeGo;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels.StubbedUsers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.ViewModels.ComeGo.RequestRegisterVacation;
using CommonServiceLocator;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity;

namespace TellaRa.ViewModels.Calendar.Vacation.EmployeeVacationRegistration
{
	public class EmployeeVacationRegistrationOverviewViewModel : EventViewModel
    {

		private readonly CalendarServiceManager _calendarServiceManager;

		public static string PAGE_TITLE => "PRESENCE_REGISTER_VACATION_REQUEST_VIEW_TITLE".Translate().ToUpper();
		public static string MISSING_RESPONSE_LABEL_TEXT => $"{"CALENDAR_MISSING_RESPOND_TITLE".Translate()}:";


		public static string MISSING_RESPONSE_HEADER_TEXT => "CALENDAR_MISSING_RESPOND_TITLE".Translate().ToUpper();


		/// <summary>
		/// Handed to the missing-response RecipientLabelViewModel as its shown-recipient count.
		/// </summary>
		private const int NUMBER_OF_SHOWN_RECIPIENTS = 2;


		public static string DEADLINE_TEXT => $"{"CALENDAR_DEADLINE_VIEW_LABEL_TITLE".Translate()}:";
		public static string ARRANGER_LABEL_TEXT => $"{"CALENDAR_LABEL_EVENT_CREATOR".Translate()}:";

		public static string INSTITUTION_LABEL_TEXT => $"{"CALENDAR_LABEL_EVENT_INSTITUTION".Translate()}:";
		public static string TIME_SPAN_LABEL_TEXT => $"{"TIME_SPAN_LABEL".Translate()}:";
		public static string DELETE_BTN_TEXT => "DELETE".Translate();
		public static string DEPARTMENT_LABEL_TEXT => $"CALENDAR_VACATION_OVERVIEW_DEPARTMENT_TEXT".Translate();
		public static string GROUP_LABEL_TEXT => $"CALENDAR_VACATION_OVERVIEW_GROUP_TEXT".Translate();
		public static string FILTER_BTN_TEXT => $"CALENDAR_VACATION_OVERVIEW_FILTER_BTN_TEXT".Translate();
		public static string DESCRIPTION_LABEL_TEXT => $"CALENDAR_VACATION_OVERVIEW_DESCRIPTION_TEXT".Translate();
		public static string EDIT_BTN_TEXT => "BUTTON_EDIT".Translate().ToUpperFirstCharacter();

		public static string SELECT_VACATION_REGISTRATION_LIST_TITLE => $"CALENDAR_VACATION_EVENT_SELECT_PAGE_TITLE".Translate().ToUpper();

		public static string SEND_REMINDER_BUTTON_TEXT => "CALENDAR_SEND_REMINDER_BUTTON_TEXT".Translate();
		public static string SEND_REMINDER_TOOLTIP_TEXT => "CALENDAR_SEND_VACATION_REQUEST_REMINDER_TOOLTIP_BUTTON_TEXT".Translate();

		public EmployeeVacationRegistrationOverviewFilterViewModel Filter { get; set; } = new EmployeeVacationRegistrationOverviewFilterViewModel();

		/// <summary>
		/// Only the EventDetailsDto constructor assigns this list, and only when
		/// VacationRegistration is non-null; GetWeeksData clears it, so it depends on that
		/// construction path.
		/// </summary>
		public List<EmployeeVacationWeekDetailsViewModel> VacationWeeks { get;  set; }
		/// <summary>
		/// Assigned only by the EventSimpleDto constructor; when it stays null,
		/// GetShortOverviewTextOfSpecificDate returns an empty string.
		/// </summary>
		public List<VacationRegistrationChildrenCountByDates> VacationChildrenCountByDates { get; set; }

		public List<ChildMetadata> ChildrenPendingAnswers { get; set; }

		public int ChildrenTotal { get; set; }

		public string NoteToGuardians{ get; set; }

		/// <summary>
		/// Filled by the detailed constructor; both aggregated text properties and Filter.SetupData
		/// read it.
		/// </summary>
		public List<PresenceFilterDepartmentModel> Departments { get; set; }


		public override string ExtraInfo => string.Empty;



		public string InstitutionName => ProfileManager.Instance.GetInstitutionByCode(InstitutionCode)?.Name ?? string.Empty;
		/// <summary>
		/// Without a deadline the current time is formatted instead, though
		/// ShouldShowResponseDeadline hides it in that case.
		/// </summary>
		public string DeadlineDateString => DateUtils.GetDayIncludeWeekDayAndMonth(ResponseDeadline ?? DateTime.Now);

		/// <summary>
		/// All three conditions must hold: message write permission, at least one pending child,
		/// and a time check. With no deadline, CompareDatesIgnoringSeconds(now, EndDate) must
		/// return -1; with a deadline, it must not be exceeded.
		/// </summary>
		public override bool ShouldShowSendReminderSection => PermissionManager.Instance.CanWriteMessage() && ChildrenPendingAnswers?.Any() == true && ( ResponseDeadline == null ? DateUtils.CompareDatesIgnoringSeconds(DateTime.Now, EndDate) == -1 : !IsDeadlineExceeded);
		public bool ShouldShowResponseDeadline => ResponseDeadline != null;
		public bool ShouldShowPendingAnswers => ChildrenPendingAnswers?.Any() == true;
		public bool ShouldShowDeleteButton => _enployeeDashboardDomainService.CanEditDeleteAndCreateVacationRegistration(InstitutionCode);
		/// <summary>
		/// Editing is offered only while StartDate is still in the future and the domain service
		/// grants the same right that deletion uses.
		/// </summary>
		public bool ShouldShowEditButton => StartDate > DateTime.Now  &&_enployeeDashboardDomainService.CanEditDeleteAndCreateVacationRegistration(InstitutionCode);

        public string TimeSpanForEvent => DateUtils.GetDateAndYear(StartDate) + " - " + DateUtils.GetDateAndYear(EndDate);

		/// <summary>
		/// Distinct drops repeated names, so main groups A, A, B give "A, B".
		/// </summary>
		public string GetAggregatedDepartmentText => string.Join(", ", Departments.Select(x => x.MainGroup.Name).Distinct());
		public string GetAggregatedGroupText => string.Join(", ", Departments.SelectMany(x => x.FilteringGroups.Select(y=>y.Name)).Distinct());

		public override bool ShouldShowEventState => false;

		public bool HasPermissionToHandleVacationRequests => PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_VACATION_REQUESTS, InstitutionCode);
		public bool HasPermissionToEditVacationRequests => PermissionUtils.HasRightOnInstitution(PermissionEnum.EDIT_PRESENCE_TEMPLATES, InstitutionCode);


		readonly IComeGoEmployeeDashboardWeekOverviewDomainService _enployeeDashboardDomainService;
		/// <summary>
		/// Carries no base event data; only the services are set.
		/// </summary>
		public EmployeeVacationRegistrationOverviewViewModel(IComeGoEmployeeDashboardWeekOverviewDomainService employeeDashboardDomainService)
        {
            _calendarServiceManager = new CalendarServiceManager();
			_enployeeDashboardDomainService = employeeDashboardDomainService;

		}
       
        public EmployeeVacationRegistrationOverviewViewModel(EventSimpleDto ev, IComeGoEmployeeDashboardWeekOverviewDomainService employeeDashboardDomainService) : base(ev)
        {
            _calendarServiceManager = new CalendarServiceManager();
			_enployeeDashboardDomainService = employeeDashboardDomainService;

			// Skipping assignment leaves the property null, so every date then gets an empty
			// title.
			if (ev.VacationChildrenCountByDates != null)
            {
                VacationChildrenCountByDates = ev.VacationChildrenCountByDates;
            }
        }
        /// <summary>
        /// Requires ChildrenPendingAnswers to be non-null, since Select on null throws
        /// ArgumentNullException.
        /// </summary>
        public List<ProfileRecipientViewModel> MissingAnswers()
        {
            return ChildrenPendingAnswers.Select(swip => new ProfileRecipientViewModel(swip)).ToList();
        }
        public EmployeeVacationRegistrationOverviewViewModel(EventDetailsDto ev, IComeGoEmployeeDashboardWeekOverviewDomainService employeeDashboardDomainService) : base(ev)
		{
			_calendarServiceManager = new CalendarServiceManager();
			_enployeeDashboardDomainService = employeeDashboardDomainService; 
		

			if (ev.VacationRegistration != null)
            {
                ChildrenTotal = ev.VacationRegistration.ChildrenTotal;
                ChildrenPendingAnswers = ev.VacationRegistration.ChildrenPendingAnswers;
                VacationWeeks = new List<EmployeeVacationWeekDetailsViewModel>();
                NoteToGuardians = ev.VacationRegistration.NoteToGuardians;
				// ToList gives the view model its own list to hand to the filter.
				Departments = ev.VacationRegistration.Departments.ToList();
			}


			// With metadata the creator becomes "Name (metadata)"; without it, just the name.
			CreatorAulaName = ev.Creator.Name;
			if (!string.IsNullOrEmpty(ev.Creator.Metadata))
			{
				CreatorAulaName = CreatorAulaName + " (" + ev.Creator.Metadata + ")";
			}

			// Must run after Departments is assigned so the filter is built from the loaded
			// departments.
			Filter.SetupData(ev.InstitutionCode, Departments);
		}


        /// <summary>
        /// Rebuilds VacationWeeks from the server response, giving each week ChildrenTotal, and
        /// returns a snapshot array.
        /// </summary>
        public async Task<EmployeeVacationWeekDetailsViewModel[]> GetWeeksData()
        {
            // Clearing first stops repeated calls from appending the same weeks again.
            VacationWeeks.Clear();
            
            var response = await _calendarServiceManager.GetVacationRequestResponse(GetVacationRequestModel());


            response.ForEach(x =>
            {
                VacationWeeks.Add(new EmployeeVacationWeekDetailsViewModel(x, ChildrenTotal));

              
            });
            return VacationWeeks.ToArray();
        }

		 /// <summary>
		 /// One static instance is shared by all instances and by the static
		 /// GetExistingVacationRequestForChild.
		 /// </summary>
		 static readonly ComeGoServiceManager _comeGoServiceManager = new ComeGoServiceManager();
		public async Task<List<ClosedDaysDTO>> GetClosedDays()
		{
			// Although only this institution is requested, results are still filtered by code; a
			// null result becomes an empty list.
			var closedDaysResult =  await _comeGoServiceManager.GetClosedDaysOverview(InstitutionCode.ToSingleElementArray());
			var closedDaysInCurrentInstitution = new List< ClosedDaysDTO>();
			(closedDaysResult?.InstitutionClosedDays.Where(x=>x.InstitutionCode == InstitutionCode)
				??new List <InstitutionClosedDaysDTO>() ).ForEach(x => closedDaysInCurrentInstitution.AddRange(x.ClosedDaysOverview.ClosedDays));
			return closedDaysInCurrentInstitution;
		}

		public async Task<VacationDayViewModel> GetUpdatedWeekData(DateTime date)
        {
            var response = await _calendarServiceManager.GetVacationRequestResponse(GetVacationRequestModel());

            // Refetches every week and keeps the first day whose Date equals date exactly, time
            // included. First throws InvalidOperationException when no day matches.
            return new VacationDayViewModel((response.Where(p => p.VacationDays.Any(c => c.Date == date)).SelectMany(p => p.VacationDays)).Where(c => c.Date == date).First(), ChildrenTotal);
        }

		/// <summary>
		/// With departments D1 (group g1, filtering groups f1, f2) and D2 (group g2, filtering
		/// group f3), and nothing selected, this sends groups [g1, g2] and filtering groups [f1,
		/// f2, f3]. Selecting D2 sends [g2] and [f3]. Explicitly selected groups replace the
		/// derived filtering list.
		/// </summary>
		GetVacationRequestResponseRequestModel GetVacationRequestModel()
		{
			var vacationRequestInputModel = new GetVacationRequestResponseRequestModel
			{
				VacationRequestId = EventId
			};


			if (Filter.SelectedDepartmentId is null)
			{
				vacationRequestInputModel.FilterDepartmentGroupIds = Filter.Departments.Select(x => x.DepartmentGroupId).ToArray();
			}
			else
			{
				vacationRequestInputModel.FilterDepartmentGroupIds = Filter.Departments.Where(dep => Filter.SelectedDepartmentId == dep.Id).Select(dep => dep.DepartmentGroupId).ToArray();
			}


			// Derived filtering groups come only from departments whose group id was chosen above,
			// so they stay consistent with the department filter.
			vacationRequestInputModel.FilterDepartmentFilteringGroupIds = Filter.SelectedGroupIds.Any()
			   ? Filter.SelectedGroupIds
			   : Filter.Departments.Where(x => vacationRequestInputModel.FilterDepartmentGroupIds.Contains(x.DepartmentGroupId))
				   .SelectMany(x => x.FilteringGroups).Select(x => x.Id).Distinct().ToArray();


			return vacationRequestInputModel;
		}


		/// <summary>
		/// The calendar title for a date is its per-day attendance summary, and the portrait title
		/// reuses it.
		/// </summary>
		public override string EventTitle(DateTime? date) => GetShortOverviewTextOfSpecificDate(date);

        public override string PortraitEventTitle(DateTime? date) => EventTitle(date);

        public string GetShortOverviewTextOfSpecificDate(DateTime? date)
        {
            // Both the per-day counts and a date are required; otherwise the title is empty.
            if (VacationChildrenCountByDates != null && date!=null)
            {
                string institutionText = "";


                // The institution suffix is added only when the institution editor is shown and
                // the name is non-empty, for example " (Name)".
                if (ShouldShowInstitutionLabel)
                {
					var institutionName = InstitutionName;
					if (!string.IsNullOrEmpty(institutionName))
					{
						institutionText = " (" + institutionName + ")";
					}
                }

                // Dates are matched by calendar day only. If no entry exists for that day, an
                // empty string is returned.
                var item = VacationChildrenCountByDates.FirstOrDefault(x => x.Date.Date == date?.Date);
                if (item == null)
                {
                    return "";
                }
                // The format receives the coming count first and the total second.
                return (string.Format(VacationDayViewModel.VACATION_REGISTRATION_OVERVIEW, item.ChildrenAreComing, item.Total) + institutionText);
            }
            return "";
        }

        /// <summary>
        /// Returns false when the user cancels the confirmation; otherwise returns the server's
        /// delete result.
        /// </summary>
        public async Task<bool> DeleteVacationRequest()
        {
            var confirmResult = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "CALENDAR_VACATION_DELETE_DESCRIPTION".Translate(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
            });

            if (!confirmResult)
            {
                return false;
            }
            return await _calendarServiceManager.DeleteEvent(EventId, null);
        }

        /// <summary>
        /// Uses a new CalendarServiceManager because the method is static and has no instance to
        /// draw on.
        /// </summary>
        public static async Task<EmployeeVacationRegistrationOverviewViewModel> LoadVacationRequestMetadata(long eventId)
        {
           var vm=  new CalendarServiceManager();

			return await vm.GetVacationRegistrationDetailViewModel(eventId);

		}


        /// <summary>
        /// Uses the shared static ComeGoServiceManager to fetch one child's existing request by its
        /// response id.
        /// </summary>
        public async static Task<ForcedRegisterVacationViewModel> GetExistingVacationRequestForChild(long responseId)
        {
            return await _comeGoServiceManager.GetExistingVacationRequest(responseId);
        }


        /// <summary>
        /// The edit view model is built from this instance, so it sees the current event data and
        /// filter state.
        /// </summary>
        public EditVacationRequestViewModel GetEditVacationPageViewModel()
        {
            return new EditVacationRequestViewModel(this);
        }


		#region recipients

		public bool ShouldShowInstitutionLabel => ViewModelUtils.Instance.ShouldShowInstitutionEditor;
		/// <summary>
		/// Each read builds a new label from the current pending children.
		/// </summary>
		public RecipientLabelViewModel RecipientLabelViewModelForMissingRespond
		{
			get
			{
				var recipients = MissingAnswers();
				var recipientLabelVm = new RecipientLabelViewModel(recipients, NUMBER_OF_SHOWN_RECIPIENTS, RecipientFilterGrouping.PortalRole) { RecipientsViewPageTitle = MISSING_RESPONSE_HEADER_TEXT };
				// The handler ignores its argument and always summarises the captured recipients
				// list.
				recipientLabelVm.GetOverviewDisplayTextWithoutHtml += (viewRecipients) => recipientLabelVm.GenerateCommonShortString(recipients);
				return recipientLabelVm;
			}
		}

		#endregion
	}
}
