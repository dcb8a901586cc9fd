/*
 * Carries one flag, set by the constructor, telling whether the calendar synchronisation policy is
 * accepted.
 */
namespace TellaRa.Models.Calendar.CalendarSynchronisation
{
    public class CalendarSynchronisationModel
    {
        public bool PolicyAccepted { get; set; }

        public CalendarSynchronisationModel(bool consentEnabled)
        {
            PolicyAccepted = consentEnabled;
        }
    }
}
