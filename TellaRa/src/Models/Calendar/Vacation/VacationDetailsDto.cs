/*
 * Event details with an added flag for vacations created from a vacation request.
 */
using TellaRa.Models.Calendar.Event;

namespace TellaRa.Models.Calendar.Vacation
{
    public class VacationDetailsDto : EventDetailsDto
    {
        public bool IsVacationCreatedFromVacationRequest { get; set; }
    }
}
