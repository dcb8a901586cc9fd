/*
 * One important date, with its start and end, title, type string, institution name, invitees and
 * an all-day flag.
 */
using System;

namespace TellaRa.Models.Calendar.ImportantDate
{
    public class ImportantDateItem
    {
        public long Id { get; set; }

        public DateTime EndDateTime { get; set; }

        public DateTime StartDateTime { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public ImportantDateItemInvitee[] Invitees { get; set; }

        public string InstitutionName { get; set; }

        public bool AllDay { get; set; }
    }
}
