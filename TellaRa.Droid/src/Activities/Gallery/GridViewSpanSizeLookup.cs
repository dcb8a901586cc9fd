/*
 * Sets how many grid columns each position takes. The item at position 0 spans the full span count
 * given to the constructor, so it fills a whole row, and every other position takes one column.
 */
using AndroidX.RecyclerView.Widget;
using System;

namespace TellaRa.Droid.Activities.Gallery
{
    public class GridViewSpanSizeLookup: GridLayoutManager.SpanSizeLookup
    {
        private readonly Func<int, int> _getSpanSizeFunc;

        private int _spanCount;

        public GridViewSpanSizeLookup(Func<int, int> getSpanSizeFunc, int spanCount)
        {
            _getSpanSizeFunc = getSpanSizeFunc;
            _spanCount = spanCount;
        }

        public override int GetSpanSize(int position)
        {
            if (position == 0)
            {
                return _spanCount;
            }

            return 1;
        }
    }
}
