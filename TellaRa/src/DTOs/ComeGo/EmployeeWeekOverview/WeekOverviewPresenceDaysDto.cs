namespace TellaRa.DTOs.ComeGo.EmployeeWeekOverview
{
    /// <summary>
    /// How many of the listed children are present on Date (a date string as the server sends it).
    /// </summary>
    public class WeekOverviewPresenceDaysDto
    {
        public string Date { get; set; }
        public int NumberOfChildren { get; set; }
        public int TotalNumberOfChildren { get; set; }
    }
}
