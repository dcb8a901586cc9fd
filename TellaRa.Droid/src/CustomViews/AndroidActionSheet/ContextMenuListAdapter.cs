/*
 * Adapter for the context-menu popup. Each row shows an option's text and, when the option has an
 * image resource, a small icon at its start. Rows are inflated once and then reused. A click is
 * resolved through the row's tag to the option currently bound there, and that option is passed to
 * the optional selection callback.
 */
using System;
using System.Collections.Generic;
using AndroidX.Core.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CustomViews.AndroidActionSheet
{
    public class ContextMenuListAdapter<T> : ArrayAdapter<SimpleDropdownPickerModel<T>>
    {
        private const int IconSize = 14;
        private Action<SimpleDropdownPickerModel<T>> OnItemSelected { get; }

        /// <summary>
        /// Constructor form the Android runtime uses when it wraps an existing Java object by its
        /// handle.
        /// </summary>
        public ContextMenuListAdapter(IntPtr handle, JniHandleOwnership transfer,
            Action<SimpleDropdownPickerModel<T>> onItemSelected) : base(handle, transfer)
        {
            OnItemSelected = onItemSelected;
        }

        /// <summary>
        /// Without a callback, rows still render but clicks do nothing.
        /// </summary>
        public ContextMenuListAdapter(
            Android.Content.Context context,
            IList<SimpleDropdownPickerModel<T>> objects,
            Action<SimpleDropdownPickerModel<T>> onItemSelected = null) : base(
            context,
            Resource.Layout.context_menu_item, Resource.Id.itemText, objects)
        {
            OnItemSelected = onItemSelected;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = GetItem(position);
            // The click handler is attached only when the view is inflated; it reads the row's
            // current position from the view's tag, which is set each time the view is bound.
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.context_menu_item, parent, false);

                convertView.Click += (sender, args) =>
                {
                    var current = GetItem((int)((View)sender).Tag);
                    if (current != null)
                    {
                        OnItemSelected?.Invoke(current);
                    }
                };
            }

            convertView.Tag = position;

            var textView = convertView.FindViewById<TextView>(Resource.Id.itemText);
            textView.Text = item?.Text;

            if (item?.ImageResource is int imageResource)
            {
                var iconDrawable = ContextCompat.GetDrawable(parent.Context, imageResource);
                // SetCompoundDrawables draws using the drawable's own bounds, so the size is set
                // first; a drawable with empty bounds draws nothing.
                iconDrawable?.SetSize(parent.Context, IconSize, IconSize);
                textView.SetCompoundDrawables(iconDrawable, null, null, null);
            }

            return convertView;
        }
    }
}
