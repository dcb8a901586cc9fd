using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.DailyAggregatedEvents;
using TellaRa.ServiceManagers;

namespace TellaRa.ViewModels.Calendar;

/// <summary>
/// The month grid of the calendar: whole weeks from Monday to Sunday covering the viewed month,
/// each day marked when the filter's events fall on it.
/// </summary>
public class CalenderMonthOverviewViewModel
{
    private DateTime _viewDate;

    public DateTime SelectedDate { get; set; }

    /// <summary>
    /// Setting another month rebuilds the grid; the event marks come with the next LoadData.
    /// </summary>
    public DateTime ViewDate
    {
        get => _viewDate;
        set
        {
            _viewDate = value;
            Days = BuildDays(value);
        }
    }

    public CalendarFilterViewModel CalendarFilterViewModel { get; private set; }

    public List<DayInMonthOverviewViewModel> Days { get; private set; } = new List<DayInMonthOverviewViewModel>();

    public void Setup(DateTime viewDate, DateTime selectedDate, CalendarFilterViewModel calendarFilterViewModel)
    {
        CalendarFilterViewModel = calendarFilterViewModel;
        SelectedDate = selectedDate;
        ViewDate = viewDate;
    }

    /// <summary>
    /// The days from the Monday on or before the 1st to the Sunday on or after the month's last day.
    /// </summary>
    public static List<DayInMonthOverviewViewModel> BuildDays(DateTime viewDate)
    {
        var firstOfMonth = new DateTime(viewDate.Year, viewDate.Month, 1);
        var lastOfMonth = firstOfMonth.AddMonths(1).AddDays(-1);
        var start = firstOfMonth.AddDays(-(((int)firstOfMonth.DayOfWeek + 6) % 7));
        var end = lastOfMonth.AddDays((7 - (int)lastOfMonth.DayOfWeek) % 7);
        var days = new List<DayInMonthOverviewViewModel>();
        for (var day = start; day <= end; day = day.AddDays(1))
        {
            days.Add(new DayInMonthOverviewViewModel(day));
        }
        return days;
    }

    /// <summary>
    /// Marks the days that hold events of the chosen types for the filtered profiles and resources;
    /// a group calendar asks for the group's daily counts instead.
    /// </summary>
    public async Task LoadData(CancellationToken ctoken = default)
    {
        if (CalendarFilterViewModel == null || !Days.Any())
        {
            return;
        }

        var days = Days;
        var start = days.First().Date;
        var end = days.Last().Date.AddDays(1).AddTicks(-1);
        var serviceManager = new CalendarServiceManager();
        var result = CalendarFilterViewModel.GroupId.HasValue
            ? await serviceManager.GetAggregatedEventsForGroupView(start, end, CalendarFilterViewModel.GroupId.Value, ctoken)
            : await serviceManager.GetDailyAggregatedEvents(new GetEventsParameters(
                CalendarFilterViewModel.GetListRecipientAndUserProfileForApi(),
                CalendarFilterViewModel.GetListResource(), start, end,
                CalendarFilterViewModel.ChosenEventTypesForApiRequest), ctoken);

        var chosenTypes = CalendarFilterViewModel.ChosenEventTypesForApiRequest;
        var datesWithEvents = (result ?? new List<DailyAggregatedEventsResultModel>())
            .Where(x => x.AggregatedEvents != null && x.AggregatedEvents.Any(a => a.Count > 0 && (chosenTypes == null || !chosenTypes.Any() || chosenTypes.Contains(a.EventType))))
            .Select(x => x.Date.Date)
            .ToHashSet();
        days.ForEach(day => day.HasEvents = datesWithEvents.Contains(day.Date));
    }
}
