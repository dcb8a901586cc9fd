using TellaRa.DomainService.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.Tests.ComeGo;

public class ComeGoEmployeeEditTimesDomainServiceTests
{
    /// <summary>
    /// Builds settings for the employee dashboard holding only the given modules and permissions.
    /// </summary>
    private static ComeGoEmployeeEditTimesDomainService ServiceWith(params (PresenceModuleSettingsModule module, PresenceModuleSettingsPermission permission)[] modules)
        => new(new PresenceModuleSettings
        {
            PresenceDashboardContext = PresenceModuleSettingsDashboardContext.EmployeeDashboardSettings,
            PresenceModules = modules.Select(m => new PresenceModule { ModuleType = m.module, Permission = m.permission }).ToList()
        });

    [Fact]
    public void EachPartIsEditableReadOnlyOrHiddenByItsModulePermission()
    {
        var service = ServiceWith(
            (PresenceModuleSettingsModule.PickupType, PresenceModuleSettingsPermission.Editable),
            (PresenceModuleSettingsModule.PickupTimes, PresenceModuleSettingsPermission.Readable),
            (PresenceModuleSettingsModule.Vacation, PresenceModuleSettingsPermission.Deactivated));

        Assert.True(service.CanEditPickupType());
        // An editable part is not counted as viewable: CanView holds only for read-only parts.
        Assert.False(service.CanViewPickupType());
        Assert.False(service.ShouldHidePickupType());

        // The PickupTimes module governs the departure time.
        Assert.True(service.CanViewDepatureTime());
        Assert.False(service.CanEditDepatureTime());
        Assert.False(service.ShouldHideDepatureTime());

        Assert.True(service.ShouldHideVacation());
        Assert.False(service.CanEditVacation());

        // A module the settings do not name is hidden.
        Assert.True(service.ShouldHideSpareTime());
        Assert.True(service.ShouldHideArrivalTime());
    }

    [Fact]
    public void MissingSettingsHideEverything()
    {
        // Without settings every part is hidden and none can be edited.
        var service = new ComeGoEmployeeEditTimesDomainService(null);

        Assert.True(service.ShouldHidePickupType());
        Assert.True(service.ShouldHideDailyRemark());
        Assert.False(service.CanEditSpareTime());
    }
}
