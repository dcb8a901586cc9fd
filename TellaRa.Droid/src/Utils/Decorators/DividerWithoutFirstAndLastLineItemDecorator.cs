/*
 * Draws a divider drawable below each visible RecyclerView child except the item at adapter
 * position 0. Each divider spans the parent's width inside its horizontal padding.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.RecyclerView.Widget;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Utils.Decorators
{
    public class DividerWithoutFirstAndLastLineItemDecorator: ItemDecoration
    {
        private Drawable divider;

        public DividerWithoutFirstAndLastLineItemDecorator(Drawable divider)
        {
            this.divider = divider;
        }

        /// <summary>
        /// OnDrawOver paints after the children, so dividers appear on top of item content.
        /// </summary>
        public override void OnDrawOver(Canvas canvas, RecyclerView parent, State state)
        {
            var left = parent.PaddingLeft;
            var right = parent.Width - parent.PaddingRight;

            var childCount = parent.ChildCount;

            for (var i = 0; i < childCount; i++)
            {
                var child = parent.GetChildAt(i);
                if (child == null)
                {
                    // A null child ends the loop, and later children get no divider.
                    break;
                }

                // The child at adapter position 0 is skipped, so no divider is drawn beneath the
                // first item.
                if (parent.GetChildAdapterPosition(child) == 0)
                {
                    continue;
                }

                var layoutParams = child.LayoutParameters as RecyclerView.LayoutParams;
                if (layoutParams == null)
                {
                    // Children whose layout params are not RecyclerView.LayoutParams stop drawing
                    // for the rest of the pass.
                    break;
                }

                // The divider sits just below the child's bottom margin. For example, bottom 200,
                // margin 8 and intrinsic height 2 give bounds from 208 to 210.
                var top = child.Bottom + layoutParams.BottomMargin;
                var bottom = top + divider.IntrinsicHeight;

                divider.SetBounds((int)left, (int)top, (int)right, (int)bottom);
                divider.Draw(canvas);
            }
        }
    }
}
