using System.Collections.Generic;
using TellaRa.Enums;
namespace TellaRa.DTOs.Group.ResultModel
{
	/// <summary>
	/// The members of a group that share one portal role.
	/// </summary>
	public class MembershipLightPortalRoleGroupResultModel
	{
		/// <summary>
		/// Institution Profiles in the group whose portalRole is InstitutionRole.
		/// </summary>
		public List<LightMembershipResultModel> InstitutionProfiles { get; set; }

		/// <summary>
		/// The role shared by every entry in InstitutionProfiles.
		/// </summary>
		public PortalRole PortalRole { get; set; }

	}
}
