using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Enums.Groups;
using TellaRa.Models.ProfileModels;
using TellaRa.ViewModels;
using Newtonsoft.Json;

namespace TellaRa.Models.Groups
{
    /// <summary>
    /// This is from the data/memberships properties of groupID
    /// </summary>
    public class GroupMembershipInstitutionProfile : InstitutionProfileBase
    {
        /// <summary>
        /// Extra membership data: the main group name and related recipients.
        /// </summary>
        public string MainGroupName { get; set; }

        public List<RecipientRelation> Relations { get; set; }
    }
}
