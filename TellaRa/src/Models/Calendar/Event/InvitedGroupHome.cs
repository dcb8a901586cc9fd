/*
 * One group home invited to an event on behalf of a child, with its response and attending adult
 * and child counts.
 */
using System;
using TellaRa.Enums.Calendar;

namespace TellaRa.Models.Calendar.Event
{
    public class InvitedGroupHome
    {
        /// <summary>
        /// Lower-case names still bind, since Newtonsoft matches property names case-insensitively
        /// when reading.
        /// </summary>
        public long otpInboxId { get; set; }
        public long groupHomeId { get; set; }
        public long regardingChildId { get; set; }
        public string regardingChildDisplayName { get; set; }
        public string regardingChildMetaData { get; set; }
        public string groupHomeName { get; set; }
        public ResponseType responseType { get; set; }
        public DateTime? responseDateTime { get; set; }
        public int? NumberOfAdultParticipants { get; set; }
        public int? NumberOfChildParticipants { get; set; }
    }
}
