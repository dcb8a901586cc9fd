/*
 * Holds one row of the filter-and-sort dropdown list and binds it to a cell view model. BindData
 * stores the model and the click callback, then SetImage picks the row's icon: a direction arrow,
 * a checkmark, or nothing, shown only while the cell is selected. A tap reports the bound model's
 * type and sort order through the callback, so a recycled holder reports whatever it was last
 * bound to.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums;
using TellaRa.ViewModels.Message;

namespace TellaRa.Droid.CustomViews.AulaFilterAndSortView
{
    public class FilterAndSortCellHolder : RecyclerView.ViewHolder
    {
        private View _itemView;
        private View _separatorLine;
        private TextView _text;
        private ImageView _image;
        private Action<FilterAndSortType, SortOrderEnum> _onClick;
        private TellaRa.CustomViews.AulaFilterAndSort.FilterAndSortCellViewModel _cellViewModel;

        /// <summary>
        /// The JNI handle constructor looks up no views and wires no click, so those fields stay
        /// null.
        /// </summary>
        public FilterAndSortCellHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FilterAndSortCellHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            _text = _itemView.FindViewById<TextView>(Resource.Id.filterAndSortTextView);
            _image = _itemView.FindViewById<ImageView>(Resource.Id.filterAndSortImageView);
            _separatorLine = _itemView.FindViewById<View>(Resource.Id.filterAndSortSeparatorView);

            // Subscribed once per holder. BindData only replaces _cellViewModel and _onClick, so
            // rebinding does not stack handlers.
            _itemView.Click += OnCellClick;
        }

        private void OnCellClick(object sender, EventArgs e)
        {
            _onClick?.Invoke(_cellViewModel.FilterAndSortType, _cellViewModel.SortOrder);
        }

        public void BindData(TellaRa.CustomViews.AulaFilterAndSort.FilterAndSortCellViewModel cellViewModel, Action<FilterAndSortType, SortOrderEnum> onClick)
        {
            _cellViewModel = cellViewModel;
            _onClick = onClick;

            _text.Text = _cellViewModel.Text;
            
            SetImage();
        }

        private void SetImage()
        {
            // Set before the type checks; a type with neither arrow nor checkmark is forced to
            // Invisible below, even when selected.
            _image.Visibility = _cellViewModel.IsSelected ? ViewStates.Visible : ViewStates.Invisible;
            if (_cellViewModel.FilterAndSortType.HasDirectionArrow())
            {
                var arrowPicture = _cellViewModel.SortOrder == SortOrderEnum.Descending ? Resource.Drawable.arrow_up : Resource.Drawable.arrow_down;
                _image.SetBackgroundResource(arrowPicture);
                // The ascending word is appended only for Ascending; None and Descending both get
                // the descending key.
                _text.ContentDescription = _cellViewModel.Text + " " + (_cellViewModel.SortOrder == SortOrderEnum.Ascending ? I18NPortable.Extensions.Translate("ACCESSIBILITY_ASCENDING") : I18NPortable.Extensions.Translate("ACCESSIBILITY_DESCINDING"));
            }
            else if (_cellViewModel.FilterAndSortType.HasCheckmark())
            {
                _image.SetBackgroundResource(Resource.Drawable.greenCheckmark);
                _text.ContentDescription = _text.Text;
            }
            else
            {
                _image.Visibility = ViewStates.Invisible;
            }

            _itemView.Selected = _cellViewModel.IsSelected;
        }
    }
}
