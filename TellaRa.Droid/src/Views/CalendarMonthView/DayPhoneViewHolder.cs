/*
 * Holds the views for one day cell of a month grid and fills them from a day view model. The
 * constructor attaches a click handler that passes the cell's current adapter position to the
 * supplied callback. Bind blanks and disables cells whose date lies outside the displayed month.
 * For in-month days it sets the day number and highlights the selected date. It colours today
 * differently, shows a dot when the day has events, and builds the spoken description from the
 * date text plus translated suffixes.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar;
using I18NPortable;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Views.CalendarMonthView;

public class DayPhoneViewHolder : RecyclerView.ViewHolder
{
    public TextView _tvDate;
    public ImageView _ivPoint;
    public DayPhoneViewHolder(View view, Action<int> listener) : base(view)
    {
        _tvDate = view.FindViewById<TextView>(Resource.Id.tvDateMonthOverview);
        _ivPoint = view.FindViewById<ImageView>(Resource.Id.ivPointMonthOverview);
        view.Click += (sender, e) =>
        {
            // The position is read when the click happens, because a recycled holder can be bound
            // to different items over time; NoPosition means the holder currently has none.
            int position = BindingAdapterPosition;
            if (position == RecyclerView.NoPosition)
            {
                return;
            }

            listener(position);
        };
    }

    public void Bind(DayInMonthOverviewViewModel viewModel, DateTime monthView, DateTime selectedDate, Color colorBaseWhite, Color colorTodayBaseText, Color colorTextDay)
    {
        // A cell whose date is in a different month from monthView is hidden and taken out of
        // accessibility.
        if (DateUtils.CompareMonth(viewModel.Date, monthView) != 0)
        {
            Utils.Utils.SetVisibility(_tvDate, false);
            Utils.Utils.SetVisibility(_ivPoint, false);
            // Holders are reused, so an earlier description is cleared here rather than left to be
            // announced.
            _tvDate.ContentDescription = null;
            AccessibilityUtils.HideCompletelyFromAccessibility(ItemView);
            AccessibilityUtils.SetImportantForAccessibility(_tvDate, false);
            ItemView.Focusable = false;
            ItemView.Clickable = false;
        }
        else
        {
            _tvDate.Text = viewModel.Date.Day.ToString();
            Utils.Utils.SetVisibility(_tvDate, true);
            _tvDate.ContentDescription = viewModel.AccessDateText;
            bool isSelected = DateUtils.CompareDates(viewModel.Date, selectedDate) == 0;
            bool isToday = DateUtils.CompareDates(viewModel.Date, DateTime.Today.Date) == 0;
            if (isSelected)
            {
                _tvDate.SetBackgroundResource(Resource.Drawable.drawable_day_month_overview_selected);
                _tvDate.SetTextColor(colorBaseWhite);
                // The translated suffix is appended directly after AccessDateText, and no
                // separator is added in this code.
                _tvDate.ContentDescription += "ACCESS_CHOSEN".Translate();
            }
            else
            {
                // Resource 0 removes any selected background left from a previous bind of this
                // holder.
                _tvDate.SetBackgroundResource(0);
                // Selection takes priority over today: a selected today gets colorBaseWhite, not
                // colorTodayBaseText.
                _tvDate.SetTextColor((isToday ? colorTodayBaseText : colorTextDay));
            }

            Utils.Utils.SetVisibility(_ivPoint, viewModel.HasEvents);
            if (viewModel.HasEvents)
            {
                _tvDate.ContentDescription += "CALENDAR_MONTH_OVERVIEW_HAS_EVENTS".Translate();
            }

            // The cell itself is not announced, so screen readers read the date TextView and its
            // built description instead.
            AccessibilityUtils.SetImportantForAccessibility(ItemView, false);
            AccessibilityUtils.SetImportantForAccessibility(_tvDate, true);
            ItemView.Focusable = false;
            ItemView.Clickable = true;
        }
    }
}
