/*
 * Draws a month grid from CalendarMainViewModel's month overview model. Setup must run first,
 * because LoadData and UpdateDateSelect return early until it has. The header buttons and the day
 * cells only raise MonthChange and DateChange. The shown month or selection changes only when the
 * view model's events, hooked up in Setup, call back into LoadData or UpdateDateSelect. Each
 * render rebuilds the whole grid.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Droid.Views.CalendarMonthView;

/// <summary>
/// The month grid above the portrait calendar: a header with the month and buttons to the month
/// before and after, then one row a week. A tapped day raises DateChange, a header button
/// MonthChange (true for the next month); days with events are marked.
/// </summary>
public class CustomCalendarViewMonth : LinearLayout
{
    private readonly TextView _monthTitle;
    private readonly LinearLayout _weeks;
    private CalendarMainViewModel _calendarMainViewModel;

    public CustomCalendarViewMonth(Context context) : this(context, null)
    {
    }

    public CustomCalendarViewMonth(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Orientation = Orientation.Vertical;

        var header = new LinearLayout(context) { Orientation = Orientation.Horizontal };
        var previous = new Button(context) { Text = "<", ContentDescription = CalendarMainViewModel.LastMonthText };
        // Raising MonthChange does not move the grid itself; it is redrawn only when the view
        // model raises OnViewDateChange.
        previous.Click += (sender, e) => MonthChange?.Invoke(this, false);
        _monthTitle = new TextView(context);
        var next = new Button(context) { Text = ">", ContentDescription = CalendarMainViewModel.NextMonthText };
        next.Click += (sender, e) => MonthChange?.Invoke(this, true);
        header.AddView(previous);
        header.AddView(_monthTitle);
        header.AddView(next);
        AddView(header);

        _weeks = new LinearLayout(context) { Orientation = Orientation.Vertical };
        AddView(_weeks);
    }

    public event EventHandler<DateTime> DateChange;

    public event EventHandler<bool> MonthChange;

    private CalenderMonthOverviewViewModel MonthVM => _calendarMainViewModel.CalenderMonthOverviewVM;

    public void Setup(CalendarMainViewModel calendarMainViewModel)
    {
        _calendarMainViewModel = calendarMainViewModel;
        // A new view date reloads the month's data, while a new selected date only re-renders it.
        _calendarMainViewModel.OnViewDateChange += _ => LoadData();
        _calendarMainViewModel.OnSelectedDateChange += UpdateDateSelect;
        LoadData();
    }

    /// <summary>
    /// Shows the viewed month at once, then again with its event marks once they are loaded.
    /// </summary>
    public async void LoadData()
    {
        if (_calendarMainViewModel == null)
            return;

        // The first render shows the days that are already known, and the second adds the event
        // marks after loading.
        Render();
        await MonthVM.LoadData();
        Render();
    }

    public void UpdateDateSelect(DateTime date)
    {
        if (_calendarMainViewModel == null)
            return;

        MonthVM.SelectedDate = date.Date;
        Render();
    }

    private void Render()
    {
        _monthTitle.Text = MonthVM.ViewDate.ToString(DateUtils.MonthAndYear);
        // Every row is removed and rebuilt on each render, which drops the old day views together
        // with their click handlers.
        _weeks.RemoveAllViews();
        LinearLayout week = null;
        foreach (var day in MonthVM.Days)
        {
            // A new row starts before the first day and after every seventh, so 35 days give 5
            // rows; rows are not padded, so weekday columns line up only as the order of Days
            // makes them.
            if (week == null || week.ChildCount == 7)
            {
                week = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
                _weeks.AddView(week);
            }

            var dayView = new TextView(Context)
            {
                Text = day.HasEvents ? day.Date.Day + "\u2022" : day.Date.Day.ToString(),
                ContentDescription = day.AccessDateText,
                Selected = day.Date == MonthVM.SelectedDate.Date,
                Enabled = day.Date.Month == MonthVM.ViewDate.Month,
            };
            // Copying the date into a local gives each click handler its own day.
            var date = day.Date;
            dayView.Click += (sender, e) => DateChange?.Invoke(this, date);
            week.AddView(dayView);
        }
    }
}
