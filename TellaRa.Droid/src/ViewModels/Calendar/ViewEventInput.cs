/*
 * Plain input objects that carry the event id and notification context needed to open a calendar
 * event view or a conversation meeting update; they hold data only.
 */
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using System;

namespace TellaRa.Droid.ViewModels.Calendar;

public class ConversationMeetingUpdateInput
{
  public long EventId { get; set; }
  public NotificationCalendarViewModel NotificationCalendarViewModel { get; set; }
  public long? InstitutionProfileToCheckOn { get; set; }
  public bool IsFromResourceCalendar { get; set; }
}

public class ViewEventInput
{
  public long EventId { get; set; }
  public bool IsResponseMode { get; set; }
  public NotificationCalendarViewModel NotificationViewModel { get; set; }
  public DateTime? SelectedDateTime { get; set; }
}
