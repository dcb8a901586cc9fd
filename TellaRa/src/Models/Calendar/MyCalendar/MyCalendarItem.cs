/*
 * One row of a personal calendar list. Birthday data lives in properties, next to public fields
 * for the row type, an optional view model and a title.
 */
using System;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Models.Calendar.MyCalendar
{
    public class MyCalendarItem
    {
        public long Id { get; set; }

        public MyCalendarItemType Type;

        public DateTime BirthDay { get; set; }

        public string Name { get; set; }

        public string GroupName { get; set; }

        public MyCalendarViewModel MyCalendarViewModel;

        public string Title;

        public MyCalendarItem()
        {
        }

        /// <summary>
        /// The birthday properties keep their defaults here. A view model that is not passed stays
        /// null, and a title that is not passed is an empty string.
        /// </summary>
        public MyCalendarItem(MyCalendarItemType type,
                  MyCalendarViewModel myCalendarViewModel = null,
                  string title = "")
        {
            Type = type;
            MyCalendarViewModel = myCalendarViewModel;
            Title = title;
        }
    }
}
