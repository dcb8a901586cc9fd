/*
 * Holds one birthday entry: the date, a person's name, their institution code and profile id, and
 * a main group name.
 */
using System;

namespace TellaRa.Models.Calendar
{
    public class BirthdayEventDto
    {
        public DateTime Birthday { get; set; }

        public string Name { get; set; }

        public string InstitutionCode { get; set; }

        public long InstitutionProfileId { get; set; }

        public string MainGroupName { get; set; }
    }
}
