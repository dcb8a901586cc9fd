/*
 * Holds the location choices and the current location selection for one section of the activity
 * edit form, and sends a changed selection to the service. SetConfiguration turns the employee's
 * permission into a section state. SetLocationData reads that state to mark each built location as
 * editable, so the configuration should be applied before the data is loaded.
 * SetDefaultSelectedLocation picks the starting selection from the loaded source, and
 * UpdateSelectedLocationToApi toggles the selection and sends it for every child in Arguments. The
 * semaphore serialises the async read and the replacement of the source array.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Models.ComeGo.UpdateLocation;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using I18NPortable;
using TellaRa.Utils;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Location;

public class ComeGoActivityEditFormLocationData : AbstractComeGoActivityEditFormSectionContentData<IComeGoActivityEditFormLocationPresenter>
{
    /// <summary>
    /// The title is translated and upper-cased again on every read, so it follows the current
    /// language.
    /// </summary>
    public static string SECTION_TITLE => "COME_GO_EDIT_ACTIVITY_FORM_LOCATION_TITLE".Translate().ToUpper();

    // Source related stuff
    private readonly SemaphoreSlim _locationSemaphore = new SemaphoreSlim(1);

    private ComeGoLocationViewModel[] _locationSource = [];

    public ComeGoActivityEditFormLocationData(IComeGoServiceManager comeGoServiceManager) : base(comeGoServiceManager)
    {
    }

    // Selected related stuff
    public ComeGoLocationViewModel SelectedLocation { get; private set; }

    public async Task<ComeGoLocationViewModel[]> GetLocationSource()
    {
        await _locationSemaphore.WaitAsync();
        try
        {
            return _locationSource;
        }
        finally
        {
            _locationSemaphore.Release();
        }
    }

    public async Task SetLocationData(ComeGoLocationResultModel[] locationData)
    {
        await _locationSemaphore.WaitAsync();
        try
        {
            // The editable flag is fixed from SectionState when the entries are built, so a later
            // SetConfiguration leaves existing entries unchanged. Ids must be unique because the
            // SingleOrDefault lookups by Id throw when two entries share one.
            _locationSource =
                locationData.Select(x =>
                    new ComeGoLocationViewModel(x, SectionState == ComeGoEditTypeSectionState.Editable))
                    .DistinctByCustom(x => x.Id).ToArray();
        }
        finally
        {
            _locationSemaphore.Release();
        }
    }

    public void SetDefaultSelectedLocation(long? selectedLocationId)
    {
        // A null id clears the selection, and an id that is not in the source also leaves it null.
        if (selectedLocationId == null)
            SelectedLocation = null;
        else
            SelectedLocation = _locationSource.SingleOrDefault(x => x.Id == selectedLocationId);
    }

    public bool IsSelected(ComeGoLocationViewModel comeGoLocationViewModel) => SelectedLocation != null && comeGoLocationViewModel.Id == SelectedLocation.Id;

    public async Task<bool> UpdateSelectedLocationToApi(ComeGoLocationViewModel location)
    {
        // Choosing the location that is already selected unselects it, so the request below
        // carries a null id and clears the children's location.
        if (SelectedLocation == location)
        {
            SelectedLocation = null;
        }
        else
        {
            SelectedLocation = _locationSource.SingleOrDefault(x => x.Id == location.Id);
        }

        if (!await ComeGoActivityEditFormPageViewModel.CheckShowWarningUpdatingChildrenStatuses(Arguments, PresenceStatusEnum.PhysicalPlacement))
            return false;

        OnStartTriggeringApiCall?.Invoke();
        await ComeGoServiceManager.UpdateLocation(new UpdateLocationRequestModel([..Arguments.Select(x => x.ChildId)], SelectedLocation?.Id));
        DataChangedNotify?.Invoke(true);
        OnStopTriggeringApiCall?.Invoke();
        return true;
    }

    public void SetConfiguration(PresenceConfigurationResultModel configuration)
    {
        var sectionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(configuration, PresenceModuleSettingsModule.Location);
        Presenter?.SetSectionVisibility(sectionState);

        SectionState = sectionState;
    }

    public ComeGoEditTypeSectionState SectionState { get; private set; }
}
