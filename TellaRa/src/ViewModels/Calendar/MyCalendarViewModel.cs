/*
 * Maps a MyCalendarItem into a display model holding the person's profile id, name and birth date,
 * with GroupName always starting empty.
 */
using System;
using TellaRa.Models.Calendar.MyCalendar;


namespace TellaRa.ViewModels.Calendar
{
    public class MyCalendarViewModel
    {
        public MyCalendarViewModel(MyCalendarItem myCalendarItem)
        {
            UserProfileId = myCalendarItem.Id;
            UserName = myCalendarItem.Name;
            GroupName = string.Empty;
            BirthDate = myCalendarItem.BirthDay;
        }
        public long UserProfileId { get; set; }
        public string UserName { get; set; }
        public string GroupName { get; set; }
        public DateTime BirthDate { get; set; }

    }
}
