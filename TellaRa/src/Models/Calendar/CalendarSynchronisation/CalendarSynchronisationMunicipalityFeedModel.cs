/*
 * Tells whether calendar feeds are enabled for one municipality code.
 */
namespace TellaRa.Models.Calendar.CalendarSynchronisation
{
    public class CalendarSynchronisationMunicipalityFeedModel
    {
        public string MunicipalityCode { get; set; }
        public bool CalendarFeedEnabled { get; set; }
    }
}
