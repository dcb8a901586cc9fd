namespace TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays
{
    /// <summary>
    /// Asks for the opening hours of the given institutions between two dates, given in the API's
    /// date format.
    /// </summary>
    public class GetOpeningHoursByByInstitutionCodesRequestModel
    {
        public GetOpeningHoursByByInstitutionCodesRequestModel(string[] institutionCodes, string startDate, string endDate)
        {
            InstitutionCodes = institutionCodes;
            StartDate = startDate;
            EndDate = endDate;
        }

        public string[] InstitutionCodes { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
