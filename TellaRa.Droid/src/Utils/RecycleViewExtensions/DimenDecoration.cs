/*
 * Two RecyclerView item decorations that add spacing between rows, sized from the dp4 dimension
 * resource. Each gives an offset to every item except the last, so no gap trails the final row.
 * DimenWithSpaceDecoration also adds a right gap of half that size. It also returns early when the
 * adapter is missing and leaves both sizes at zero when the context is null.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Utils.RecycleViewExtensions
{
    public class DimenDecoration : RecyclerView.ItemDecoration
    {
        private int _decorationHeight;
        private Context _context;
        public DimenDecoration(Context context)
        {
            _context = context;
            // Resolved once to whole pixels at construction and stored, so later resource changes
            // aren't seen.
            _decorationHeight = context.Resources.GetDimensionPixelSize(Resource.Dimension.dp4);
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
        {
            if (parent != null && view != null)
            {
                int itemPosition = parent.GetChildAdapterPosition(view);
                int itemCount = parent.GetAdapter().ItemCount;

                // Example: with 5 items, positions 0 to 3 get the bottom gap and position 4 gets
                // none. A view with no adapter position (-1) also gets none.
                if ((itemPosition >= 0 && itemPosition < (itemCount - 1)))
                {
                    outRect.Bottom = _decorationHeight;
                }
            }
        }
    }

    public class DimenWithSpaceDecoration : RecyclerView.ItemDecoration
    {
        private int _decorationHeight;
        private int _decorationWidth;

        public DimenWithSpaceDecoration(Context context)
        {
            if (context != null)
            {
                _decorationHeight = context.Resources.GetDimensionPixelSize(Resource.Dimension.dp4);
                // Integer division: a 9-pixel dimension gives a 4-pixel right gap. With a null
                // context both sizes stay 0.
                _decorationWidth = context.Resources.GetDimensionPixelSize(Resource.Dimension.dp4) / 2;
            }
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
        {
            if (parent != null && view != null)
            {
                int itemPosition = parent.GetChildAdapterPosition(view);
                int? itemCount = parent.GetAdapter()?.ItemCount;
                if (!itemCount.HasValue)
                {
                    return;
                }

                if ((itemPosition >= 0 && itemPosition < (itemCount - 1)))
                {
                    outRect.Bottom = _decorationHeight;
                    outRect.Right = _decorationWidth;
                }
            }
        }
    }
}
