/*
 * Backs the leave-type section of the activity edit form, offering reported absence and sick as
 * choices according to the employee's vacation and sick-report permissions.
 * SetLeaveActivityTypeSource builds the option list, SetInitialSelectedData records the starting
 * choice, and UpdateSelectedDataViaApi reacts to a tap. Picking any status other than reported
 * absence posts a bulk status update at once, while reported absence only opens the vacation form.
 * UploadAddVacationData then pulls the form values through the presenter, validates them and sends
 * one vacation interval for the children in Arguments. The option array is swapped and read under
 * a one-slot semaphore.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.LeaveType;

public class ComeGoActivityEditFormLeaveTypeData : AbstractComeGoActivityEditFormSectionContentData<IComeGoActivityEditFormLeaveTypeDataPresenter>
{
    public static string SECTION_TITLE => "COME_GO_EDIT_ACTIVITY_FORM_LEAVE_TYPE_TITLE".Translate().ToUpper();

    private readonly ICalendarServiceManager _calendarServiceManager;

    #region Data
    /// <summary>
    /// Lets one caller at a time replace or read _leaveTypeSource across awaits.
    /// </summary>
    private readonly SemaphoreSlim _leaveTypeDataSemaphore = new(1);
    private ComeGoActivityEditFormPresenceStatusTypeViewModel[] _leaveTypeSource = [];

    public ComeGoActivityEditFormLeaveTypeAddVacationViewModel AddVacation { get; set; } = new();
    #endregion
    public ComeGoActivityEditFormLeaveTypeData(IComeGoServiceManager comeGoServiceManager, ICalendarServiceManager calendarServiceManager) :
        base(comeGoServiceManager)
    {
        _calendarServiceManager = calendarServiceManager;
    }

    #region ComeGo AddVacation Data
    public static string VACATION_START_FROM_TITLE => "COME_GO_ACTIVITY_EDIT_FORM_VACATION_START_FROM_TITLE".Translate().ToUpper();
    public static string VACATION_END_TITLE => "COME_GO_ACTIVITY_EDIT_FORM_VACATION_END_TITLE".Translate().ToUpper();
    
    public static string BUTTON_SAVE => "BUTTON_SAVE".Translate().ToUpper();
    public static string BUTTON_CANCEL => "CANCEL".Translate().ToUpper();
    public static string VACATION_DESCRIPTION_TITLE => "PRESENCE_VACATION_NOTE".Translate().ToUpper();

    #endregion

    #region AbstractComeGoTypeSectionData implementation
    public ComeGoActivityEditFormPresenceStatusTypeViewModel Selected { get; private set; }
    public ComeGoActivityEditFormPresenceStatusTypeViewModel InitialSelectedData { get; private set; }
    /// <summary>
    /// Returns whichever array reference is current once the semaphore is held; a later
    /// SetLeaveActivityTypeSource swaps in a new array rather than changing this one.
    /// </summary>
    public async Task<ComeGoActivityEditFormPresenceStatusTypeViewModel[]> GetSource()
    {
        await _leaveTypeDataSemaphore.WaitAsync();
        try
        {
            return _leaveTypeSource;
        }
        finally
        {
            _leaveTypeDataSemaphore.Release();
        }
    }

    public async Task SetLeaveActivityTypeSource(PresenceConfigurationResultModel presenceConfiguration)
    {
        var presenceStatusList = new List<ComeGoActivityEditFormPresenceStatusTypeViewModel>();

        var vacationUserPermissionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.Vacation);
        var sickUserPermissionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.ReportSick);
        
        // The >= checks rely on the order of ComeGoEditTypeSectionState: reported absence needs
        // Editable or higher, sick is listed from Viewable up and gets true only when exactly
        // Editable.
        if (vacationUserPermissionState >= ComeGoEditTypeSectionState.Editable)
        {
            presenceStatusList.Add(new ComeGoActivityEditFormPresenceStatusTypeViewModel(PresenceStatusEnum.ReportedAbsence, true));
        }
        if (sickUserPermissionState >= ComeGoEditTypeSectionState.Viewable)
        {
            presenceStatusList.Add(new ComeGoActivityEditFormPresenceStatusTypeViewModel(PresenceStatusEnum.Sick, sickUserPermissionState==ComeGoEditTypeSectionState.Editable));
        }

        await _leaveTypeDataSemaphore.WaitAsync();
        try
        {
            // The list is copied into a fresh array and assigned in one step while the semaphore
            // is held.
            _leaveTypeSource = [.. presenceStatusList];
        }
        finally
        {
            _leaveTypeDataSemaphore.Release();
        }
    }

    public void SetInitialSelectedData(PresenceStatusEnum? presenceStatusEnum)
    {
        // Should run after SetLeaveActivityTypeSource, otherwise the source is empty and both
        // properties become null. Each status is added at most once above, so SingleOrDefault
        // finds one match or null.
        InitialSelectedData = Selected = _leaveTypeSource.SingleOrDefault(x => x.PresenceStatus == presenceStatusEnum);
        Presenter?.ToggleVacationFormVisibility(false);
    }

    /// <summary>
    /// Restores the choice captured by SetInitialSelectedData, hides the vacation form and asks for
    /// the send button to be recalculated.
    /// </summary>
    public void ResetSelectedData()
    {
        Selected = InitialSelectedData;
        Presenter.ToggleVacationFormVisibility(false);
        RequestCalculateSendButtonVisibilityNotify();
    }

    /// <summary>
    /// Returns true when a new choice was applied or a selected sick status was tapped again. It
    /// returns false for a null status, for a repeated tap on reported absence, or when the
    /// children-status warning is declined.
    /// </summary>
    public async Task<bool> UpdateSelectedDataViaApi(PresenceStatusEnum? presenceStatusEnum)
    {
        if (presenceStatusEnum == null)
        {
            Selected = null;
            return false;
        }
        
        // A repeated tap on sick raises the unselect and data-changed events and ends the busy
        // state. A repeated tap on reported absence only shows its vacation form again.
        if (Selected?.PresenceStatus == presenceStatusEnum)
        {
            if (Selected?.PresenceStatus == PresenceStatusEnum.Sick)
            {
                OnUnSelectStatus?.Invoke();
                DataChangedNotify?.Invoke(true);
                OnStopTriggeringApiCall?.Invoke();
                return true;
            }
            Presenter?.ToggleVacationFormVisibility(Selected?.PresenceStatus == PresenceStatusEnum.ReportedAbsence);
            return false;
        }

        Selected = _leaveTypeSource.SingleOrDefault(x => x.PresenceStatus == presenceStatusEnum);

        // Only statuses other than reported absence go through the children-status warning. A
        // false answer returns before any API call.
        if (presenceStatusEnum != PresenceStatusEnum.ReportedAbsence)
        {
            if (!await ComeGoActivityEditFormPageViewModel.CheckShowWarningUpdatingChildrenStatuses(Arguments, presenceStatusEnum.Value))
            {
                return false;
            }
        }
        
        if (Selected != null)
        {
            // The start and stop events bracket the bulk update, which covers every presence
            // configuration id in Arguments. Reported absence is not sent here and waits for
            // UploadAddVacationData.
            if (Selected.PresenceStatus != PresenceStatusEnum.ReportedAbsence)
            {
                OnStartTriggeringApiCall?.Invoke();
                await ComeGoServiceManager.UpdateStatusByPresenceRegistrationIds(new BulkUpdatePresenceStatusRequestDto(Arguments.Select(x => x.PresenceConfigurationId).ToArray(), Selected.PresenceStatus));
                DataChangedNotify?.Invoke(true);
                OnStopTriggeringApiCall?.Invoke();
            }
        }
        // The vacation form is visible only while reported absence is selected; switching to sick,
        // for example, hides it.
        Presenter?.ToggleVacationFormVisibility(Selected?.PresenceStatus == PresenceStatusEnum.ReportedAbsence);
        RequestCalculateSendButtonVisibilityNotify();
        return true;
    }



    public bool IsSelected(ComeGoActivityEditFormPresenceStatusTypeViewModel comeGoLocationViewModel)
    {
        if (Selected == null)
            return false;
        return comeGoLocationViewModel.PresenceStatus == Selected.PresenceStatus;
    }

    public async Task UploadAddVacationData()
        {
            // The start and stop events bracket the whole upload, including the early return on
            // failed validation. Binding runs before validation so both the check and the request
            // see the values typed in the view.
            OnStartTriggeringApiCall();
            BindDataFromViewToModel();
            if (!await VerifyLocationBeforeUploading())
            {
                OnStopTriggeringApiCall();
                return;
            }

        
            // Sends one interval from VacationFrom to VacationTo for every child in Arguments;
            // three selected rows give three child ids and one interval. DataChangedNotify fires
            // only when AddVacation returns true.
            if (await _calendarServiceManager.AddVacation(new VacationEntryDto
            {
                ChildIds = Arguments.Select(x => x.ChildId).ToList(),
                Intervals = [new () { StartDate = AddVacation.VacationFrom, EndDate = AddVacation.VacationTo }],
                Comment = AddVacation.Comment
            }))
            {
                DataChangedNotify?.Invoke(true);
            }
            OnStopTriggeringApiCall();
        }

    public async Task<bool> VerifyLocationBeforeUploading()
    {
        // When reported absence is not selected, validation is skipped and true is returned.
        if (!IsOkToUploadVacation)
            return true;

        var validationResult = await ValidatorManager.Validate(AddVacation);
        if (!validationResult.Success)
        {
            // Failed validation is turned into dialog texts and shown, and false stops the upload.
            var confirmBoxTexts = Utils.GetValidationsWarning(validationResult);
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxTexts);
            return false;
        }

        return true;

    }

    private bool IsOkToUploadVacation => Selected is { PresenceStatus: PresenceStatusEnum.ReportedAbsence };

    #endregion
    
    #region Data transformations
    public void BindDataFromViewToModel()
    {
        Presenter?.BindDataFromViewToModel();
    }
    #endregion

    /// <summary>
    /// Uses the same permission thresholds as SetLeaveActivityTypeSource. The section is Editable
    /// when at least one option would be listed and hidden when none would.
    /// </summary>
    public void SetReportedAbsenceAndSickViewState(PresenceConfigurationResultModel presenceConfiguration)
    {
        var vacationUserPermissionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.Vacation);
        var sickUserPermissionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.ReportSick);
        
        if (vacationUserPermissionState >= ComeGoEditTypeSectionState.Editable || sickUserPermissionState >= ComeGoEditTypeSectionState.Viewable)
        {
            SetSectionVisibility(ComeGoEditTypeSectionState.Editable);
        }
        else
        {
            SetSectionVisibility(ComeGoEditTypeSectionState.Hide);
        }
    }
}
