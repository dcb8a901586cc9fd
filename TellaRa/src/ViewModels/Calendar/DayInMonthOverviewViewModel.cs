using TellaRa.Utils;

namespace TellaRa.ViewModels.Calendar;

/// <summary>
/// One day cell of the month overview: its date and whether any event falls on it.
/// </summary>
public class DayInMonthOverviewViewModel
{
    public DayInMonthOverviewViewModel(DateTime date, bool hasEvents = false)
    {
        Date = date.Date;
        HasEvents = hasEvents;
    }

    public DateTime Date { get; }

    public bool HasEvents { get; set; }

    public string AccessDateText => DateUtils.GetFullDateIncludingWeekName(Date);
}
