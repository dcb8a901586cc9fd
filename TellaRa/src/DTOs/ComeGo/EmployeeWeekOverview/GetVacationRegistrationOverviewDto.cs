/*
 * Holds one page of a department's vacation registrations as the server returns them, each with
 * its id, title, dates, deadline and the texts naming the departments and groups it concerns.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// One page of the vacation registrations (requests sent to guardians) of a department.
    /// </summary>
    public class GetVacationRegistrationOverviewDto
    {
        /// <summary>
        /// Starts empty, so a response that leaves the field out reads as an empty list rather than
        /// null.
        /// </summary>
        public List<VacationRegistrationsDto> VacationRegistrations { get; set; } = new List<VacationRegistrationsDto>();
    }

    public class VacationRegistrationsDto
    {
        public int VacationRegistrationId { get; set; }
        public string Title { get; set; }
        public List<string> RegardingDepartmentAndGroupsText { get; set; } = new List<string>();
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? Deadline { get; set; }
        public string ShortName { get; set; }
        public string Subtitle { get; set; }
    }
}
