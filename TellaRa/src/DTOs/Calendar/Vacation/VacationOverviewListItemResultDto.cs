/*
 * One row of a vacation overview list: title, id and institution name.
 */
namespace TellaRa.DTOs.Calendar.Vacation
{
    public class VacationOverviewListItemResultDto
    {
        public string Title { get; set; }
        public long Id { get; set; }
        public string InstitutionName { get; set; }
    }
}
