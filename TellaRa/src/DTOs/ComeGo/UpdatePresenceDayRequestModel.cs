namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// Saves a child's presence template for one day (ByDate, "yyyy-MM-dd"), optionally repeated
    /// weekly until ExpiresAt.
    /// </summary>
    public class UpdatePresenceDayRequestModel
    {
        public long? Id { get; set; }
        public long InstitutionProfileId { get; set; }
        public string ByDate { get; set; }
        public int DayOfWeek { get; set; }
        public string Comment { get; set; }
        public bool RepeatTemplate { get; set; }
        public string ExpiresAt { get; set; }
        /// <summary>
        /// Present from the start: the chosen activity writes its times into it.
        /// </summary>
        public UpdatePresenceDayActivityRequestModel PresenceActivity { get; set; } = new();
        public UpdatePresenceDay.SpareTimeActivityRequestModel SpareTimeActivity { get; set; }
    }

    /// <summary>
    /// The day's times and the chosen check-out activity; only the part that matches ActivityType
    /// is read.
    /// </summary>
    public class UpdatePresenceDayActivityRequestModel
    {
        public Enums.ComeGo.ActivityTypeEnum? ActivityType { get; set; }
        public string EntryTime { get; set; }
        public string ExitTime { get; set; }
        public UpdatePresenceDayPickedUpActivityRequestModel Pickup { get; set; }
        public UpdatePresenceDaySelfDeciderActivityRequestModel SelfDecider { get; set; }
        public UpdatePresenceDaySendHomeActivityRequestModel SendHome { get; set; }
        public UpdatePresenceDayGoHomeWithActivityRequestModel GoHomeWith { get; set; }
    }

    public class UpdatePresenceDayPickedUpActivityRequestModel
    {
        public string EntryTime { get; set; }
        public string ExitTime { get; set; }
        public string ExitWith { get; set; }
    }

    public class UpdatePresenceDayGoHomeWithActivityRequestModel
    {
        public string EntryTime { get; set; }
        public string ExitTime { get; set; }
        public string ExitWith { get; set; }
    }

    public class UpdatePresenceDaySendHomeActivityRequestModel
    {
        public string EntryTime { get; set; }
        public string ExitTime { get; set; }
    }

    public class UpdatePresenceDaySelfDeciderActivityRequestModel
    {
        public string EntryTime { get; set; }
        public string ExitStartTime { get; set; }
        public string ExitEndTime { get; set; }
    }
}
