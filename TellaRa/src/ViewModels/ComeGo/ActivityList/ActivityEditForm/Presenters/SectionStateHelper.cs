/*
 * Maps the employee's permission for one presence module to how its edit form section is shown.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;

public static class SectionStateHelper
{
    public static ComeGoEditTypeSectionState ConvertEmployeePermissionToSectionState(PresenceConfigurationResultModel configuration, PresenceModuleSettingsModule module)
    {
        // Editable is checked first, so an employee with both permissions gets Editable, and with
        // neither the section is hidden.
        if (configuration
            .CheckIfEmployeeHasPermissionForComeGoModules(module, PresenceModuleSettingsPermission.Editable))
        {
            return ComeGoEditTypeSectionState.Editable;
        }
        if (configuration
            .CheckIfEmployeeHasPermissionForComeGoModules(module, PresenceModuleSettingsPermission.Readable))
        {
            return ComeGoEditTypeSectionState.Viewable;
        }
        return ComeGoEditTypeSectionState.Hide;
    }
}
