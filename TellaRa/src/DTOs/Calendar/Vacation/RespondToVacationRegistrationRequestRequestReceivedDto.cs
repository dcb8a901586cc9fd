/*
 * Incoming form of a vacation registration answer. It matches the outgoing DTO field for field,
 * except that Days holds received interval types that the outgoing constructor converts.
 */
using TellaRa.Models.ComeGo;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class RespondToVacationRegistrationRequestRequestReceivedDto
    {
        public long? ChildId { get; set; }
        public long? VacationRegistrationResponseId { get; set; }
        public GuardianRegisterVacationIntervalsReceiveDto[] Days { get; set; }
        public string Comment { get; set; }
        public RespondToVacationRegistrationRequestRequestReceivedDto()
        {
            
        }
    }
}
