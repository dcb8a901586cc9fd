/*
 * Filter for the vacation overview list that combines caller-supplied calendar codes with
 * institution codes derived from the current profile.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Services.Singleton;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class VacationOverviewListRequestDto
    {
        /// <summary>
        /// Recomputed on each read. Employees contribute their selected institutions' codes, and
        /// others contribute their selected children's codes, deduplicated because several children
        /// can share one code.
        /// </summary>
        public List<string> FilterInstitutionCodes => ProfileManager.Instance.IsEmployee()
            ? ProfileManager.Instance.Profile.Institutions
                .Where(x => x.Selected).Select(x => x.InstitutionCode).ToList()
            : ProfileManager.Instance.Profile.Children
                .Where(x => x.Selected).Select(x => x.InstCode).Distinct().ToList();

        public List<string> FilterInstitutionCalendarCodes { get; set; }
    }
}
