/*
 * Header row of the status filter list, indented one level with no white background; its children
 * are virtual so a subclass can replace them.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status
{
	public class ComeGoActivityListStatusFilterListHeaderItem : IComeGoActivityListStatusFilterListHeaderItem
	{
		public string Text { get; set; }
		public int IndentLevel { get => 1; }

		public bool UseWhiteBackground { get => false; }

		public virtual IComeGoActivityListStatusFilterListInnerItem[] ChildFilteringItems { get; set; }
	}
}
