/*
 * Request naming the pickup suggestion to delete by its identifier, set through the constructor.
 */
namespace TellaRa.Models.ComeGo.PickupResponsible
{
    public class DeletePickupResponsibleRequestModel
    {
        public DeletePickupResponsibleRequestModel(long presencePickupSuggestionId)
        {
            PresencePickupSuggestionId = presencePickupSuggestionId;
        }
        public long PresencePickupSuggestionId { get; set; }
    }
}
