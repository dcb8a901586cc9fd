/*
 * Pickup responsible data per student: related persons and free-text pickup suggestions, both
 * exposed through the common pickup person interface with a DisplayName.
 */
namespace TellaRa.Models.ComeGo.PickupResponsible
{
    public class GetPickupResponsibleChildResultModel
    {
        /// <summary>
        /// Both arrays start empty, so a child with no persons or suggestions yields empty arrays
        /// rather than null, unless null is assigned later.
        /// </summary>
        public GetPickupResponsibleChildResultModel()
        {
            RelatedPersons = new PresenceRelatedPersonPickResponsibleResutModel[0];
            PickupSuggestions = new PresencePickupSuggestionResultModel[0];
        }

        public long UniStudentId { get; set; }
        public PresenceRelatedPersonPickResponsibleResutModel[] RelatedPersons { get; set; }
        public PresencePickupSuggestionResultModel[] PickupSuggestions { get; set; }
    }

    public class PresenceRelatedPersonPickResponsibleResutModel : IPickUpPersonResultModel
    {
        public long? InstitutionProfileId { get; set; }
        public string Name { get; set; }
        public string Relation { get; set; }
        public string DisplayName => Name;
    }

    public class PresencePickupSuggestionResultModel : IPickUpPersonResultModel
    {
        public long Id { get; set; }
        public string PickUpName { get; set; }
        public string DisplayName => PickUpName;
    }
}
