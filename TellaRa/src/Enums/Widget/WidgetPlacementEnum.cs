namespace TellaRa.Enums.Widget;

[Flags]
public enum WidgetPlacementEnum
{
    /// <summary>
    /// Displays on own page under "More"
    /// </summary>
    OwnPage = 1,

    /// <summary>
    /// Displays to the right of the overview page.
    /// </summary>
    RightOfOverview = 2,

    /// <summary>
    /// Displays to the right of the calendar.
    /// </summary>
    RightOfCalendar = 4,

    /// <summary>
    /// Displays below the calendar.
    /// </summary>
    BelowCalendar = 8,

    /// <summary>
    /// OnCalendar is 4 | 8 = 12, so it covers both calendar placements.
    /// </summary>
    OnOverview = WidgetPlacementEnum.RightOfOverview,
    OnCalendar = WidgetPlacementEnum.RightOfCalendar | WidgetPlacementEnum.BelowCalendar
}
