/*
 * View model for the send-home activity, which carries only times and no person. BindDataFromApi
 * loads the entry and exit times. The BindDataToApi overloads write them to the presence-day
 * request as the entry time plus a guardian-gated exit time, or to the registration request as an
 * employee-gated exit time only.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;
using TellaRa.DTOs.ComeGo;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;

public class ParentsTimeDetailActivityTypeSendHomeViewModel : BaseActivityTypeViewModel, IHasEntryTime, IHasExitTime
{
    public ParentsTimeDetailActivityTypeSendHomeViewModel()
    {
    }

    public override ActivityTypeEnum? ActivityType => ActivityTypeEnum.SEND_HOME;

    public DateTime? EntryTime { get; set; }

    /// <summary>
    /// Valid when an entry time is set, or when the entry time field is hidden.
    /// </summary>
    [IsTrue(ErrorMessageKey = "COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT")]
    public bool IsEntryTimeValid => EntryTime.HasValue || HideEntryTime;

    /// <summary>
    /// Required whatever the hide flags are, unlike the entry time.
    /// </summary>
    [Required(ErrorMessageKey = "COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT")]
    public DateTime? ExitTime { get; set; }

    /// <summary>
    /// A missing time on either side counts as valid; otherwise CompareTimes must return exactly
    /// -1.
    /// </summary>
    public bool IsExitTimeAfterEntryTime =>
        EntryTime.HasValue && ExitTime.HasValue
            ? DateUtils.CompareTimes(EntryTime.Value, ExitTime.Value) == -1
            : true;

    public override void BindDataFromApi(ActivityTypeMappingArguments arguments)
    {
        EntryTime = arguments.EntryTime.GetTimeCommonType();
        // An absent API exit time keeps the existing ExitTime.
        ExitTime = arguments.ExitTime.GetTimeCommonType() ?? ExitTime;
        // Marks both times as API-supplied rather than entered locally.
        EntryTimeIsLocal = false;
        ExitTimeIsLocal = false;
        IsDefaultEntryTime = arguments.IsDefaultEntryTime;
        IsDefaultExitTime = arguments.IsDefaultExitTime;
    }

    public override void BindDataToApi(ref UpdatePresenceDayRequestModel requestModel, PresenceConfigurationResultModel configuration)
    {
        requestModel.PresenceActivity.ActivityType = ActivityType;
        requestModel.PresenceActivity.SendHome = new UpdatePresenceDaySendHomeActivityRequestModel
        {
            EntryTime = GetEntryTimeForApi(EntryTime),
            ExitTime = GetExitTimeForApiForGuardian(ExitTime, configuration)
        };
    }
    
    /// <summary>
    /// The base call sets CheckoutType before the SendHome block is attached; no entry time goes
    /// into this request.
    /// </summary>
    public override void BindDataToApi(ref UpdatePresenceRegistrationRequest requestModel, PresenceConfigurationResultModel configuration)
    {
        base.BindDataToApi(ref requestModel, configuration);
        requestModel.SendHome = new UpdateCheckoutDaySendHomeActivityRequest
        {
            ExitTime = GetExitTimeForApiForEmployee(ExitTime, configuration)
        };
    }
}
