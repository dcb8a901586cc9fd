/*
 * Pairs the date being shown with the request DTO for the children presence distribution; both are
 * public fields set by the constructor.
 */
using System;
using TellaRa.DTOs.ComeGo;

namespace TellaRa.Models.ComeGo.EmployeeWeekOverview
{
    public class ChildrenPresenceDistributionModel
    {
        public DateTime ShowingDate;
        public PresenceChildrenDistributionRequestDto Dto;

        public ChildrenPresenceDistributionModel(DateTime showingDate, PresenceChildrenDistributionRequestDto dto)
        {
            ShowingDate = showingDate;
            Dto = dto;
        }
    }
}
