namespace TellaRa.DTOs.ComeGo.UpdatePresenceDay
{
    /// <summary>
    /// A spare time activity to save with a day's presence template; times in the API time format.
    /// </summary>
    public class SpareTimeActivityRequestModel
    {
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Comment { get; set; }
    }
}
