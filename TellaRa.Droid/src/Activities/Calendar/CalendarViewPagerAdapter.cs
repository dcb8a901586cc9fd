/*
 * Pager adapter that serves one tab per TabBarItem in a replaceable list. GetItemPosition always
 * returns PositionNone. After UpdateListTab calls NotifyDataSetChanged, the pager therefore treats
 * every page as gone and rebuilds them from the new list.
 */
using System.Collections.Generic;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

using TellaRa.Droid.ViewModels.Common;

namespace TellaRa.Droid.Activities.Calendar
{
    public class CalendarViewPagerAdapter : FragmentPagerAdapter
    {
        private List<TabBarItem> _tabBarItems;

        public CalendarViewPagerAdapter(FragmentManager fragmentManager)
            : base(fragmentManager)
        {
            _tabBarItems = new List<TabBarItem>();
        }

        public override int Count
        {
            get
            {
                return _tabBarItems.Count;
            }
        }

        public override Fragment GetItem(int position)
        {
            // Returns null when the item has no Fragment.
            return _tabBarItems[position].Fragment?.Value;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            // A null item or empty text yields an empty title rather than null.
            if (!string.IsNullOrEmpty(_tabBarItems[position]?.Text))
                return new Java.Lang.String(_tabBarItems[position].Text);

            return new Java.Lang.String("");
        }

        public void UpdateListTab(List<TabBarItem> tabBarItems)
        {
            // The old list is cleared only when a different list arrives. Clearing it when the
            // caller passes the same list back would empty the data being installed.
            if (!ReferenceEquals(_tabBarItems, tabBarItems))
                _tabBarItems.Clear();
            _tabBarItems = tabBarItems;
            NotifyDataSetChanged();
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return PagerAdapter.PositionNone;
        }
    }
}
