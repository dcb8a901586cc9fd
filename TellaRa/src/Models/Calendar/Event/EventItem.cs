/*
 * One entry in a calendar list, tagged by ItemType and optionally holding the event's view model;
 * the constructor sets every field.
 */
using System;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.Models.Calendar.Event
{
    public class EventItem
    {
        public ItemType Type;
        public EventViewModel eventViewModel;
        public string Title;
        public long Id;
        public DateTime DateTime;

        public EventItem(long id, ItemType type, DateTime dateTime, EventViewModel eventViewModel = null, string title = "")
        {
            Id = id;
            this.Type = type;
            this.eventViewModel = eventViewModel;
            Title = title;
            DateTime = dateTime;
        }
    }
}
