namespace TellaRa.DTOs.ComeGo.VacationRegistration
{
    /// <summary>
    /// Changes the response deadline of an existing vacation request (null removes it).
    /// </summary>
    public class UpdateVacationRegistrationRequest
    {
        public long Id { get; set; }
        public string ResponseDeadline { get; set; }
    }
}
