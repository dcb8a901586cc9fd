using System.Linq;
using System.Collections.Generic;
using TellaRa.Enums.ComeGo;
using TellaRa.Utils;

namespace TellaRa.Models.ComeGo.PresenceConfiguration
{
    /// <summary>
    /// Institution presence settings, including which dashboard modules guardians and employees may
    /// read or edit.
    /// </summary>
    public class PresenceConfigurationResultModel
    {
        /// <summary>
        /// Gets or sets the institution.
        /// </summary>
        /// <value>
        /// The institution.
        /// </value>
        public PresenceConfigurationInstitution Institution { get; set; }

        /// <summary>
        /// Gets or sets the departments.
        /// </summary>
        /// <value>
        /// The departments.
        /// </value>
        public PresenceConfigurationDepartment[] Departments { get; set; }

        /// <summary>
        /// Gets or sets the dashboard module settings.
        /// </summary>
        /// <value>
        /// The dashboard module settings.
        /// </value>
        public List<PresenceModuleSettings> DashboardModuleSettings { get; set; }

        public bool SelfDecider { get; set; }

        public bool GoHomeWith { get; set; }

        public bool SendHome { get; set; }

        public bool PickUp { get; set; }

        /// <summary>
        /// Null when no settings list exists or no guardian dashboard entry is present.
        /// </summary>
        List<PresenceModule> GuardianPresenceModuleSettings => DashboardModuleSettings?.FirstOrDefault(x => x.PresenceDashboardContext == PresenceModuleSettingsDashboardContext.GuardianDashboardSettings)?.PresenceModules;
        /// <summary>
        /// Null when no settings list exists or no employee dashboard entry is present.
        /// </summary>
        List<PresenceModule> EmployeePresenceModuleSettings => DashboardModuleSettings?.FirstOrDefault(x => x.PresenceDashboardContext == PresenceModuleSettingsDashboardContext.EmployeeDashboardSettings)?.PresenceModules;

        /// <summary>
        /// Checks if the guardian has permission for come go module.
        /// </summary>
        public bool CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule targetModule, PresenceModuleSettingsPermission targetPermission)
        {
            // Guardian check; see CheckPermissionForComeGoModule for the matching rules.
            return CheckPermissionForComeGoModule(targetModule, targetPermission, GuardianPresenceModuleSettings);
        }

        /// <summary>
        /// Checks if the employee has permission for come go module.
        /// </summary>
        public bool CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule targetModule, PresenceModuleSettingsPermission targetPermission)
        {
            // Employee check; see CheckPermissionForComeGoModule for the matching rules.
            return CheckPermissionForComeGoModule(targetModule, targetPermission, EmployeePresenceModuleSettings);
        }

        /// <summary>
        /// Permission must match exactly, so Editable does not also grant Readable.
        /// </summary>
        static bool CheckPermissionForComeGoModule(PresenceModuleSettingsModule targetModule, PresenceModuleSettingsPermission targetPermission, List<PresenceModule> module)
        {
            var permission = module?.FirstOrDefault(x => x.ModuleType == targetModule)?.Permission;

            // Asking for Deactivated always succeeds, even when no settings or module are found.
            if (targetPermission == PresenceModuleSettingsPermission.Deactivated) return true;

            // A missing module gives a null permission, which fails both Readable and Editable.
            if (targetPermission == PresenceModuleSettingsPermission.Readable) return permission == PresenceModuleSettingsPermission.Readable;

            if (targetPermission == PresenceModuleSettingsPermission.Editable) return permission == PresenceModuleSettingsPermission.Editable;

            // Any other requested permission value is refused.
            return false;
        }
    }

    public class PresenceConfigurationInstitution
    {
        public string InstitutionCode { get; set; }

        public string Name { get; set; }
    }

    public class PresenceConfigurationDepartment
    {
        public PresenceConfigurationGroup Group { get; set; }

        public PresenceConfigurationGroup[] FilteringGroups { get; set; }
    }

    public class PresenceConfigurationGroup
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Module permissions for one dashboard context.
    /// </summary>
    public class PresenceModuleSettings
    {
        /// <summary>
        /// Gets or sets the presence dashboard context.
        /// </summary>
        /// <value>
        /// The presence dashboard context.
        /// </value>
        public PresenceModuleSettingsDashboardContext PresenceDashboardContext { get; set; }

        /// <summary>
        /// Gets or sets the presence modules.
        /// </summary>
        /// <value>
        /// The presence modules.
        /// </value>
        public List<PresenceModule> PresenceModules { get; set; }
    }

    public class PresenceModule
    {
        /// <summary>
        /// Gets or sets the type of the module.
        /// </summary>
        /// <value>
        /// The type of the module.
        /// </value>
        public PresenceModuleSettingsModule ModuleType { get; set; }

        /// <summary>
        /// Gets or sets the permission.
        /// </summary>
        /// <value>
        /// The permission.
        /// </value>
        public PresenceModuleSettingsPermission Permission { get; set; }
    }
}
