/*
 * Holds an institution code together with its list of weekday opening hours.
 */
using TellaRa.Enums.ComeGo;
using System.Collections.Generic;

namespace TellaRa.DTOs.ComeGo
{
    public class InstitutionOpeningHours
    {
        public string InstitutionCode { get; set; }
        public List<OpeningHours> OpeningHours { get; set; }
    }
}
