/*
 * Pairs the request's own details, kept in the second class below, with the answer DTO from the
 * calendar vacation types; its dates are nullable, so a request may come without a start, an end
 * or a deadline.
 */
using System;
using TellaRa.DTOs.Calendar.Vacation;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// A vacation request as a guardian sees it, with the guardian's answer for one child.
    /// </summary>
    public class VacationRegistrationResponseForGuardianDto
    {
        public VacationRegistrationForGuardianDto VacationRegistration { get; set; }
        public RespondToVacationRegistrationRequestRequestReceivedDto VacationRegistrationResponse { get; set; }
    }

    public class VacationRegistrationForGuardianDto
    {
        public string Title { get; set; }
        public string NoteToGuardian { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Null when the request has no response deadline.
        /// </summary>
        public DateTime? ResponseDeadline { get; set; }
        public bool IsPresenceTimesRequired { get; set; }
        public bool IsMissingAnswer { get; set; }
        public bool IsEditable { get; set; }
    }
}
