/*
 * Outgoing answer to a vacation registration request for one child, with day intervals and a
 * comment. It can be created empty or copied from the received variant, converting each received
 * interval into a GuardianRegisterVacationIntervals.
 */
using System.Linq;
using TellaRa.Models.ComeGo;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class RespondToVacationRegistrationRequestRequestDto
    {
        public long? ChildId { get; set; }
        public long? VacationRegistrationResponseId { get; set; }
        public GuardianRegisterVacationIntervals[] Days { get; set; }
        public string Comment { get; set; }

        public RespondToVacationRegistrationRequestRequestDto()
        {
            
        }
        
        /// <summary>
        /// receivedDto must not be null, because its first property read would throw.
        /// </summary>
        public RespondToVacationRegistrationRequestRequestDto(
            RespondToVacationRegistrationRequestRequestReceivedDto receivedDto)
        {
            // All fields are carried over from the received copy; a null Days throws here.
            ChildId = receivedDto.ChildId;
            VacationRegistrationResponseId = receivedDto.VacationRegistrationResponseId;
            Comment = receivedDto.Comment;
            // Each received interval is wrapped by its converting constructor, and the order is
            // kept.
            Days = receivedDto.Days.ToList().Select(x => new GuardianRegisterVacationIntervals(x)).ToArray();
        }
    }
}
