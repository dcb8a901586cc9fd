/*
 * Second-level row under a header, selected through its PresenceStatusEnum. Its Text has no setter
 * and is computed from that status by a helper on each read.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status
{
	public class ComeGoActivityListStatusFilterListInnerPresenceStatusItem : IComeGoActivityListStatusFilterListInnerPresenceStatusItem
	{
		public string Text { get => PresenceStatusEnumHelpers.ToFriendlyString(PresenceStatusEnum); }
		public int IndentLevel { get => 2; }
		public bool UseWhiteBackground { get => false; }
		public IComeGoActivityListStatusFilterListHeaderItem ParentItem { get; set; }
		public PresenceStatusEnum PresenceStatusEnum { get; set; }
	}
}
