/*
 * Groups announced vacations under the child they concern, one wrapper per child holding that
 * child's announcements.
 */
using System;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// The vacations a guardian has announced for one child.
    /// </summary>
    public class VacationAnnouncementsByChildrenDto
    {
        public ParentDailyOverviewInstitutionProfileDto Child { get; set; }
        /// <summary>
        /// Starts empty, so a child without announcements gives an empty list, not null, unless a
        /// caller assigns null.
        /// </summary>
        public List<VacationAnnouncementDto> VacationAnnouncements { get; set; } = new List<VacationAnnouncementDto>();
    }

    public class VacationAnnouncementDto
    {
        public long VacationId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Description { get; set; }
        public bool IsEditable { get; set; }
    }
}
