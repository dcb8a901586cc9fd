/*
 * Each public check passes one module to CanView, CanEdit or ShouldHide, and these three compare
 * the single permission that PermissionOf finds for that module. The settings are looked up again
 * on every call, and nothing is cached between calls.
 */
using System.Linq;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.DomainService.ComeGo
{
    /// <summary>
    /// Which parts of a child's day staff may see or change when editing times, from the
    /// institution's employee dashboard settings: each part is editable, read-only (view) or
    /// hidden. A part missing from the settings, or deactivated, is hidden.
    /// </summary>
    public class ComeGoEmployeeEditTimesDomainService
    {
        private readonly PresenceModuleSettings _employeeDashboardSettings;

        public ComeGoEmployeeEditTimesDomainService(PresenceModuleSettings employeeDashboardSettings)
        {
            _employeeDashboardSettings = employeeDashboardSettings;
        }

        /// <summary>
        /// Takes the first entry for the module; null settings, a null module list or no entry give
        /// null, which matches neither Readable nor Editable.
        /// </summary>
        private PresenceModuleSettingsPermission? PermissionOf(PresenceModuleSettingsModule module)
            => _employeeDashboardSettings?.PresenceModules?.FirstOrDefault(x => x.ModuleType == module)?.Permission;

        /// <summary>
        /// View means read-only only: an Editable module gives false here, so callers check CanEdit
        /// separately.
        /// </summary>
        private bool CanView(PresenceModuleSettingsModule module) => PermissionOf(module) == PresenceModuleSettingsPermission.Readable;
        private bool CanEdit(PresenceModuleSettingsModule module) => PermissionOf(module) == PresenceModuleSettingsPermission.Editable;
        /// <summary>
        /// Hidden covers null and any permission value other than Readable or Editable.
        /// </summary>
        private bool ShouldHide(PresenceModuleSettingsModule module) => !CanView(module) && !CanEdit(module);

        public bool CanViewPickupType() => CanView(PresenceModuleSettingsModule.PickupType);
        public bool CanEditPickupType() => CanEdit(PresenceModuleSettingsModule.PickupType);
        public bool ShouldHidePickupType() => ShouldHide(PresenceModuleSettingsModule.PickupType);

        public bool CanViewArrivalTime() => CanView(PresenceModuleSettingsModule.DropOffTime);
        /// <summary>
        /// Arrival time and daily remark have no edit check here, only view and hide.
        /// </summary>
        public bool ShouldHideArrivalTime() => ShouldHide(PresenceModuleSettingsModule.DropOffTime);

        public bool CanViewDepatureTime() => CanView(PresenceModuleSettingsModule.PickupTimes);
        public bool CanEditDepatureTime() => CanEdit(PresenceModuleSettingsModule.PickupTimes);
        public bool ShouldHideDepatureTime() => ShouldHide(PresenceModuleSettingsModule.PickupTimes);

        public bool CanViewDailyRemark() => CanView(PresenceModuleSettingsModule.DailyMessage);
        public bool ShouldHideDailyRemark() => ShouldHide(PresenceModuleSettingsModule.DailyMessage);

        public bool CanViewVacation() => CanView(PresenceModuleSettingsModule.Vacation);
        public bool CanEditVacation() => CanEdit(PresenceModuleSettingsModule.Vacation);
        public bool ShouldHideVacation() => ShouldHide(PresenceModuleSettingsModule.Vacation);

        /// <summary>
        /// Spare time has no view check, yet ShouldHideSpareTime still treats Readable as shown.
        /// </summary>
        public bool CanEditSpareTime() => CanEdit(PresenceModuleSettingsModule.SpareTimeActivity);
        public bool ShouldHideSpareTime() => ShouldHide(PresenceModuleSettingsModule.SpareTimeActivity);
    }
}
