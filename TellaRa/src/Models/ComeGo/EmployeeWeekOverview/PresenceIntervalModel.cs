namespace TellaRa.Models.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// One time slot in the distribution view; every value is display text.
    /// </summary>
    public class PresenceIntervalModel
    {
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// Gets or sets the number of children.
        /// </summary>
        public string NumberOfChildren { get; set; }

        /// <summary>
        /// Gets or sets if it is the current time slot.
        /// </summary>
        public bool IsCurrent { get; set; }
    }
}
