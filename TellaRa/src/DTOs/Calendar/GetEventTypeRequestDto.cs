namespace TellaRa.DTOs.Calendar
{
    /// <summary>
    /// Query for the event types the signed-in profile may see; the server reads the profile from
    /// the session, so the request carries no values.
    /// </summary>
    public class GetEventTypeRequestDto
    {
    }
}
