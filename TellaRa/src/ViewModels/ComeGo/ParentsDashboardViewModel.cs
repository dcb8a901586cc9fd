/*
 * Loads the ComeGo configuration and keeps the entries for the guardian's currently selected
 * children in ChildrensStatus. It also sets two flags saying whether any loaded configuration lets
 * the guardian edit sick reports or vacation. FetchChildrenList must run before the flags or the
 * filtered child lists mean anything; until then they are false or empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DataManager;
using TellaRa.DomainService.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Services.Singleton;

namespace TellaRa.ViewModels.ComeGo
{
    public class ParentsDashboardViewModel
    {
        ComeGoConfigurationDataManager _configurationManager;

        public bool ShowSick { get; private set; }

        public bool ShowVacation { get; private set; }

        public List<ComeGoConfigurationChildViewModel> ChildrensStatus { get; set; } = new List<ComeGoConfigurationChildViewModel>();

        public ParentsDashboardViewModel(ComeGoConfigurationDataManager configurationManager)
        {
            _configurationManager = configurationManager;
        }

        public async Task FetchChildrenList(bool forceRefresh = false)
        {
            // forceRefresh is handed straight to the data manager, which decides whether cached
            // data is reused.
            var configurationData = await _configurationManager.FetchData(forceRefresh);
            // Cleared before refilling so repeated fetches replace the list rather than append
            // duplicates.
            ChildrensStatus.Clear();
            var childrenConfigurationData = ParentsDashboardDomainService.GetConfigurationDataOfSelectedChildren(configurationData.ConfigurationData,
                ProfileManager.Instance.SelectedChildrenInstitutionProfileIds);
            ChildrensStatus.AddRange(childrenConfigurationData);

            // Checked against every configuration entry, not only the selected children in
            // ChildrensStatus, so this can be true while ChildStatusListResigterSick is empty.
            ShowSick = configurationData.ConfigurationData.Any(x => x.PresenceConfiguration.CheckIfGuardianHasPermissionForComeGoModules(
                PresenceModuleSettingsModule.ReportSick, PresenceModuleSettingsPermission.Editable));

            ShowVacation = configurationData.ConfigurationData.Any(x => x.PresenceConfiguration.CheckIfGuardianHasPermissionForComeGoModules(
                PresenceModuleSettingsModule.Vacation, PresenceModuleSettingsPermission.Editable));
        }

        /// <summary>
        /// Rebuilt as a new list on each read, so it always reflects the current ChildrensStatus
        /// contents.
        /// </summary>
        public List<ComeGoConfigurationChildViewModel> ChildStatusListResigterSick => ChildrensStatus
            .Where(child => child.PresenceConfiguration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.ReportSick, PresenceModuleSettingsPermission.Editable)).ToList();

        public List<ComeGoConfigurationChildViewModel> ChildStatusListResigterVacation => ChildrensStatus
            .Where(child => child.PresenceConfiguration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.Vacation, PresenceModuleSettingsPermission.Editable)).ToList();
    }
}
