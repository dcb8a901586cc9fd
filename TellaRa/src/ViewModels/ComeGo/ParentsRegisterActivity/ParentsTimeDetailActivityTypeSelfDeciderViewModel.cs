/*
 * Holds the times a parent registers for the self-decider activity type: an entry time plus the
 * start and end of the exit. BindDataFromApi loads the three times from
 * ActivityTypeMappingArguments and marks them as not local. The validation attributes and
 * IsExitTimeAfterEntryTime check the edited values. The two BindDataToApi overloads then write the
 * times into either a presence-day request or a registration request, each converted by the base
 * class's GetEntryTimeForApi.
 */
using System;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity
{
    public class ParentsTimeDetailActivityTypeSelfDeciderViewModel: BaseActivityTypeViewModel, IHasEntryTime, IHasExitStartEndTime
    {
        public ParentsTimeDetailActivityTypeSelfDeciderViewModel()
        {
        }
        
        public override ActivityTypeEnum? ActivityType =>
            ActivityTypeEnum.SELF_DECIDER;

        public DateTime? EntryTime { get; set; }
        /// <summary>
        /// Entry time counts as valid when it is set or when the base class's HideEntryTime is
        /// true, so a hidden entry field never fails this check.
        /// </summary>
        [IsTrue(ErrorMessageKey = nameof(TellaRa.Resx.AppResources.COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT))]
        public bool IsEntryTimeValid => EntryTime.HasValue || HideEntryTime;

        [Required(ErrorMessageKey = nameof(TellaRa.Resx.AppResources.COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT))]
        public DateTime? ExitStartTime { get; set; }
        
        [Required(ErrorMessageKey = nameof(TellaRa.Resx.AppResources.COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT))]
        public DateTime? ExitEndTime { get; set; }
        
        /// <summary>
        /// Passes when either time is missing, which leaves missing values to IsEntryTimeValid and
        /// the Required checks. Otherwise it passes only when DateUtils.CompareTimes(entry,
        /// exitStart) returns -1.
        /// </summary>
        public bool IsExitTimeAfterEntryTime => EntryTime is null || ExitStartTime is null || DateUtils.CompareTimes(EntryTime.Value, ExitStartTime.Value) == -1;
        
        public override void BindDataFromApi(ActivityTypeMappingArguments arguments)
        {
            EntryTime = DateUtils.GetTimeCommonType(arguments.EntryTime);
            // Unlike EntryTime, both exit times fall back to their current values when the API
            // sends none, so an existing value survives a null from the server.
            ExitStartTime = DateUtils.GetTimeCommonType(arguments.SelfDeciderStartTime) ?? ExitStartTime;
            ExitEndTime = DateUtils.GetTimeCommonType(arguments.SelfDeciderEndTime) ?? ExitEndTime;
            EntryTimeIsLocal = false; 
            ExitTimeIsLocal = false;

            IsDefaultEntryTime = arguments.IsDefaultEntryTime;
            IsDefaultExitTime = arguments.IsDefaultExitTime;
            
        }

        public override void BindDataToApi(ref UpdatePresenceDayRequestModel requestModel, PresenceConfigurationResultModel configuration)
        {
            requestModel.PresenceActivity.ActivityType = ActivityType;
            requestModel.PresenceActivity.SelfDecider = new UpdatePresenceDaySelfDeciderActivityRequestModel
            {
                EntryTime = GetEntryTimeForApi(EntryTime),
                ExitStartTime = GetEntryTimeForApi(ExitStartTime),
                ExitEndTime = GetEntryTimeForApi(ExitEndTime)
            };
        }
        
        public override void BindDataToApi(ref UpdatePresenceRegistrationRequest requestModel, PresenceConfigurationResultModel configuration)
        {
            // The registration request gets only the exit start and end here, with no entry time.
            base.BindDataToApi(ref requestModel, configuration);

            requestModel.SelfDecider = new UpdateCheckoutSelfDeciderActivityRequest
            {
                SelfDeciderStartTime = GetEntryTimeForApi(ExitStartTime),
                SelfDeciderEndTime = GetEntryTimeForApi(ExitEndTime)
            };
        }
    }
}
