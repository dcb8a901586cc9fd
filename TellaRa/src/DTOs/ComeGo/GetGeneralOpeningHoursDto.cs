/*
 * General opening hours, returned as a list of per-institution entries.
 */
using TellaRa.Enums.ComeGo;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    public class GetGeneralOpeningHoursDto
    {
        public List<InstitutionOpeningHours> InstitutionOpeningHours { get; set; }
    }
}
