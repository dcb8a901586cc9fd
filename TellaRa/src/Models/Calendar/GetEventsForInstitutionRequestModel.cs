/*
 * Request for events between Start and End across the listed institution codes.
 */
using System;

namespace TellaRa.Models.Calendar
{
    public class GetEventsForInstitutionRequestModel
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string[] InstCodes { get; set; }
    }
}
