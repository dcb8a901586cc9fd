/*
 * Drives the status edit form for one or more children. It keeps a mutable list of their arguments
 * and loads their registrations, the available locations and the institution's presence
 * configuration. It then feeds those results into each section of ComeGoActivityEditFormData.
 * Presenter must be set before LoadData, and the send-button check relies on results cached by a
 * completed LoadData. Removing a child shrinks the list, re-sends it to the sections and reloads.
 * Preselection and the check-out section apply only when exactly one registration is returned.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.ServiceManagers;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Services.CrossPlatform;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.CheckOutInfo;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.LeaveType;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Location;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.OutOfSchool;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Profile;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.SleepingTime;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;

public class ComeGoActivityEditFormPageViewModel
{
    /// <summary>
    /// Copied from the caller's array, so RemoveChildArguments can shrink it without touching that
    /// array.
    /// </summary>
    private readonly List<ComeGoActivityEditFormChildArguments>  _arguments;
    private readonly string                                      _institutionCode;
    private readonly IComeGoServiceManager                       _comeGoServiceManager;
    private          bool                                        _isComingFromWeekOverview;
    private          string                                      _departmentId;
    public           string                                      PageTitle       => "COME_GO_EDIT_STATUS_PAGE_TITLE".Translate().ToUpper();
    public           ComeGoActivityEditFormData?                 EditableData    { get; }
    public static    string                                      DATE_PICKER_PLACEHOLDER => "SELECT".Translate();
    public           string?                                     AccessSubmitButton => "BUTTON_SAVE".Translate();
    /// <summary>
    /// Recomputed on every read from the current arguments, so requests made after a removal use
    /// only the remaining children.
    /// </summary>
    private          long[]                                      _presenceRegistrationIds => _arguments.Select(x => x.PresenceConfigurationId).ToArray();

    /// <summary>
    /// Results of the last LoadData, kept so CalculateSendButtonVisibility can run later, when a
    /// section asks for it, without fetching again.
    /// </summary>
    private          PresenceConfigurationResultModel?           _currentPresenceConfiguration;
    private          ComeGoLocationResultModel[]?                _currentLocationData;
    private          PresenceRegistrationResultModel[]?          _currentPresenceDetailsDataList;


    internal IComeGoActivityEditFormPresenter? Presenter { get; private set; }
    /// <summary>
    /// Returns whether the status change may go ahead. If any child is on reported absence and the
    /// target differs, only the vacation warning is shown and its answer returned; compatibility is
    /// not checked. Otherwise, children whose EditablePresenceStates lacks the target are listed by
    /// name, one per line, in a second warning. Example: with target Present and children whose
    /// states are [Present, Sick] and [], only the second child is listed. True is returned with no
    /// dialog when neither case applies.
    /// </summary>
    public static async Task<bool> CheckShowWarningUpdatingChildrenStatuses(ComeGoActivityEditFormChildArguments[] childArguments, PresenceStatusEnum toPresenceStatus)
    {
        if(childArguments.Any(x => x.Status == PresenceStatusEnum.ReportedAbsence) && toPresenceStatus != PresenceStatusEnum.ReportedAbsence)
        {
            var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            return await dialogService.Show(new ConfirmBoxTexts
                                            {
                                                Description = "ACTIVITY_LIST_CHANGE_STATUS_CHILDREN_ON_VACATION".Translate(),
                                                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
                                            });
        }

        var notCompatibleStateArguments = childArguments
                                         .Where(x => !x.EditablePresenceStates.Contains(toPresenceStatus))
                                         .ToList();
        if (notCompatibleStateArguments.Any())
        {
            var names = notCompatibleStateArguments.Select(x => x.FullName!).ToList();
            var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            return await dialogService.Show(new ConfirmBoxTexts
                                            {
                                                Description = "ACTIVITY_LIST_CHANGE_STATUS_CHILD_NOT_COMPATIBLE_WARNING"
                                                              .Translate($"{string.Join("\n", names)}"),
                                                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
                                            });
        }

        return true;
    }

    /// <summary>
    /// Missing service managers are replaced with concrete ones in the constructor.
    /// </summary>
    public static ComeGoActivityEditFormPageViewModel Create(ComeGoActivityEditFormChildArguments[]    children,
                                                             string                            institutionCode,
                                                             string departmentId,
                                                             IComeGoServiceManager comeGoServiceManager = null!,
                                                             ICalendarServiceManager calendarServiceManager = null!,
                                                             bool isComingFromWeekOverview = false)
    {
        return new
            ComeGoActivityEditFormPageViewModel(children, institutionCode, departmentId, comeGoServiceManager, calendarServiceManager, isComingFromWeekOverview);
    }
    protected ComeGoActivityEditFormPageViewModel(ComeGoActivityEditFormChildArguments[] children,
                                                  string institutionCode,
                                                  string departmentId = "",
                                                  IComeGoServiceManager? comeGoServiceManager = null,
                                                  ICalendarServiceManager? calendarServiceManager = null,
                                                    bool isComingFromWeekOverview = false)
    {
        _arguments             = children.ToList();
        _institutionCode       = institutionCode;
        _comeGoServiceManager  = comeGoServiceManager ?? new ComeGoServiceManager();
        _isComingFromWeekOverview = isComingFromWeekOverview;
        _departmentId = departmentId;
        EditableData           = new ComeGoActivityEditFormData(this, _comeGoServiceManager, calendarServiceManager ?? new CalendarServiceManager());
    }


    /// <summary>
    /// Sends a copy of the current argument list to every section through SetArguments.
    /// </summary>
    public void InitArguments()
    {
        EditableData!.SetArguments(_arguments.ToArray());
    }
    /// <summary>
    /// Fetches and distributes all form data. Locations load in the background while registrations
    /// are awaited, and the configuration request starts only after that. Both pending requests are
    /// then awaited together before any section is built.
    /// </summary>
    public async Task LoadData()
    {
        var locationDataTask         = _comeGoServiceManager.GetAvailableLocations(_presenceRegistrationIds);
        // A non-empty department id selects the today-by-department request; otherwise
        // registrations are fetched by id alone.
        var presenceDetailsData      = !string.IsNullOrEmpty(_departmentId)
            ? await _comeGoServiceManager.GetPresenceRegistrations(new PresenceRegistrationTodayRequestModel(_presenceRegistrationIds, _departmentId))
            : await _comeGoServiceManager.GetPresenceRegistrationsByIds(_presenceRegistrationIds);
        
        var presenceDetailsDataList = presenceDetailsData;
        var presenceConfigurationTask       = _comeGoServiceManager.GetPresenceConfiguration(_institutionCode);
        
        // Coming from the week overview, the first child's editable statuses are replaced by those
        // of the first returned registration. If there is none, they become an empty array, which
        // makes every target status fail the compatibility check for that child.
        if (_isComingFromWeekOverview)
        {
            var firstChild = _arguments?.FirstOrDefault();
            if(firstChild != null)
            {
                firstChild.EditablePresenceStates  = presenceDetailsDataList?.FirstOrDefault()?.EditablePresenceStates ?? [];
            }
        }

        await Task.WhenAll(locationDataTask, presenceConfigurationTask);

        var presenceConfiguration  = await presenceConfigurationTask;
        var locationData           = await locationDataTask;
        
        _currentPresenceConfiguration = presenceConfiguration;
        _currentLocationData = locationData;
        _currentPresenceDetailsDataList = presenceDetailsDataList;
        
        // Sections are built in this order and the send button is computed last, because
        // IsSendButtonAvailable reads the leave selection that BuildLeaveTypeData sets.
        await BuildProfileData(presenceDetailsDataList!, presenceConfiguration);
        await BuildLocationData(locationData, presenceDetailsDataList, presenceConfiguration);
        await BuildOutOfSchoolActivityTypeData(presenceDetailsDataList!, presenceConfiguration);
        await BuildLeaveTypeData(presenceDetailsDataList!, presenceConfiguration);
        await BuildSleepingTimeData(presenceDetailsDataList!, presenceConfiguration);
        await BuildCheckOutInfoData(presenceDetailsDataList!, presenceConfiguration);
        Presenter!.ReloadData();
        CalculateSendButtonVisibility();
    }

    public void CalculateSendButtonVisibility()
    {
        Presenter!.SetSendVisibilityButton(IsSendButtonAvailable(_currentPresenceDetailsDataList!, _currentPresenceConfiguration!));
    }

    /// <summary>
    /// Saving is allowed when the leave section has reported absence selected, or when exactly one
    /// registration exists and the configuration enables check-out. Example: two children with
    /// Present selected gives false, while one child with check-out enabled gives true.
    /// </summary>
    private bool IsSendButtonAvailable(PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel configuration)
    {
        return 
            EditableData!.LeaveData.Selected?.PresenceStatus == PresenceStatusEnum.ReportedAbsence 
            || (presenceDetailsData.Length == 1 && ComeGoActivityEditFormCheckOutInfo.IsConfigurationEnabledForCheckOut(configuration));
    }

    private async Task BuildProfileData(PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel presenceConfiguration)
    {
        EditableData!.ProfileData.Setup(presenceDetailsData, presenceConfiguration);
    }

    /// <summary>
    /// Sleeping time view data is built from all registrations, whatever their number.
    /// </summary>
    private async Task BuildSleepingTimeData(PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel presenceConfiguration)
    {
        EditableData!.SleepingTime.SetupConfiguration(presenceConfiguration);
        var sleepingTimeData = ComeGoActivityEditFormSleepingTimeViewModel.CreateFromListOfChildren(presenceDetailsData);
        await EditableData!.SleepingTime.SetSource(sleepingTimeData);
    }

    /// <summary>
    /// The leave section gets its view state and source from the configuration before its initial
    /// selection is set; that selection is null when there are several registrations.
    /// </summary>
    private async Task BuildLeaveTypeData(PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel presenceConfiguration)
    {
        var selectedPresenceStatus = GetSelectedPresenceStatusEnum(presenceDetailsData);
        EditableData!.LeaveData.SetReportedAbsenceAndSickViewState(presenceConfiguration);
        await EditableData!.LeaveData.SetLeaveActivityTypeSource(presenceConfiguration);
        EditableData.LeaveData.SetInitialSelectedData(selectedPresenceStatus);
    }

    private async Task BuildOutOfSchoolActivityTypeData(PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel presenceConfiguration)
    {
        var selectedPresenceStatus = GetSelectedPresenceStatusEnum(presenceDetailsData);
        EditableData!.OutOfSchoolActivity.SetFieldTripAndSpareTimeVisibility(presenceConfiguration);
        await EditableData!.OutOfSchoolActivity.SetOutOfSchoolActivityTypeSource(presenceConfiguration);
        EditableData.OutOfSchoolActivity.SetSelected(selectedPresenceStatus);
    }

    /// <summary>
    /// Returns a status only for exactly one registration. Grouping a single item always gives one
    /// group, so the result is that registration's status. Two registrations give null even when
    /// both share a status, which leaves the sections with no preselection.
    /// </summary>
    private static PresenceStatusEnum? GetSelectedPresenceStatusEnum(PresenceRegistrationResultModel[] presenceDetailsData)
    {
        PresenceStatusEnum? selectedStatus = null;
        if (presenceDetailsData.Length == 1)
        {
            var group = presenceDetailsData.GroupBy(x => x.Status).ToArray();
            if (group.Length == 1)
            {
                selectedStatus = group.First().Key;
            }
        }

        return selectedStatus;
    }

    /// <summary>
    /// The check-out section is filled only for a single registration, using the first current
    /// argument's registration id; with several registrations it is hidden.
    /// </summary>
    private async Task BuildCheckOutInfoData(PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel presenceConfiguration)
    {
        if (presenceDetailsData.Length == 1)
        {
            var presenceDetail = presenceDetailsData.First();
            EditableData!.CheckOutInfo.SetData(presenceDetail, presenceConfiguration, _presenceRegistrationIds[0]);
            EditableData!.CheckOutInfo.SetPickingActivity(presenceDetail.ActivityType);
        }
        else
        {
            EditableData!.CheckOutInfo.HideSection();
        }
    }

    /// <summary>
    /// The configuration and location list are set for any number of registrations, but a default
    /// is chosen only for exactly one. That registration's location id becomes the preselected
    /// item, and it is null when the registration has no location.
    /// </summary>
    private async Task BuildLocationData(ComeGoLocationResultModel[] locationData, PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel presenceConfiguration)
    {
        EditableData!.Location.SetConfiguration(presenceConfiguration);
        await EditableData!.Location.SetLocationData(locationData);

        var hasOnlyOneSelectedLocation = presenceDetailsData.Length == 1;
        if (!hasOnlyOneSelectedLocation)
        {
            return;
        }

        long? itemToSelect = null;

        var groupedByLocationId = presenceDetailsData
                                 .GroupBy(x => x.Location?.Id)
                                 .ToArray();

        if (groupedByLocationId.Length == 1)
        {
            itemToSelect = groupedByLocationId.First().Key;
        }

        EditableData.Location.SetDefaultSelectedLocation(itemToSelect);
    }

    public void SetPresenter(IComeGoActivityEditFormPresenter presenter)
    {
        Presenter = presenter;
    }

    public void OnSubmitBtnClicked()
    {
        EditableData!.SubmitBtnClicked();
    }

    /// <summary>
    /// The matching argument is removed by ChildId, and the shortened list is pushed to the
    /// sections before the reload. The finally block stops the loading indicator whether or not the
    /// reload succeeds.
    /// </summary>
    public async void RemoveChildArguments(long instProfileId)
    {
        Presenter!.StartLoading();
        _arguments.Remove(_arguments.First(x => x.ChildId == instProfileId));
        EditableData!.SetArguments(_arguments.ToArray());
        try
        {
            await LoadData();
        }
        catch (Exception)
        {
            // A failed reload leaves the form with its previous data.
        }
        finally
        {
            Presenter!.StopLoading();
        }
    }
}
