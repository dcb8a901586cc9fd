/*
 * Exposes whether the calendar overview is portrait, plus a settable screen-reader switch-view
 * action.
 */
using TellaRa.ViewModels.Calendar.CalendarOverview;
using System;

namespace TellaRa.Droid.Interface
{
    public interface ICalendarOverviewFragment
    {
        bool IsPortraitOverview { get; }

        Action OnScreenReaderSwitchViewButtonClickedAction { set; get; }
    }
}
