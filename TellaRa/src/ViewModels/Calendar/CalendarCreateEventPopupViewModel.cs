/*
 * Decides which create options the calendar's create popup offers, based on whether any of the
 * user's institutions allows booking a conversation meeting or a normal event for the currently
 * chosen group.
 */
using System;
using System.Linq;
using TellaRa.Services.Singleton;
using I18NPortable;

namespace TellaRa.ViewModels.Calendar
{
    public class CalendarCreateEventPopupViewModel
    {
        public CalendarCreateEventPopupViewModel()
        {
        }

        public static string COMMUNICATION_EVENT_TITLE => "EVENT_COMMUNICATION_EVENT_TYPE_TITLE".Translate().ToUpper();
        public static string EVENT_TITLE => "CALENDAR_EVENT".Translate().ToUpper();
        public static string ACCESSIBILITY_CLOSE_BUTTON => "ACCESS_CLOSE_BUTTON".Translate();

        /// <summary>
        /// ChoosingGroup may be null, in which case a null group id is passed to the permission
        /// check.
        /// </summary>
        public static bool CanCreateMeeting => ProfileManager.Instance.GetInstitutions().Any(institution => PermissionManager.Instance.CanBookConversationMeeting(GroupManager.Instance.ChoosingGroup?.Id, institution.InstitutionCode));
        public static bool CanCreateEvent => ProfileManager.Instance.GetInstitutions().Any(institution => PermissionManager.Instance.CanBookNormalEvent(GroupManager.Instance.ChoosingGroup?.Id, institution.InstitutionCode));

        /// <summary>
        /// True when exactly one of the two permissions holds; with both or with neither it is
        /// false.
        /// </summary>
        public bool HasOnlyOneCreateOption
        {
            get
            {
                var options = 2;
                if (!CanCreateMeeting)
                {
                    options--;
                }
                if (!CanCreateEvent)
                {
                    options--;
                }
                return options == 1;
            }
        }
    }
}
