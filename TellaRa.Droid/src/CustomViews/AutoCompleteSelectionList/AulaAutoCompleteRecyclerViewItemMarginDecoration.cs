/*
 * Spaces list rows apart by giving each row after the first a top offset of Margin dp, converted
 * to pixels.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CustomViews.AutoCompleteSelectionList
{
    public class AulaAutoCompleteRecyclerViewItemMarginDecoration : RecyclerView.ItemDecoration
    {
        public const int Margin = 5;

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            // Row 0 gets no gap, and no row is offset while the parent still has zero height.
            if (parent.GetChildLayoutPosition(view) == 0 || parent.Height == 0)
                return;

            outRect.Top = MeasureUnitUtils.ConvertDpToPixels(Margin);
        }
    }
}
