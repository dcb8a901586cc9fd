/*
 * Activity list filter result: the shared institution and department filters plus selectable
 * presence states, next activities and locations.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;

namespace TellaRa.Models.ComeGo.ActivityList
{
    public class ActivityFilterResultModel : PresenceFilterResultModel
    {
        public PresenceStatusEnum[] PresenceStates { get; set; }

        public ActivityTypeEnum[] PresenceNextActivities { get; set; }

        public PhysicalLocationResultModel[] Locations { get; set; }
    }
}
