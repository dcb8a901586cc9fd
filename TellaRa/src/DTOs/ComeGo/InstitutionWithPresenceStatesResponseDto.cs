/*
 * Response pairing an institution code with an array of presence states. The explicit empty
 * constructor allows creation without arguments.
 */
using TellaRa.Enums.ComeGo;
using Newtonsoft.Json;

namespace TellaRa.DTOs.ComeGo
{
    public class InstitutionWithPresenceStatesResponseDto
    {
        public InstitutionWithPresenceStatesResponseDto()
        {
        }

        public string InstitutionCode { get; set; }
        
        public PresenceStatusEnum[] PresenceStates { get; set; }
    }
}
