/*
 * Holds the form's six section objects, all built on one IComeGoServiceManager, and routes their
 * events to the page view model and its presenter. Start and stop signals for API calls turn the
 * presenter's loading indicator on and off, and data changes either leave the page or reload the
 * whole form. SetArguments stores the child list that bulk status updates read and gives that list
 * to every section. Submission goes through the check-out section alone.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.CheckOutInfo;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.LeaveType;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Location;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.OutOfSchool;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Profile;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.SleepingTime;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;

public class ComeGoActivityEditFormData
{
    private readonly ComeGoActivityEditFormPageViewModel _editFormPageViewModel;
    private readonly IComeGoServiceManager               _comeGoServiceManager;
    /// <summary>
    /// Null until SetArguments runs, and replaced rather than merged each time the page view model
    /// removes a child.
    /// </summary>
    private          ComeGoActivityEditFormChildArguments[]? _arguments;
    public ComeGoActivityEditFormLeaveTypeData              LeaveData          { get; }
    public readonly ComeGoActivityEditFormProfileData                ProfileData;
    public readonly ComeGoActivityEditFormLocationData               Location;
    public readonly ComeGoActivityEditFormOutOfSchoolActivityTypeData OutOfSchoolActivity;
    public readonly ComeGoActivityEditFormSleepingTimeData           SleepingTime;
    public ComeGoActivityEditFormCheckOutInfo CheckOutInfo;

    public ComeGoActivityEditFormData(ComeGoActivityEditFormPageViewModel editFormPageViewModel, IComeGoServiceManager comeGoServiceManager,  ICalendarServiceManager calendarServiceManager)
    {
        _editFormPageViewModel  = editFormPageViewModel;
        _comeGoServiceManager = comeGoServiceManager;
        SleepingTime            = new ComeGoActivityEditFormSleepingTimeData(comeGoServiceManager);
        Location                = new ComeGoActivityEditFormLocationData(comeGoServiceManager);
        OutOfSchoolActivity     = new ComeGoActivityEditFormOutOfSchoolActivityTypeData(comeGoServiceManager);
        LeaveData               = new ComeGoActivityEditFormLeaveTypeData(comeGoServiceManager, calendarServiceManager);
        ProfileData             = new ComeGoActivityEditFormProfileData(comeGoServiceManager);
        CheckOutInfo            = new ComeGoActivityEditFormCheckOutInfo(comeGoServiceManager);

        // Location, LeaveData, OutOfSchoolActivity and ProfileData share the same loading and
        // data-changed handlers. SleepingTime and CheckOutInfo have no events subscribed here.
        Location.OnStartTriggeringApiCall            += OnCommonStartTriggeringApiCall;
        Location.OnStopTriggeringApiCall             += OnCommonStopTriggeringApiCall;
        Location.DataChangedNotify                   += DataChangedNotify;

        LeaveData.OnStartTriggeringApiCall           += OnCommonStartTriggeringApiCall;
        LeaveData.OnStopTriggeringApiCall            += OnCommonStopTriggeringApiCall;
        LeaveData.DataChangedNotify                  += DataChangedNotify;
        // The leave and out-of-school sections can ask for the send button to be recomputed, which
        // the page view model does from the results it cached on the last load.
        LeaveData.RequestCalculateSendButtonVisibilityNotify += RequestChangeSendButtonVisibilityNotify;
        // When the leave or out-of-school section raises OnUnSelectStatus, every current child's
        // registration is set to Present.
        LeaveData.OnUnSelectStatus                  += OnUnSelectStatus;
        
        OutOfSchoolActivity.OnStartTriggeringApiCall += OnCommonStartTriggeringApiCall;
        OutOfSchoolActivity.OnStopTriggeringApiCall  += OnCommonStopTriggeringApiCall;
        OutOfSchoolActivity.DataChangedNotify        += DataChangedNotify;
        OutOfSchoolActivity.RequestCalculateSendButtonVisibilityNotify += RequestChangeSendButtonVisibilityNotify;
        OutOfSchoolActivity.OnUnSelectStatus        += OnUnSelectStatus;

        ProfileData.OnStartTriggeringApiCall         += OnCommonStartTriggeringApiCall;
        ProfileData.OnStopTriggeringApiCall          += OnCommonStopTriggeringApiCall;
        ProfileData.DataChangedNotify                += DataChangedNotify;
        // Removing a child in the profile section is forwarded to the page view model, which drops
        // that child's arguments and reloads the form.
        ProfileData.OnRemoveChildArgumentsNotify     += OnRemoveChildArgumentsNotify;

    }

    /// <summary>
    /// Sends one bulk request that sets every current argument's registration to Present.
    /// SetArguments must have stored a list before this runs.
    /// </summary>
    private async Task OnUnSelectStatus()
    {
        await _comeGoServiceManager.UpdateStatusByPresenceRegistrationIds(new BulkUpdatePresenceStatusRequestDto(_arguments!
            .Select(x => x.PresenceConfigurationId).ToArray(), PresenceStatusEnum.Present))!;
    }
    
    private void RequestChangeSendButtonVisibilityNotify()
    {
        _editFormPageViewModel.CalculateSendButtonVisibility();
    }

    private void OnRemoveChildArgumentsNotify(long instProfileId)
    {
        _editFormPageViewModel.RemoveChildArguments(instProfileId);
    }

    /// <summary>
    /// RemoveChildArguments calls this again with the shortened list before reloading, so every
    /// section always sees the same child set.
    /// </summary>
    public void SetArguments(ComeGoActivityEditFormChildArguments[] arguments)
    {
        _arguments = arguments;
        SleepingTime.SetupChildrenArguments(arguments);
        Location.SetupChildrenArguments(arguments);
        LeaveData.SetupChildrenArguments(arguments);
        OutOfSchoolActivity.SetupChildrenArguments(arguments);
        CheckOutInfo.SetupChildrenArguments(arguments);
        ProfileData.SetupChildrenArguments(arguments);

    }

    /// <summary>
    /// Values are copied from the view into the check-out model and verified first. If the check
    /// fails, the method returns before the loading indicator is shown.
    /// </summary>
    public async Task SubmitBtnClicked()
    {
        CheckOutInfo.BindDataFromViewToModel();
        var verificationResult = await CheckOutInfo.VerifyDataBeforeUploading();
        if(!verificationResult)
        {
            return;
        }

        _editFormPageViewModel.Presenter!.StartLoading();

        var uploadResult = await CheckOutInfo.SendUpdatedDataToServer();
        // On success the page navigates back and then stops loading. On failure it only stops
        // loading, so the user stays on the form with their input.
        if (uploadResult.Result)
        {
            _editFormPageViewModel.Presenter!.NavigateBack();
            _editFormPageViewModel.Presenter!.StopLoading();
        }
        else
        {
            _editFormPageViewModel.Presenter!.StopLoading();
        }
    }

    #region New architecture triggered events

    /// <summary>
    /// Sections pass true when the change means leaving the page: selections are reset and the page
    /// navigates back without reloading. Otherwise LoadData rebuilds every section from fresh
    /// server data.
    /// </summary>
    private async Task DataChangedNotify(bool willGoOut)
    {
        if(willGoOut)
        {
            _editFormPageViewModel.Presenter!.ResetSelectedItems();
            _editFormPageViewModel.Presenter!.NavigateBack();
        }
        else
        {
            await _editFormPageViewModel.LoadData();
        }
    }

    private void OnCommonStopTriggeringApiCall() => _editFormPageViewModel.Presenter!.StopLoading();
    private void OnCommonStartTriggeringApiCall() => _editFormPageViewModel.Presenter!.StartLoading();

    #endregion
}
