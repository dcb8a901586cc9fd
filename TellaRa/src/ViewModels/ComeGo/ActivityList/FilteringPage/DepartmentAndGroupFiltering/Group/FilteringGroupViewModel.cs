/*
 * Selectable group row with display text; the copy constructor copies only GroupId and Text,
 * leaving IsSelected false.
 */
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group
{
	public class FilteringGroupViewModel : ISelection, IControlWithText
	{
		public FilteringGroupViewModel() { }

		public FilteringGroupViewModel(FilteringGroupViewModel filteringGroupViewModel)
		{
			GroupId = filteringGroupViewModel.GroupId;
			Text = filteringGroupViewModel.Text;
		}

		public long GroupId { get; set; }
		public string Text { get; set; }
		public bool IsSelected { get; set; }
		/// <summary>
		/// Get-only with no initializer, so it is always null.
		/// </summary>
		public string AccessibilityText { get; }
	}
}
