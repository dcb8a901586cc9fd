/*
 * Header whose own PresenceStatusEnum is toggled directly. Its child getter always returns a new
 * empty array, so values set through the inherited setter are never read back.
 */
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status
{
	public class NoChildrenComeGoActivityListOverviewStatusFilterListHeaderItem : ComeGoActivityListStatusFilterListHeaderItem
	{
		public PresenceStatusEnum PresenceStatusEnum { get; set; }

		public override IComeGoActivityListStatusFilterListInnerItem[] ChildFilteringItems
		{
			get
			{
				return new IComeGoActivityListStatusFilterListInnerItem[0];
			}
		}
	}
}
