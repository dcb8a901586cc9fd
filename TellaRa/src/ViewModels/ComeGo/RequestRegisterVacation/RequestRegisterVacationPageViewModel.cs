/*
 * Backs a page where a user creates a vacation registration request with a title, dates, a note to
 * guardians, an optional response deadline, and a choice of institution, departments and groups.
 * GetPresenceConfiguration has to run first. It loads the activity filters, narrows institutions
 * to those that are selected, have a filter and carry the HANDLE_VACATION_REQUESTS right, and then
 * selects every department and group of the first one. SelectInstitution, SelectDepartments and
 * SelectGroup form a cascade: each rebuilds the sources below it and selects all of them.
 * RequestVacation validates the attributed properties, converts the selections into department and
 * filtering-group ids, and sends the request.
 */
using TellaRa.DTOs.ComeGo.VacationRegistration;
using TellaRa.Enums.ComeGo;
using TellaRa.Exceptions;
using TellaRa.Models;
using TellaRa.Models.Common;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.Institutions;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ServiceManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.RequestRegisterVacation;

public class RequestRegisterVacationPageViewModel : RequestRegisterVacationBaseViewModel, IViewModelValidation
{
    public static string PageTitle => "PRESENCE_REGISTER_VACATION_REQUEST_VIEW_TITLE".Translate().ToUpper();
    public static string StartDateTitleText => "CALENDAR_CREATE_EVENT_STARTS_LABEL".Translate().ToUpper();
    public static string EndDateTitleText => "CALENDAR_CREATE_EVENT_ENDS_LABEL".Translate().ToUpper();
    public static string InstitutionTitleText => "CALENDAR_VACATION_REQUEST_INSTITUTION_HEADER".Translate().ToUpper();
    public static string DepartmentTitleText => "CALENDAR_VACATION_REQUEST_DEPARTMENT_HEADER".Translate().ToUpper();
    public static string GroupTitleText => "CALENDAR_VACATION_REQUEST_GROUP_HEADER".Translate().ToUpper();
    public static string AccessCreateBtnText => "ACCESS_ADD_BUTTON".Translate();
    public static string PageMainText => "PRESENCE_REGISTER_VACATION_REQUEST_TEXT".Translate();
    public static string TitleText => "CALENDAR_TITLE_TEXT".Translate().ToUpper();
    public static string CalendarTitleHint => "CALENDAR_TITLE_HINT_TEXT".Translate().ToUpper();
    public static string DescriptionTitleText => "CALENDAR_VACATION_REQUEST_DESCRIPTION_LABEL".Translate();
    public static string TimeRequiredTitleText => "CALENDAR_VACATION_REQUEST_REQUIRED_TIME_SWITCH".Translate();
    public static string DescriptionEditorPlaceHolderText => "MESSAGE_TYPING_PLACEHOLDER".Translate();
    public static string InstitutionSwitchTitleText => "CALENDAR_VACATION_REQUEST_INSTITUTION_SWITCH_TITLE".Translate();
    public static string AllText => "ALL".Translate();
    /// <summary>
    /// Sent unchanged in the request and included in GetHashCode.
    /// </summary>
    public        bool   IsPresenceTimesRequired = false;

    private readonly CalendarServiceManager _calendarServiceManager;
    private readonly ComeGoServiceManager   _comeGoServiceManager;

    /// <summary>
    /// Stays null until GetPresenceConfiguration assigns it, and the build and request steps
    /// dereference it, so none of them may run earlier.
    /// </summary>
    private List<ActivityFilterResultModel> _presenceFilters { get; set; }

    public InstitutionViewModel            SelectedInstitution { get; set; }
    public long[]                          SelectedDepartmentIds { get; set; }
    public long[]                          SelectedGroupIds { get; set; }
    [MaxLength(400, ErrorMessageKey = "CALENDAR_VACATION_REQUEST_NOTE_TOO_LONG")]
    public string NoteToGuardians { get; set; }
    [Required(ErrorMessageKey = "CALENDAR_CREATE_VACATION_REQUEST_TITLE_MISSING")]
    public string EventTitle { get; set; }
    /// <summary>
    /// The IsTrue attribute turns a false value into a validation error, which happens when start
    /// and end fall on the same weekend according to IsSameWeekendsWith.
    /// </summary>
    [IsTrue(ErrorMessageKey = "CALENDAR_CREATE_VACATION_REQUEST_INVALID_START_END_DATE_TIMES")]
    public bool StartEndDateTimesValidation => !StartDate.IsSameWeekendsWith(EndDate);
    public List<InstitutionViewModel>      InstitutionSource { get; private set; }
    /// <summary>
    /// Requires InstitutionSource to be loaded; the editor appears only outside the group context
    /// and when more than one institution qualifies.
    /// </summary>
    public bool                            ShouldShowInstitutionEditor => !Utils.IsInGroup && InstitutionSource.Count > 1;
    public bool                            ShouldShowDepartmentEditor => DepartmentsSource.Length > 1;
    public FilteringDepartmentViewModel[]  DepartmentsSource                 = Array.Empty<FilteringDepartmentViewModel>();
    /// <summary>
    /// Shows as soon as any department is selected, even if GroupsSource ends up holding a single
    /// group.
    /// </summary>
    public bool                            ShouldShowGroupEditor => SelectedDepartmentIds.Any();
    public FilteringGroupViewModel[]       GroupsSource                      = Array.Empty<FilteringGroupViewModel>();
    public FilteringGroupViewModel[]       SelectedGroups => GroupsSource.Where(group => SelectedGroupIds.Contains(group.GroupId)).ToArray();
    public FilteringDepartmentViewModel[]  SelectedDepartments => DepartmentsSource.Where(department => SelectedDepartmentIds.Contains(department.DepartmentId)).ToArray();


    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    public RequestRegisterVacationPageViewModel()
    {
        _calendarServiceManager = new CalendarServiceManager();
        _comeGoServiceManager   = new ComeGoServiceManager();
    }

    public async Task<bool> RequestVacation()
    {
        ServiceLocator.Current.GetInstance<ICrossPlatformKeyboardService>().HideKeyboard();
        // Validation reads this object's attributes: a required title, a note of at most 400
        // characters, and the weekend date check. On failure a popup is shown and false is
        // returned before anything is sent.
        var validationResult = await ValidatorManager.Validate(this);

        if (!validationResult.Success)
        {
            await ValidatorManager.ShowValidationErrorPopup(validationResult);
            return false;
        }

        // The response deadline is sent only while it is enabled and is null otherwise; both dates
        // go through the API date-string format.
        CreateVacationRegistrationRequest request = new()
        {
            Title = EventTitle,
            Departments = GetSelectedDepartmentAndFilteringGroup(),
            NoteToGuardians = NoteToGuardians,
            StartDateTime = DateUtils.GetDateStringFormatForRequestApi(StartDate),
            EndDateTime = DateUtils.GetDateStringFormatForRequestApi(EndDate),
            CreatorInstProfileId = SelectedInstitution.InstitutionProfileId,
            ResponseDeadline = IsResponseDeadlineEnabled ? ResponseDeadline.GetDateStringFormatForRequestApi() : null,
            IsPresenceTimesRequired = IsPresenceTimesRequired
        };

        return await _calendarServiceManager.RequestRegisterVacation(request);
    }

    /// <summary>
    /// Walks the departments in the selected institution's filter, keeping those whose id is
    /// selected, or all of them when none is selected. For each one it sends the main group id plus
    /// its filtering groups, reduced in the same way by SelectedGroupIds. Example: departments with
    /// Id 10 (main 1, groups 5 and 6) and Id 20 (main 2, group 7), with departments [10] and groups
    /// [6] selected, yield one entry with GroupId 1 and FilteringGroups [6].
    /// </summary>
    private DepartmentIdsSimpleRequest[] GetSelectedDepartmentAndFilteringGroup()
    {
        List<DepartmentIdsSimpleRequest> result = new();
        foreach (var department in _presenceFilters.Find(filterResultModel => filterResultModel.InstitutionCode == SelectedInstitution.InstitutionCode).Departments.Where(department => !SelectedDepartmentIds.Any() || SelectedDepartmentIds.Contains(department.Id)))
        {
            List<long> departmentFilteringGroups =
                department.FilteringGroups.Where(group => !SelectedGroupIds.Any() || SelectedGroupIds.Contains(group.Id)).Select(group => group.Id).ToList();

            result.Add(new DepartmentIdsSimpleRequest()
            {
                GroupId = department.MainGroup.Id,
                FilteringGroups = departmentFilteringGroups.ToArray(),
            });
        }

        return result.ToArray();
    }

    public async Task<bool> GetPresenceConfiguration()
    {
        // Loaded once here and reused by every later build and request step.
        _presenceFilters = (await _comeGoServiceManager.GetActivityFilter()).ToList();

        var selectedInstitutionCodes = ProfileManager.Instance.SelectedInstitutions.Select(institution => institution.InstitutionCode).ToList();

        //some institutions do not have available filters
        InstitutionSource = Utils
            .GetInstitutionViewModelsForLoggedInUser()
            .Where(inst => selectedInstitutionCodes.Contains(inst.InstitutionCode) && _presenceFilters.Any(f => f.InstitutionCode == inst.InstitutionCode)
                                                                                   && PermissionUtils.HasRightOnInstitution(PermissionEnum.HANDLE_VACATION_REQUESTS, inst.InstitutionCode))
            .ToList(); 
        // The first qualifying institution becomes the default; when none qualifies, First()
        // throws InvalidOperationException.
        SelectedInstitution = InstitutionSource.First();
        BuildDepartmentSource();
        // Selecting every department id cascades into building the groups and selecting all of
        // them.
        SelectDepartments(DepartmentsSource.Select(d => d.DepartmentId).ToArray());

        return _presenceFilters != null;
    }

    public void SelectInstitution(InstitutionViewModel institution)
    {
        // Switching institution discards earlier choices and resets departments and groups to all
        // of the new institution's.
        SelectedInstitution = institution;
        BuildDepartmentSource();
        SelectDepartments(DepartmentsSource.Select(d => d.DepartmentId).ToArray());
    }

    public void SelectDepartments(long[] departmentIds)
    {
        // Any earlier group choice is replaced by every group of the newly selected departments.
        SelectedDepartmentIds = departmentIds;
        BuildGroupsSource();
        SelectGroup(GroupsSource.Select(x => x.GroupId).ToArray());
    }

    public void SelectGroup(long[] groupIds)
    {
        SelectedGroupIds = groupIds;
    }

    /// <summary>
    /// Produces an empty source when the selected institution has no filter, and otherwise one view
    /// model per department in that filter. It leaves SelectedDepartmentIds untouched, so callers
    /// follow it with SelectDepartments.
    /// </summary>
    public void BuildDepartmentSource()
    {
        var departments = new List<FilteringDepartmentViewModel>();

        //Find Department filter belongs to SelectedInstitution
        var presenceFilter = _presenceFilters.FirstOrDefault(x => x.InstitutionCode == SelectedInstitution.InstitutionCode);
        if (presenceFilter == null)
        {
            DepartmentsSource = departments.ToArray();
            return;
        }

        //Create Department view model
        departments.AddRange(presenceFilter.Departments
                                           .Select(department => new FilteringDepartmentViewModel(presenceFilter.InstitutionCode, department)));
        DepartmentsSource = departments.ToArray();
    }

    /// <summary>
    /// No selected department yields an empty source. A group shared by several selected
    /// departments appears once, because DistinctBy keeps the first occurrence of each GroupId.
    /// </summary>
    public void BuildGroupsSource()
    {
        //Find selected departments
        var selectedDepartments = DepartmentsSource.Where(department => SelectedDepartmentIds.Contains(department.DepartmentId)).ToList();
        if (!selectedDepartments.Any())
        {
            GroupsSource = Array.Empty<FilteringGroupViewModel>();
            return;
        }

        //Create Group view model
        GroupsSource = selectedDepartments
                       .SelectMany(filteringDepartmentViewModel => filteringDepartmentViewModel.Groups)
                       .Select(filteringGroupModel => new FilteringGroupViewModel(filteringGroupModel))
                       .DistinctBy(filteringGroupViewModel => filteringGroupViewModel.GroupId)
                       .ToArray();
    }

    public async Task<bool> ShowLeaveScreenWarning()
    {
        // Shows a leave-screen confirmation with a cancel button and returns the dialog's bool
        // answer.
        return await ServiceLocator
                     .Current.GetInstance<ICrossPlatformDialogService>()
                     .Show(new ConfirmBoxTexts() { Description = "COME_GO_REGISTER_VACATION_LEAVE_SCREEN_WARNING".Translate(), CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle });
    }

    public override int GetHashCode()
    {
        // Combines only the title, note, dates, deadline switch and presence switch. The
        // institution, department and group selections and the deadline value itself do not change
        // the result.
        return Utils.GenerateHashCode(EventTitle, NoteToGuardians, StartDate, EndDate, IsResponseDeadlineEnabled, IsPresenceTimesRequired);
    }
}
