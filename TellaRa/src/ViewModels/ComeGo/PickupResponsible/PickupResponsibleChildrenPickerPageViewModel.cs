/*
 * Lists the children a pickup person can be added for: the profile's currently selected children
 * whose presence configuration allows pickup. LoadData fetches the configuration and replaces
 * ChildrensStatus, which is an empty list until then.
 */
using System;
using I18NPortable;
using System.Collections.Generic;
using TellaRa.DataManager;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Services.Singleton;

namespace TellaRa.ViewModels.ComeGo.PickupResponsible;

public class PickupResponsibleChildrenPickerPageViewModel
{
    private readonly ComeGoConfigurationDataManager _configurationDataManager;

    public static string NEW_PICKUP_RESPONSIBLE_BTN => "PRESENCE_PICK_UP_TAB".Translate();

    public List<ComeGoConfigurationChildViewModel> ChildrensStatus { get; set; } = new();

    public PickupResponsibleChildrenPickerPageViewModel(ComeGoConfigurationDataManager configurationDataManager)
    {
        _configurationDataManager = configurationDataManager;
    }

    public async Task LoadData()
    {
        // The ids are copied into an array first, so the filter below checks membership against a
        // fixed set.
        var selectedChildIds = ProfileManager.Instance.SelectedChildren.Select(y => y.InstProfileId).ToArray();
        var configuration = await _configurationDataManager.FetchData();
        ChildrensStatus = configuration
            .ConfigurationData
            .Where(x => selectedChildIds.Contains(x.UniStudentId) && x.PresenceConfiguration.PickUp)
            .ToList();
    }
}
