/*
 * Groups the specific opening hour ranges that belong to one institution code.
 */
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    public class SpecificOpeningHourWithInstitutionDto
    {
        public string InstitutionCode { get; set; }
        public List<SpecificOpeningHourDto> SpecificOpeningHours { get; set; }
    }
}
