/*
 * Spinner adapter that shows each SimplePickerViewModel's Text and AccessibilityText, inflating a
 * simpler row layout when the item type is named EventProfileDetails.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    public class SimpleSpinnerAdapter<T> : BaseAdapter
    {
        /// <summary>
        /// Held by reference; after changing this list in place, RefreshData lets the spinner
        /// redraw.
        /// </summary>
        private List<SimplePickerViewModel<T>> _data;

        public SimpleSpinnerAdapter(List<SimplePickerViewModel<T>> data)
        {
            _data = data;
        }

        public override int Count => _data.Count;

        public override Java.Lang.Object? GetItem(int position)
        {
            // Returns null for every position; entries are read from _data in GetView.
            return null;
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the item id.
            return position;
        }

        public void RefreshData()
        {
            NotifyDataSetChanged();
        }

        public override View? GetView(int position, View convertView, ViewGroup parent)
        {
            // Compares only the simple type name, so EventProfile.EventProfileDetails, or any type
            // with that name in another namespace, gets the spinner_item_selected_list_simple
            // layout.
            if (typeof(T).Name == "EventProfileDetails")
            {
                View view = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.spinner_item_selected_list_simple, null);

                var text = view.FindViewById<TextView>(Resource.Id.tvTitle);
                // ElementAt indexes the list directly; the null-conditionals below leave the text
                // empty for a null entry.
                SimplePickerViewModel<T> simplePickerViewModelEventProfile = _data.ElementAt(position);
                text.Text = simplePickerViewModelEventProfile?.Text;
                text.ContentDescription = simplePickerViewModelEventProfile?.AccessibilityText;
                return view;
            }

            // Every other type of T uses the spinner_item_selected_list layout.
            View view2 = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.spinner_item_selected_list, null);

            var text2 = view2.FindViewById<TextView>(Resource.Id.tvTitle);
            SimplePickerViewModel<T> simplePickerViewModel = _data.ElementAt(position);
            text2.Text = simplePickerViewModel?.Text;
            text2.ContentDescription = simplePickerViewModel?.AccessibilityText;
            return view2;
        }
    }
}
