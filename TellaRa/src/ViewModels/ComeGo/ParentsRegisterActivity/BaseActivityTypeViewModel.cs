/*
 * Shared base for the activity choices that a child's come-and-go registration can take. Each
 * subclass reports a fixed ActivityType, fills itself from ActivityTypeMappingArguments in
 * BindDataFromApi, and writes itself into one of two request models through the BindDataToApi
 * overloads. The Hide and Disable flags are set from outside and make the protected time helpers
 * return null, so no time is sent. The exit-time helpers also return null unless the configuration
 * grants guardian or employee Editable permission on PickupTimes.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils;
using I18NPortable;
using TellaRa.DTOs.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public abstract class BaseActivityTypeViewModel : SelectionControl, IViewModelValidation, IEquatable<BaseActivityTypeViewModel>
{
    /// <summary>
    /// Starts true; the shown subclasses set both to false once their times are bound from API
    /// data.
    /// </summary>
    public bool EntryTimeIsLocal { get; protected set; } = true;

    public bool ExitTimeIsLocal { get; protected set; } = true;
    public abstract ActivityTypeEnum? ActivityType { get; }
    public ControlValidationManager ControlValidationManager { get; set; } = new ControlValidationManager();

    public bool HideEntryTime { get; set; }
    public override bool IsSelected { get; set; }
    public bool HidePickUpTime { get; set; }
    public bool HidePickUpType { get; set; }
    public bool DisablePickUpTime { get; set; }
    public bool DisablePickUpType { get; set; }
    public bool IsDefaultEntryTime { get; set; }
    public bool IsDefaultExitTime { get; set; }

    /// <summary>
    /// Equality looks only at ActivityType, so two instances with different times or flags but the
    /// same type are equal; other is dereferenced directly and must not be null.
    /// </summary>
    public bool Equals(BaseActivityTypeViewModel other) => other.ActivityType == ActivityType;

    /// <summary>
    /// A null ActivityType shows the translated prompt to choose an activity; otherwise the enum's
    /// friendly string is shown.
    /// </summary>
    public override string Text => ActivityType == null ? "COME_GO_CHOOSE_ACTIVITY_TEXT".Translate() : ActivityType.Value.ToFriendlyString();

    public abstract void BindDataFromApi(ActivityTypeMappingArguments arguments);
    /// <summary>
    /// Registration path: the base sets only CheckoutType, and subclass overrides call it first and
    /// then attach their own activity block.
    /// </summary>
    public virtual void BindDataToApi(ref UpdatePresenceRegistrationRequest requestModel, PresenceConfigurationResultModel configuration)
    {
        requestModel.CheckoutType = ActivityType;
    }

    public abstract void BindDataToApi(ref UpdatePresenceDayRequestModel requestModel, PresenceConfigurationResultModel configuration);
    
    /// <summary>
    /// Hidden or disabled pickup time yields null so no entry time is sent; otherwise the value
    /// goes through DateUtils.GetApiTimeFormat.
    /// </summary>
    protected string GetEntryTimeForApi(DateTime? EntryTime)
    {
        if (HidePickUpTime || DisablePickUpTime) return null;
        return DateUtils.GetApiTimeFormat(EntryTime);
    }

    /// <summary>
    /// Used for the presence-day request: besides the hide/disable check, the guardian needs
    /// Editable permission on PickupTimes, or null is returned.
    /// </summary>
    protected string GetExitTimeForApiForGuardian(DateTime? exitTime, PresenceConfigurationResultModel configuration)
    {
        if (HidePickUpTime || DisablePickUpTime) return null;
        if (!configuration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupTimes,
                PresenceModuleSettingsPermission.Editable)) return null;
        return DateUtils.GetApiTimeFormat(exitTime);
    }
    
    /// <summary>
    /// Same gate as the guardian variant, but it checks employee permission; used for the
    /// registration request.
    /// </summary>
    protected string GetExitTimeForApiForEmployee(DateTime? exitTime, PresenceConfigurationResultModel configuration)
    {
        if (HidePickUpTime || DisablePickUpTime) return null;
        if (!configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupTimes,
                PresenceModuleSettingsPermission.Editable)) return null;
        return DateUtils.GetApiTimeFormat(exitTime);
    }
}
