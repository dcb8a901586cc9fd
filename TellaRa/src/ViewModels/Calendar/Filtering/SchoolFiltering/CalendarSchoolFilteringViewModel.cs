using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels.Calendar.Filtering.SchoolFiltering
{
    /// <summary>
    /// One of the profile's institutions in the calendar filter, with whether its school calendar
    /// is shown.
    /// </summary>
    public class CalendarSchoolFilteringViewModel
    {
        public CalendarSchoolFilteringViewModel(Institution institution)
        {
            InstitutionCode = institution.InstitutionCode;
            InstitutionName = institution.Name;
        }

        public string InstitutionCode { get; }

        public string InstitutionName { get; }

        public bool IsSelected { get; set; }
    }
}
