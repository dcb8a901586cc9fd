/*
 * Overview of specific opening hours: a list pairing institutions with their date-bound opening
 * hours.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    public class GetSpecificOpeningHourOverviewDto
    {
        public List<SpecificOpeningHourWithInstitutionDto> SpecificOpeningHoursWithInstitutions { get; set; }
    }
}
