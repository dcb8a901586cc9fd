/*
 * Holds the entry and exit times for a day registered with no activity type, so ActivityType is
 * null. BindDataFromApi copies both times from ActivityTypeMappingArguments. BindDataToApi writes
 * each time to a presence-day request, depending on the guardian's permissions in the presence
 * configuration.
 */
using System;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Utils;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity {
    public class ParentsTimeDetailNoActivityViewModel: BaseActivityTypeViewModel, IHasEntryTime, IHasExitTime
    {
        public ParentsTimeDetailNoActivityViewModel()
        {
        }
        
        public override ActivityTypeEnum? ActivityType =>
            null;

        public DateTime? EntryTime { get; set; }
        
        public DateTime? ExitTime { get; set; }
        
        public override void BindDataFromApi(ActivityTypeMappingArguments arguments)
        {
            // Both times are replaced outright, so a null from the API clears any earlier value.
            EntryTime = DateUtils.GetTimeCommonType(arguments.EntryTime);
            ExitTime = DateUtils.GetTimeCommonType(arguments.ExitTime);
            EntryTimeIsLocal = false;
            ExitTimeIsLocal = false;
            
            IsDefaultEntryTime = arguments.IsDefaultEntryTime;
            IsDefaultExitTime = arguments.IsDefaultExitTime;
        }

        public override void BindDataToApi(ref UpdatePresenceDayRequestModel requestModel, PresenceConfigurationResultModel configuration)
        {
            requestModel.PresenceActivity.ActivityType = ActivityType;
            // Each time is sent only when the configuration grants the guardian Editable
            // permission on its module: drop-off time for entry, pickup times for exit. Without
            // that permission the field is sent as null.
            requestModel.PresenceActivity.EntryTime = configuration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.DropOffTime, PresenceModuleSettingsPermission.Editable) ? GetEntryTimeForApi(EntryTime): null;
            requestModel.PresenceActivity.ExitTime = configuration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupTimes, PresenceModuleSettingsPermission.Editable) ? GetEntryTimeForApi(ExitTime): null;
        }

        public override void BindDataToApi(ref UpdatePresenceRegistrationRequest requestModel, PresenceConfigurationResultModel configuration)
        {
            throw new NotImplementedException("Should never trigger this one for this type of request model");
        }
    }
}
