namespace TellaRa.Resources.Strings
{
    /// <summary>
    /// Translation keys of the conversation meeting texts.
    /// </summary>
    public static class ConversationStrings
    {
        public const string CALENDAR_ALERT_INVALID_MEETING_LOCATION = nameof(CALENDAR_ALERT_INVALID_MEETING_LOCATION);
        public const string CALENDAR_ALERT_INVALID_TIMESLOT = nameof(CALENDAR_ALERT_INVALID_TIMESLOT);
    }
}
