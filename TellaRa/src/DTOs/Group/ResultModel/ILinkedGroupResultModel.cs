using TellaRa.Enums;

namespace TellaRa.DTOs.Group.ResultModel
{
	/// <summary>
	/// A group linked to an entity (e.g. the groups an album is shared with), with the roles of
	/// the group it is linked for; ISearchRecipientCellDataHelper.GetGroupNames shows it.
	/// </summary>
	public interface ILinkedGroupResultModel
	{
		string Name { get; }
		PortalRole[] PortalRoles { get; }
	}
}
