/*
 * Pairs a child with its vacation response status and the id of that response.
 */
using TellaRa.Models.ProfileModels.StubbedUsers;

namespace TellaRa.DTOs.Calendar.Vacation
{
    public class VacationChildrenDto
    {
        public ChildMetadata Child { get; set; }
        public VacationResponseStatusEnum Status { get; set; }
        public long VacationRegistrationResponseId { get; set; }
    }
}
