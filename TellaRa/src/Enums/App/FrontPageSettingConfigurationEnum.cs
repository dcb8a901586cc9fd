namespace TellaRa.Enums.App
{
    /// <summary>
    /// The page the app opens on, as the user chose it in the device settings. ActivityFeed comes
    /// first, so it is the value of a missing setting.
    /// </summary>
    public enum FrontPageSettingConfigurationEnum
    {
        ActivityFeed,
        CalendarOverview,
        ImportantDates,
        ImportantDatesAndArrangements,
        Messages,
        ComeGo,
        Gallery,
        Document,
        PersonalReferenceData,
        ContactList
    }
}
