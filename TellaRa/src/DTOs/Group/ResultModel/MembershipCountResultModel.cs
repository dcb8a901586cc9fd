namespace TellaRa.DTOs.Group.ResultModel
{
	/// <summary>
	/// Member counts of a group by role; Total covers all three roles.
	/// </summary>
	public class MembershipCountResultModel
	{
		/// <summary>
		/// Number of employees in group
		/// </summary>
		public long Employees { get; set; }


		/// <summary>
		/// Number of children in group.
		/// </summary>
		public long Children { get; set; }
		/// <summary>
		/// Number of guardians in group.
		/// </summary>
		public long Guardians { get; set; }
		/// <summary>
		/// Total number profile that are in the group.(emplyee child guardian)
		/// </summary>
		public long Total { get; set; }
	}
}
