namespace TellaRa.Enums.App
{
    /// <summary>
    /// The page the app opens on; stored as its number in the app settings table.
    /// </summary>
    public enum FrontPageSettingConfigurationEnum
    {
        ActivityFeed,
        CalendarOverview,
        ImportantDates,
        ImportantDatesAndArrangements,
        Messages,
        ComeGo,
        Document,
        Gallery,
        ContactList,
        PersonalReferenceData
    }
}
