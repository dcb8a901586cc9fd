namespace TellaRa.DTOs.Group.ResultModel
{
	/// <summary>
	/// A light way to represent an institution profile that is a memberof this group.
	/// </summary>
	public class LightMembershipResultModel
	{

		/// <summary>
		/// Id.
		/// </summary>
		public long? InstitutionProfileId { get; set; }

		/// <summary>
		/// Instituationr Profile name.
		/// </summary>

		public string FullName { get; set; }

		/// <summary>
		/// Formerly named Subject. A metadata distring embedded in the profile picture information in the login sequence. The subject metadata field is populated for both children and employees – and therefore it is sensible to use it for rendering the profile picture.Performance hit.
		/// </summary>
		public string Metadata { get; set; }

		/// <summary>
		/// New.Short nam of the employees and children.Portal rolde and 'your group' are not included in this field.
		/// </summary>
		public string ShortName { get; set; }

		/// <summary>
		/// Profile picture url
		/// </summary>
		public string ProfilePictureUrl { get; set; }

		/// <summary>
		/// Profile id.
		/// </summary>
		public long? ProfileId { get; set; }
		/// <summary>
		/// Roundomized id identifying the otp inbox 
		/// </summary>
		public long? OtpInboxId { get; set; }
	}
}
