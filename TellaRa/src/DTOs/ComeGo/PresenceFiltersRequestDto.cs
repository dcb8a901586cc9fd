using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    /// <summary>
    /// Asks for the departments and groups that presence can be filtered on in the given
    /// institutions.
    /// </summary>
    public class PresenceFiltersRequestDto
    {
        public PresenceFiltersRequestDto(List<string> institutionCodes)
        {
            InstitutionCodes = institutionCodes;
        }

        public List<string> InstitutionCodes { get; set; }
    }
}
