using System.Collections.Generic;

namespace TellaRa.Models.ComeGo.ActivityList
{
    using TellaRa.Enums;
    using Enums.ComeGo;
    using DTOs.ComeGo;
    using Models.Common.Api.Files.Parameters;

    /// <summary>
    /// Headcounts alongside one page of child activities.
    /// </summary>
    public class ActivityListResultModel
    {
        public int TotalNumberOfChildren { get; set; }

        public int NumberOfChildrenPresent { get; set; }

        public List<ActivityListChildPresenceResultModel> Activities { get; set; }
    }

    /// <summary>
    /// Presence row for one child; EditablePresenceStates limits which states staff may set.
    /// </summary>
    public class ActivityListChildPresenceResultModel
    {
        public long PresenceRegistrationId { get; set; }
        public ActivityListChildResultModel UniStudent { get; set; }
        public PresenceStatusEnum PresenceState { get; set; }
        public string Comment { get; set; }
        public string Note { get; set; }
        public PresenceLocationDto Location { get; set; }
        public PresenceStatusEnum[] EditablePresenceStates { get; set; }
        public List<PastPresenceActivityResultModel> PastActivities { get; set; }
        public List<FuturePresenceActivityResultModel> FutureActivities { get; set; }
        public bool IsEmphasized { get; set; }
        /// <summary>
        /// The IsDefault flags mark times that come from defaults rather than explicit
        /// registrations.
        /// </summary>
        public bool IsDefaultEntryTimes { get; set; }
        public bool IsDefaultExitTimes { get; set; }
    }

    public class ActivityListChildResultModel
    {
        public long Id { get; set; }
        public string InstitutionCode { get; set; }
        public long ProfileId { get; set; }
        public PortalRole Role { get; set; }
        public string ShortName { get; set; }
        public string Metadata { get; set; }
        public string Name { get; set; }
        public string MainGroup { get; set; }
        public DownloadFileFromAulaArguments ProfilePicture { get; set; }
    }

    /// <summary>
    /// Planned activity; the time fields that are filled depend on ActivityType.
    /// </summary>
    public class FuturePresenceActivityResultModel
    {
        public ActivityTypeEnum ActivityType { get; set; }

        public string EntryTime { get; set; }

        public string ExitTime { get; set; }

        public string ExitWith { get; set; }

        public string SelfDeciderStartTime { get; set; }

        public string SelfDeciderEndTime { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }

    /// <summary>
    /// Completed activity, with check-in and checkout times as strings.
    /// </summary>
    public class PastPresenceActivityResultModel
    {
        public string CheckInTime { get; set; }

        public string CheckoutTime { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public ActivityTypeEnum ActivityType { get; set; }
    }

    /// <summary>
    /// HasWhiteSpaceError reports a rejected pickup name apart from the plain result.
    /// </summary>
    public class UpdatePickUpResponsibleDataModel
    {
        public bool Result { get; set; }
        public bool HasWhiteSpaceError { get; set; }
    }

    /// <summary>
    /// Checkout update; only the activity object matching CheckoutType is expected to be filled.
    /// </summary>
    public class UpdatePresenceRegistrationRequest
    {
        /// <summary>
        /// Gets or sets the registration identifier.
        /// </summary>
        /// <value>
        /// The registration identifier.
        /// </value>
        public long RegistrationId { get; set; }

        /// <summary>
        /// New presence state of the child.
        /// </summary>
        public ActivityTypeEnum? CheckoutType { get; set; }

        /// <summary>
        /// Activity that should be saved for checked out with pickup.
        /// </summary>
        public UpdateCheckoutPickedUpActivityRequest PickupBy { get; set; }

        /// <summary>
        /// Activity that should be saved for checked out with selfdecider.
        /// </summary>
        public UpdateCheckoutSelfDeciderActivityRequest SelfDecider { get; set; }

        /// <summary>
        /// Activity that should be saved for checked out with sendhome.
        /// </summary>
        public UpdateCheckoutDaySendHomeActivityRequest SendHome { get; set; }

        /// <summary>
        /// Activity that should be saved for checked out with gohomewith.
        /// </summary>
        public UpdateCheckoutDayGoHomeWithActivityRequest GoHomeWith { get; set; }

        /// <summary>
        /// Gets or sets the entry time.
        /// </summary>
        /// <value>
        /// The entry time.
        /// </value>
        public string EntryTime { get; set; }

        /// <summary>
        /// Gets or sets the remark.
        /// </summary>
        /// <value>
        /// The remark.
        /// </value>
        public string Remark { get; set; }
    }

    /// <summary>
    /// UpdateCheckoutPickedUpActivityRequest
    /// </summary>
    public class UpdateCheckoutPickedUpActivityRequest
    {
        /// <summary>
        /// The time of which the activity should have last longed.
        /// </summary>
        public string ExitTime { get; set; }

        /// <summary>
        /// The person picking up the child.
        /// </summary>
        public string ExitWith { get; set; }
    }

    /// <summary>
    /// UpdateCheckoutSelfDeciderActivityRequest
    /// </summary>
    public class UpdateCheckoutSelfDeciderActivityRequest
    {
        /// <summary>
        /// The time the child started the activity.
        /// </summary>
        public string SelfDeciderStartTime { get; set; }

        /// <summary>
        /// The time of which the activity should have ended.
        /// </summary>
        public string SelfDeciderEndTime { get; set; }
    }

    /// <summary>
    /// UpdateCheckoutDaySendHomeActivityRequest
    /// </summary>
    public class UpdateCheckoutDaySendHomeActivityRequest
    {
        /// <summary>
        /// The time of which the activity should have ended.
        /// </summary>
        public string ExitTime { get; set; }
    }

    /// <summary>
    /// UpdateCheckoutDayGoHomeWithActivityRequest
    /// </summary>
    public class UpdateCheckoutDayGoHomeWithActivityRequest
    {
        /// <summary>
        /// The time of which the activity should have ended.
        /// </summary>
        public string ExitTime { get; set; }

        /// <summary>
        /// The person the child goes home with.
        /// </summary>
        public string ExitWith { get; set; }
    }
}

namespace TellaRa.Models.ComeGo.ActivityList
{
    using TellaRa.DTOs.ComeGo;
    using TellaRa.Enums.ComeGo;

    /// <summary>
    /// InstitutionWithPresenceStatesResultViewModel
    /// </summary>
    public class InstitutionWithPresenceStatesResultViewModel
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public InstitutionWithPresenceStatesResultViewModel(InstitutionWithPresenceStatesResponseDto dto)
        {
            // The DTO's PresenceStates are exposed as the editable states.
            InstitutionCode = dto.InstitutionCode;
            EditablePresenceStates = dto.PresenceStates;
        }

        public string InstitutionCode { get; set; }

        public PresenceStatusEnum[] EditablePresenceStates { get; set; }
    }
}
