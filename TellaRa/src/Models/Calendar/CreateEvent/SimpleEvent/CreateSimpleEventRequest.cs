/*
 * Request body for a single event, adding times, flags, resources and participant limits to the
 * base request.
 */
namespace TellaRa.Models.Calendar.CreateEvent.SimpleEvent
{
    public class CreateSimpleEventRequest : CreateBaseEventRequest
    {
        /// <summary>
        /// Times are strings, so their format is fixed by whoever fills them.
        /// </summary>
        public string StartDateTime { get; set; }
        public string EndDateTime { get; set; }
        public bool AllDay { get; set; }
        public bool Private { get; set; }
        public bool ResponseRequired { get; set; }
        /// <summary>
        /// The primary resource can be given by id, by free text, or both.
        /// </summary>
        public long? PrimaryResourceId { get; set; }
        public string PrimaryResourceText { get; set; }
        public long[] AdditionalResourceIds { get; set; }
        public string AdditionalResourceText { get; set; }
        public bool AddToInstitutionCalendar { get; set; }
        public bool AddedToInstitutionCalendar { get; set; }
        public long? MaximumNumberOfParticipants { get; set; }
        public bool DoRequestNumberOfParticipants { get; set; }
    }
}
