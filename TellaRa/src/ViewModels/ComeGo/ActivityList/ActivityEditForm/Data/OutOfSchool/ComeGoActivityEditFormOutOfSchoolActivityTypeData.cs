/*
 * Builds the list of out-of-school activity types the employee may see, tracks which one is
 * selected, and sends a chosen type as a bulk presence status update.
 * SetOutOfSchoolActivityTypeSource must run before SetSelected or UpdateSelectedDataViaApi,
 * because both look up entries in the source it fills. SetFieldTripAndSpareTimeVisibility uses the
 * same two permissions to decide whether the whole section is shown. The semaphore serialises the
 * async read and the swap of the source array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.OutOfSchool;

public class ComeGoActivityEditFormOutOfSchoolActivityTypeData : AbstractComeGoActivityEditFormSectionContentData<IComeGoActivityEditFormOutOfSchoolPresenter>
{
    public static string SECTION_TITLE => "COME_GO_EDIT_ACTIVITY_FORM_OUT_OF_SCHOOL_TYPE_TITLE".Translate().ToUpper();

    // Source related stuff
    private readonly SemaphoreSlim _outOfSchoolActivityTypeSemaphore = new SemaphoreSlim(1);

    private ComeGoActivityEditFormPresenceStatusTypeViewModel[] _outOfSchoolActivityTypeSource = Array.Empty<ComeGoActivityEditFormPresenceStatusTypeViewModel>();

    public ComeGoActivityEditFormOutOfSchoolActivityTypeData(IComeGoServiceManager comeGoServiceManager) : base(comeGoServiceManager)
    {
    }

    // Selected related stuff
    public ComeGoActivityEditFormPresenceStatusTypeViewModel Selected { get; private set; }

    public async Task<ComeGoActivityEditFormPresenceStatusTypeViewModel[]> GetSource()
    {
        await _outOfSchoolActivityTypeSemaphore.WaitAsync();
        try
        {
            return _outOfSchoolActivityTypeSource;
        }
        finally
        {
            _outOfSchoolActivityTypeSemaphore.Release();
        }
    }

    public async Task SetOutOfSchoolActivityTypeSource(PresenceConfigurationResultModel presenceConfiguration)
    {
        var presenceStatusList = new List<ComeGoActivityEditFormPresenceStatusTypeViewModel>();

        var fieldTripSectionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.FieldTrip);
        var spareTimeActivitySectionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.SpareTimeActivity);

        // An entry appears only when its permission reaches at least Viewable, and it is editable
        // only at Editable. For example, an Editable field trip with a spare time permission below
        // Viewable gives one editable FieldTrip entry.
        if (fieldTripSectionState >= ComeGoEditTypeSectionState.Viewable)
            presenceStatusList.Add(new ComeGoActivityEditFormPresenceStatusTypeViewModel(PresenceStatusEnum.FieldTrip, fieldTripSectionState == ComeGoEditTypeSectionState.Editable));

        if (spareTimeActivitySectionState >= ComeGoEditTypeSectionState.Viewable)
            presenceStatusList.Add(new ComeGoActivityEditFormPresenceStatusTypeViewModel(PresenceStatusEnum.SpareTimeActivity, spareTimeActivitySectionState == ComeGoEditTypeSectionState.Editable));

        // The list is built without the lock, and only the array swap is guarded.
        await _outOfSchoolActivityTypeSemaphore.WaitAsync();
        try
        {
            _outOfSchoolActivityTypeSource = presenceStatusList.ToArray();
        }
        finally
        {
            _outOfSchoolActivityTypeSemaphore.Release();
        }
    }

    /// <summary>
    /// Selected becomes null when no source entry has the given status, which includes the case
    /// where the source is still empty.
    /// </summary>
    public void SetSelected(PresenceStatusEnum? presenceStatusEnum) => Selected = _outOfSchoolActivityTypeSource.SingleOrDefault(x => x.PresenceStatus == presenceStatusEnum);

    public async Task<bool> UpdateSelectedDataViaApi(PresenceStatusEnum? presenceStatusEnum)
    {
        // A null status clears the selection and reports false without calling the service.
        if (presenceStatusEnum == null)
        {
            Selected = null;
            return false;
        }

        // Picking the type that is already selected hands the unselecting to OnUnSelectStatus and
        // makes no request here.
        if (Selected?.PresenceStatus == presenceStatusEnum)
        {
            OnUnSelectStatus?.Invoke();
            DataChangedNotify?.Invoke(true);
            OnStopTriggeringApiCall?.Invoke();
            return true;
        }

        Selected = _outOfSchoolActivityTypeSource.SingleOrDefault(x => x.PresenceStatus == presenceStatusEnum);

        // The method continues only when a matching entry was found and its status is not
        // ReportedAbsence. Otherwise it returns true without sending a request.
        if (Selected is not { PresenceStatus: not PresenceStatusEnum.ReportedAbsence })
            return true;

        if (!await ComeGoActivityEditFormPageViewModel.CheckShowWarningUpdatingChildrenStatuses(Arguments, Selected.PresenceStatus))
            return false;

        OnStartTriggeringApiCall?.Invoke();

        // The request is keyed by each argument's PresenceConfigurationId, whereas the location
        // update uses ChildId.
        await ComeGoServiceManager.UpdateStatusByPresenceRegistrationIds(new BulkUpdatePresenceStatusRequestDto([..Arguments.Select(x => x.PresenceConfigurationId)], Selected.PresenceStatus));
        DataChangedNotify?.Invoke(true);
        OnStopTriggeringApiCall?.Invoke();
        return true;
    }

    /// <summary>
    /// The comparison is by status, so a different instance with the same status counts as
    /// selected.
    /// </summary>
    public bool IsSelected(ComeGoActivityEditFormPresenceStatusTypeViewModel comeGoLocationViewModel) => Selected != null && comeGoLocationViewModel.PresenceStatus == Selected.PresenceStatus;

    public void SetFieldTripAndSpareTimeVisibility(PresenceConfigurationResultModel presenceConfiguration)
    {
        var fieldTripSectionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.FieldTrip);
        var spareTimeActivitySectionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.SpareTimeActivity);

        // If either type is at least Viewable, the section is shown as Editable, even when that
        // type's own entry is read-only, for example a Viewable field trip with spare time below
        // Viewable.
        if (fieldTripSectionState >= ComeGoEditTypeSectionState.Viewable || spareTimeActivitySectionState >= ComeGoEditTypeSectionState.Viewable)
            SetSectionVisibility(ComeGoEditTypeSectionState.Editable);
        else
            SetSectionVisibility(ComeGoEditTypeSectionState.Hide);
    }
}
