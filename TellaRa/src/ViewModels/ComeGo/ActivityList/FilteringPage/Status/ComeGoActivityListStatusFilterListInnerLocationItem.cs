/*
 * Second-level row under a header; its LocationId is what selecting it adds to or removes from the
 * selected locations.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status
{
	public class ComeGoActivityListStatusFilterListInnerLocationItem : IComeGoActivityListStatusFilterListInnerLocationItem
	{
		public string Text { get; set; }
		public int IndentLevel { get => 2; }
		public bool UseWhiteBackground { get => false; }
		public IComeGoActivityListStatusFilterListHeaderItem ParentItem { get; set; }
		public long LocationId { get; set; }
	}
}
