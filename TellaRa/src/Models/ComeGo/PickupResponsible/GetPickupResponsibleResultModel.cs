/*
 * Result wrapping the pickup responsible data for each child.
 */
using System.Collections.Generic;

namespace TellaRa.Models.ComeGo.PickupResponsible
{
    public class GetPickupResponsibleResultModel
    {
        public List<GetPickupResponsibleChildResultModel> Children { get; set; }
    }
}
