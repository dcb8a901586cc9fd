/*
 * Ways to group recipients: by portal role, by implicit or direct sharing, or none.
 */
namespace TellaRa.ViewModels
{
	public enum RecipientFilterGrouping
	{
		PortalRole,
		ImplicitAndDirectSharing,
		None
	}
}
