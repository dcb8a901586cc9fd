using TellaRa.Models.ProfileModels.StubbedUsers;
using Newtonsoft.Json;

namespace TellaRa.Models.Document
{
    /// <summary>
    /// An institution profile named on a secure document (creator, association or sharing). Id is
    /// the institution profile id that the JSON "id" carries.
    /// </summary>
    public class SimpleInstitutionProfileDto : SimpleInstitutionProfile
    {
        [JsonIgnore]
        public long Id
        {
            get => InstitutionProfileId;
            set => InstitutionProfileId = value;
        }

        public bool Alias { get; set; }

        public bool CanEdit { get; set; }
    }
}
