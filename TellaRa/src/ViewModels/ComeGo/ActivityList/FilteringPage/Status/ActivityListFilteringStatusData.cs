/*
 * Drives a multi-select status filter whose rows sit in one flat Source list: headers with child
 * rows, headers without children, and inner location or presence-status rows. Rows store no
 * selection state; it is derived from two lists, selected presence statuses and selected location
 * ids, so a header with children counts as selected only when all of them do. ToggleSelection
 * edits those lists and returns the Source indices of rows whose look may have changed. SetupData
 * has to run first, since the lists start out null.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums.ComeGo;

namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Status
{
	public class ActivityListFilteringStatusData
	{
		public List<PresenceStatusEnum> SelectedPresenceStatus { get; private set; }
		public List<long> SelectedLocationIds { get; private set; }
		public List<IComeGoActivityListStatusFilterListItem> Source { get; private set; }

		public void SetupData(ActivityListStatusFilteringArguments arguments)
		{
			SelectedPresenceStatus = arguments.SelectedStatus.ToList();
			SelectedLocationIds = arguments.SelectedLocationIds.ToList();
			Source = arguments.PresenceStatusSource.ToList();
		}

		/// <summary>
		/// Indices come from Source.IndexOf, so a row not in Source shows up as -1.
		/// </summary>
		public int[] ToggleSelection(IComeGoActivityListStatusFilterListItem filterItem)
		{
			// The state before the change decides the direction for the whole toggle.
			var isSelected = IsSelected(filterItem);
			var result = new List<int>();

			// Tested before the general header case, which this type also matches; there it would
			// loop over zero children and change nothing.
			if (filterItem is NoChildrenComeGoActivityListOverviewStatusFilterListHeaderItem headerRowItem)
			{
				result.Add(Source.IndexOf(filterItem));

				if (isSelected)
				{
					SelectedPresenceStatus.Remove(headerRowItem.PresenceStatusEnum);
				}
				else
				{
					SelectedPresenceStatus.Add(headerRowItem.PresenceStatusEnum);
				}
			}
			else if (filterItem is IComeGoActivityListStatusFilterListHeaderItem)
			{
				var headerItem = filterItem as IComeGoActivityListStatusFilterListHeaderItem;

				result.Add(Source.IndexOf(filterItem));

				// Every child is set to the opposite of the header's old state. With two location
				// children of which one is selected, the header reads unselected, so both become
				// selected and the result is [header, child1, child2].
				foreach (var tmpView in headerItem.ChildFilteringItems)
				{
					result.Add(Source.IndexOf(tmpView));
					ToggleSelectionForInnerItem(tmpView, !isSelected);
				}
			}
			else if (filterItem is IComeGoActivityListStatusFilterListInnerItem)
			{
				var innerFilterItem = filterItem as IComeGoActivityListStatusFilterListInnerItem;

				var currentSelecionStateOfParent = IsSelected(innerFilterItem.ParentItem);

				result.Add(Source.IndexOf(filterItem));
				ToggleSelectionForInnerItem(innerFilterItem, !isSelected);

				// The parent is reported only when its derived state flips. With children A
				// selected and B not, selecting B turns the parent on and returns [B, parent].
				var newSelectionStateOfParent = IsSelected(innerFilterItem.ParentItem);

				if (currentSelecionStateOfParent != newSelectionStateOfParent)
				{
					result.Add(Source.IndexOf(innerFilterItem.ParentItem));
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// The two checks are independent, so an item implementing both interfaces updates both
		/// lists.
		/// </summary>
		private void ToggleSelectionForInnerItem(IComeGoActivityListStatusFilterListInnerItem innerFilterItem, bool isSelected)
		{
			if (innerFilterItem is IComeGoActivityListStatusFilterListInnerLocationItem)
			{
				var locationItem = innerFilterItem as IComeGoActivityListStatusFilterListInnerLocationItem;
				ToggleSelectionForLocation(locationItem, isSelected);
			}

			if (innerFilterItem is IComeGoActivityListStatusFilterListInnerPresenceStatusItem)
			{
				var statusItem = innerFilterItem as IComeGoActivityListStatusFilterListInnerPresenceStatusItem;
				ToggleSelectionForPresenceStatusItem(statusItem, isSelected);
			}
		}

		private void ToggleSelectionForLocation(IComeGoActivityListStatusFilterListInnerLocationItem location, bool selected)
		{
			if (selected)
			{
				// The Contains check keeps an id from being added twice.
				if (!SelectedLocationIds.Contains(location.LocationId))
				{
					SelectedLocationIds.Add(location.LocationId);
				}
			}
			else
			{
				SelectedLocationIds.Remove(location.LocationId);
			}
		}

		private void ToggleSelectionForPresenceStatusItem(IComeGoActivityListStatusFilterListInnerPresenceStatusItem presenceStatusItem, bool selected)
		{
			if (selected)
			{
				if (!SelectedPresenceStatus.Contains(presenceStatusItem.PresenceStatusEnum))
				{
					SelectedPresenceStatus.Add(presenceStatusItem.PresenceStatusEnum);
				}
			}
			else
			{
				SelectedPresenceStatus.Remove(presenceStatusItem.PresenceStatusEnum);
			}
		}

		public bool IsSelected(IComeGoActivityListStatusFilterListItem filterItem)
		{
			if (filterItem is IComeGoActivityListStatusFilterListHeaderItem)
			{
				var headerItem = filterItem as IComeGoActivityListStatusFilterListHeaderItem;
				return IsSelectedItemForHeaderItem(headerItem);
			}
			else if (filterItem is IComeGoActivityListStatusFilterListInnerItem)
			{
				var innerItem = filterItem as IComeGoActivityListStatusFilterListInnerItem;
				return IsSelectedForChildItem(innerItem);
			}

			// Rows that are neither header nor inner items are rejected.
			throw new System.ArgumentException("filterItem interface type is not valid");
		}

		private bool IsSelectedItemForHeaderItem(IComeGoActivityListStatusFilterListHeaderItem headerItem)
		{
			if (headerItem is NoChildrenComeGoActivityListOverviewStatusFilterListHeaderItem)
			{
				var item = (NoChildrenComeGoActivityListOverviewStatusFilterListHeaderItem)headerItem;
				return SelectedPresenceStatus.Contains(item.PresenceStatusEnum);
			}

			// All over an empty child array is true, so a plain header with no children counts as
			// selected.
			return headerItem.ChildFilteringItems.All(IsSelectedForChildItem);
		}

		private bool IsSelectedForChildItem(IComeGoActivityListStatusFilterListInnerItem childItem)
		{
			if (childItem is IComeGoActivityListStatusFilterListInnerLocationItem)
			{
				var id = (childItem as IComeGoActivityListStatusFilterListInnerLocationItem).LocationId;
				return SelectedLocationIds.Contains(id);
			}

			if (childItem is IComeGoActivityListStatusFilterListInnerPresenceStatusItem)
			{
				var item = (IComeGoActivityListStatusFilterListInnerPresenceStatusItem)childItem;
				return SelectedPresenceStatus.Contains(item.PresenceStatusEnum);
			}

			throw new System.ArgumentException("childItem interface type is not valid");
		}
	}
}
