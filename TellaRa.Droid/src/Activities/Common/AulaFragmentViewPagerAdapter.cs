/*
 * Feeds a ViewPager from a replaceable list of tab items: each page's fragment comes from the
 * item's Fragment value and its title from the item's Text. UpdateListTab swaps the list and
 * notifies the pager.
 */
using System.Collections.Generic;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using TellaRa.Droid.ViewModels.Common;
using Java.Lang;
using Object = Java.Lang.Object;
using String = Java.Lang.String;

namespace TellaRa.Droid.Activities.Common
{
	public class AulaFragmentViewPagerAdapter : FragmentPagerAdapter
	{
		private List<TabBarItem> _tabBarItems = new List<TabBarItem>();
		
		/// <summary>
		/// Only the page currently on screen is moved to the resumed state; neighbouring pages stay
		/// started.
		/// </summary>
		public AulaFragmentViewPagerAdapter(FragmentManager fragmentManager) : base(fragmentManager, BehaviorResumeOnlyCurrentFragment)
		{
		}

		public override int Count => _tabBarItems.Count;
		
		public override Fragment GetItem(int position)
		{
			return _tabBarItems[position].Fragment?.Value;
		}

		public override ICharSequence GetPageTitleFormatted(int position)
		{
			// A null item or empty text gives an empty title rather than null.
			if (string.IsNullOrEmpty(_tabBarItems[position]?.Text))
			{
				return new String("");
			}
			return new String(_tabBarItems[position].Text);
		}

		public void UpdateListTab(List<TabBarItem> tabBarItems)
		{
			_tabBarItems = tabBarItems;
			NotifyDataSetChanged();
		}
		
		/// <summary>
		/// Reporting every fragment as gone makes the pager rebuild all pages after UpdateListTab
		/// instead of reusing old positions.
		/// </summary>
		public override int GetItemPosition(Object @object)
		{
			return PositionNone;
		}
	}
}
