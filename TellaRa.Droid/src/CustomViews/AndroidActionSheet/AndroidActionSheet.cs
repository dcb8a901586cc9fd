/*
 * Two popup helpers anchored to a view. ShowActionSheet fills a popup menu with the actions'
 * titles and runs the one chosen. ShowContextMenu shows a modal list popup whose rows come from
 * ContextMenuListAdapter, sized to its widest row, and passes the chosen option's Data to the
 * caller before closing.
 */
using System;
using System.Collections.Generic;
using AndroidX.AppCompat.Widget;
using Android.Content;
using Android.Views;
using Android.Widget;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.CustomViews.Dropdown;

namespace TellaRa.Droid.CustomViews.AndroidActionSheet
{
    public class AndroidActionSheet
    {
        public static void ShowActionSheet(ActionSheetItem[] aulaActions, View callerView)
        {
            var popupMenu = new AndroidX.AppCompat.Widget.PopupMenu(callerView.Context, callerView);
            // Ids start at 1 and also serve as the sort order, so items keep array order and id -
            // 1 is the array index. For example, the third action gets id 3 and runs
            // aulaActions[2].
            int itemId = 1;
            foreach (var aulaAction in aulaActions)
            {
                popupMenu.Menu.Add(0, itemId, itemId, aulaAction.Title);
                itemId++;
            }

            popupMenu.MenuItemClick += (sender, e) =>
            {
                var id = e.Item.ItemId;
                aulaActions[id - 1].Action.Invoke();
            };

            popupMenu.Show();
        }

        public static void ShowContextMenu<T>(
            View anchorView, List<SimpleDropdownPickerModel<T>> options, Action<T> onItemSelected)
        {
            var listPopupWindow = new AndroidX.AppCompat.Widget.ListPopupWindow(anchorView.Context);
            var listAdapter = new ContextMenuListAdapter<T>(anchorView.Context, options,
                pickerModel =>
                {
                    onItemSelected(pickerModel.Data);
                    // The popup closes only after the caller's callback returns.
                    listPopupWindow.Dismiss();
                });

            listPopupWindow.SetAdapter(listAdapter);
            listPopupWindow.Width = MeasureContentWidth(anchorView.Context, listAdapter);
            listPopupWindow.Height = ViewGroup.LayoutParams.WrapContent;
            listPopupWindow.Modal = true;
            listPopupWindow.AnchorView = anchorView;
            listPopupWindow.Show();
        }

        /// <summary>
        /// Measures each row with no size limit and returns the widest, or 0 for an empty adapter.
        /// A row view is reused only while consecutive rows share a view type, and a throwaway
        /// FrameLayout serves as the parent during inflation.
        /// </summary>
        private static int MeasureContentWidth(Context context, IListAdapter adapter)
        {
            FrameLayout mMeasureParent = new FrameLayout(context);

            var maxWidth = 0;
            View convertView = null;
            var viewType = 0;
            int childWidthSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            int childHeightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            for (var i = 0; i < adapter.Count; i++)
            {
                var positionType = adapter.GetItemViewType(i);
                if (positionType != viewType)
                {
                    viewType = positionType;
                    convertView = null;
                }

                convertView = adapter.GetView(i, convertView, mMeasureParent);

                if (convertView != null)
                {
                    convertView.Measure(childWidthSpec, childHeightSpec);

                    var itemWidth = convertView.MeasuredWidth;

                    if (itemWidth > maxWidth)
                    {
                        maxWidth = itemWidth;
                    }
                }
            }

            return maxWidth;
        }
    }
}
