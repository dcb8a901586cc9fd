namespace TellaRa.Models.Web;

/// <summary>
/// Numeric sub-codes the server returns with an error response. The values are part of the wire
/// contract, so each must stay exactly as it is. The gaps in the numbering mean no value may be
/// renumbered to fill them.
/// </summary>
public class WebResponseStatusSubCodeConstants
{
    /// <summary>
    /// User don't have access to the given resource due to one or multiple institution specific rules.
    /// Neither medialibrary, gallery album nor calendar events
    /// has been populated with the sub-code value upon egress due to time constraints.
    /// </summary>
    public const int AUTHORIZATION_DENIED_ANY_SCOPE = 1;

    /// <summary>
    /// Codes 2 to 7 each name the scope or condition that denied authorization, which is narrower
    /// than code 1.
    /// </summary>
    public const int AUTHORIZATION_DENIED_INSTITUTION_SCOPE = 2;

    public const int AUTHORIZATION_DENIED_GROUP_SCOPE = 3;

    public const int AUTHORIZATION_DENIED_PROFILE_SCOPE = 4;

    public const int AUTHORIZATION_DENIED_BLOCKED_COMMUNICATION = 5;

    public const int AUTHORIZATION_DENIED_ACCESS_NOT_GRANTED = 6;

    public const int AUTHORIZATION_DENIED_USER_DEACTIVATED = 7;

    /// <summary>
    /// The request is part of a flow that has temporarily granted access, but requires
    /// a stronger proof of identity e.g. by using MitID login. Depending on context
    /// the request should/can be retransmitted using a relevant identity provider.
    /// </summary>
    public const int AUTHORIZATION_STEP_UP_REQUIRED = 8;

    /// <summary>
    /// The token sent with the request was not accepted.
    /// </summary>
    public const int INVALID_TOKEN = 9;

    /// <summary>
    /// Code 10 signals a presence configuration that is out of sync.
    /// </summary>
    public const int OUT_OF_SYNC_PRESENCE_CONFIGURATION = 10;

    /// <summary>
    /// Unregistration of the device failed,
    /// but registration is nonetheless
    /// considered to be handled
    /// </summary>
    public const int UNREGISTER_DEVICE_FAILED = 11;

    /// <summary>
    /// Optagelse af børn i en gruppe i en anden kommune end den gruppen
    /// tilhører.
    /// </summary>
    public const int CROSS_MUNICIPALITY_TAGGING = 12;

    /// <summary>
    /// Either the session has been terminated, timed out or made invalid
    /// due to strengthened security policies affecting web communication.
    /// Please reauthenticate the user to resume.
    /// </summary>
    public const int SESSION_EXPIRED = 23;

    /// <summary>
    /// Codes from 25 up belong to the participant limit and repeating calendar events. The trailing
    /// comments name the server-side exception each one maps to.
    /// </summary>
    public const int EXCEEDING_MAXIMUM_PARTICIPANTS = 25;

    public const int DATE_ALREADY_HAS_OCCURRENCE_FROM_THE_SAME_SERIES = 26; // OccurrenceAlreadyExistsOnDateException
    public const int FIRST_REPEATING_EVENT_EXCEPTION_OUT_OF_RANGE = 31; // EventSeriesOutOfRangeException
    public const int LAST_REPEATING_EVENT_EXCEPTION_OUT_OF_RANGE = 32; // EventSeriesOutOfRangeException
    /// <summary>
    /// A token tied to a deactivated institution profile, which differs from code 7, where the user
    /// is deactivated.
    /// </summary>
    public const int DEACTIVATED_INSTITUTION_PROFILE = 33; // Token related to a deactivated institution profile

}
