/*
 * Records one invitee's response to an event, with the invitee's profile details and the numbers
 * of adults and children attending.
 */
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using Newtonsoft.Json;

namespace TellaRa.Models.Calendar.Event
{
    public class EventProfile
    {
        public EventProfileDetails InstProfile { get; set; }
        public ResponseType ResponseType { get; set; }
        public System.DateTime? ResponseDateTime { get; set; }
        public int? NumberOfAdultParticipants { get; set; }
        public int? NumberOfChildParticipants { get; set; }
		
        /// <summary>
        /// Profile data for one invitee; JSON "id" fills InstitutionProfileId, separate from the
        /// int ProfileId.
        /// </summary>
        public class EventProfileDetails
        {
            public string Email { get; set; }
            /// <summary>
            /// Typed as object, so Newtonsoft stores whatever JSON token arrives here without a
            /// fixed shape.
            /// </summary>
            public object Administrator { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string FullName { get; set; }
            public string ShortName { get; set; }
            public string Metadata { get; set; }
            public string Role { get; set; }
            public string Phone { get; set; }
            public bool CanRemoveBlockingOrResponseForTimeSlot { get; set; }
            public int ProfileId { get; set; }
            [Newtonsoft.Json.JsonProperty("id")] public long InstitutionProfileId { get; set; }
            public string ProfilePictureUrl { get; set; }

            /// <summary>
            /// Formatting the object yields FullName, which may be null.
            /// </summary>
            public override string ToString()
            {
                return this.FullName;
            }
        }
    }
}
