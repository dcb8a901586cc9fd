// Stand-in for the Android platform: the layout pass. Nothing is drawn, but views get the sizes that
// their layout asks for, so that code which reads a width (how many tabs fit) or waits for its view to
// be laid out runs as on a device. After each piece of main-thread work the windows on screen are
// laid out: the window fills the screen, a child that matches its parent or wraps its content takes
// the parent's size, one of a fixed size keeps it, and the children of a horizontal or vertical
// LinearLayout share its length by their weights. Views that are gone get no size.
using Android.App;
using Android.Content.Res;
using Android.Widget;

namespace Android.Views
{
    public partial class View
    {
        /// <summary>Lays out the top activity's window, the dialogs and the popups on the screen.</summary>
        internal static void LayOutScreen()
        {
            var metrics = Resources.System.DisplayMetrics;
            var roots = new List<View>();
            if (ActivityStack.Current is Activity top) roots.Add(top.Window.DecorView);
            roots.AddRange(Dialog.Showing.Select(d => d.Window.DecorView));
            roots.AddRange(PopupWindow.Showing.Select(p => p.ContentView).Where(v => v != null));
            foreach (var root in roots)
            {
                var changed = new List<View>();
                Place(root, 0, 0, metrics.WidthPixels, metrics.HeightPixels, changed);
                if (changed.Count == 0) continue;
                foreach (var view in All(root).Where(v => v._observer != null).ToList()) view._observer.DispatchOnGlobalLayout();
            }
        }

        private static IEnumerable<View> All(View root)
        {
            yield return root;
            if (root is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var view in All(group.GetChildAt(i))) yield return view;
        }

        private static void Place(View view, int left, int top, int right, int bottom, List<View> changed)
        {
            if (view.Left != left || view.Top != top || view.Right != right || view.Bottom != bottom) changed.Add(view);
            view.Layout(left, top, right, bottom);
            if (view is not ViewGroup group) return;
            int width = right - left, height = bottom - top;
            var children = Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt).ToList();
            var linear = group as LinearLayout;
            var horizontal = linear != null && linear.Orientation == Android.Widget.Orientation.Horizontal;
            var length = horizontal ? width : height;
            var shown = children.Where(c => c.Visibility != ViewStates.Gone).ToList();
            var weights = linear == null ? 0f : shown.Sum(c => Weight(c));
            var fixedLength = linear == null ? 0 : shown.Where(c => Weight(c) == 0).Sum(c => Size(c, horizontal, length, shown.Count));
            var position = 0;
            foreach (var child in children)
            {
                if (child.Visibility == ViewStates.Gone) { Place(child, 0, 0, 0, 0, changed); continue; }
                int childWidth = Size(child, true, width, 1), childHeight = Size(child, false, height, 1);
                if (linear != null)
                {
                    var share = Weight(child) > 0 ? (int)(Math.Max(0, length - fixedLength) * Weight(child) / weights) : Size(child, horizontal, length, shown.Count);
                    if (horizontal) childWidth = share; else childHeight = share;
                }
                if (horizontal) { Place(child, position, 0, position + childWidth, childHeight, changed); position += childWidth; }
                else if (linear != null) { Place(child, 0, position, childWidth, position + childHeight, changed); position += childHeight; }
                else Place(child, 0, 0, childWidth, childHeight, changed);
            }
        }

        private static float Weight(View view) => (view.LayoutParameters as ViewGroup.MarginLayoutParams)?.Weight ?? 0;

        /// <summary>The child's length along one side: its own where fixed, else the parent's (shared among the row's children in a row).</summary>
        private static int Size(View child, bool alongWidth, int parent, int sharedBy)
        {
            var asked = alongWidth ? child.LayoutParameters?.Width : child.LayoutParameters?.Height;
            if (asked >= 0) return asked.Value;
            return asked == ViewGroup.LayoutParams.WrapContent && sharedBy > 1 ? parent / sharedBy : parent;
        }
    }
}
