/*
 * A compound view that shows the current filter or sort choice as a label with a dropdown arrow
 * and an optional sort-direction arrow. Every constructor inflates the same layout into itself and
 * wires the row's click, which is forwarded through OnButtonClicked so the host decides what
 * opens. SetupTextAndImage sets the first label and hides the direction arrow for types without
 * one. UpdateType swaps the label and arrow after a new choice, and ColorTextAndButtons switches
 * between green and blue styling. The label's content description also carries the sort direction
 * for screen readers.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Enums;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Message;

namespace TellaRa.Droid.CustomViews.AulaFilterAndSortView
{
    public class AulaFilterAndSortDropdown : LinearLayout
    {
        /// <summary>
        /// Raised when the filterAndSort row is tapped; if it is left null, taps do nothing.
        /// </summary>
        public Action OnButtonClicked;

        private LinearLayout _filterAndSort;
        private TextView _text;
        private ImageView _dropdownArrowImage;
        private ImageView _sortingDirectionImage;

        public AulaFilterAndSortDropdown(Context context) : base(context)
        {
            Init();
        }

        public AulaFilterAndSortDropdown(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public AulaFilterAndSortDropdown(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public AulaFilterAndSortDropdown(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }
        
        protected AulaFilterAndSortDropdown(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }


        private void Init()
        {
            // Inflates with attachToRoot true, so the layout's views become children of this
            // LinearLayout and the FindViewById lookups below search them.
            var view = (Context?.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.AulaFilterAndSortDropDown, this, true);

            _filterAndSort = view.FindViewById<LinearLayout>(Resource.Id.filterAndSortLayout);
            _text = view.FindViewById<TextView>(Resource.Id.filterAndSortButton);
            _dropdownArrowImage = view.FindViewById<ImageView>(Resource.Id.filterAndSortIconDropdown);
            _sortingDirectionImage = view.FindViewById<ImageView>(Resource.Id.filterAndSortArrowButton);

            _filterAndSort.Click += ShowLayoutClick;
            // The initial styling is green; ColorTextAndButtons later applies blue for the
            // highlighted state and green again otherwise.
            var color = ColorUtils.GetColor(Context, Resource.Color.aulaWipGreen);
            _dropdownArrowImage.ImageTintList = Android.Content.Res.ColorStateList.ValueOf(color);
            _sortingDirectionImage.SetColorFilter(color);
        }

        private void ShowLayoutClick(object sender, EventArgs e)
        {
            OnButtonClicked?.Invoke();
        }

        public void SetupTextAndImage(FilterAndSortType filterAndSortType, SortOrderEnum sortOrder, string currentFilterSortTypeText)
        {
            _text.Text = currentFilterSortTypeText;
            if (filterAndSortType.HasDirectionArrow())
            {
                // Descending shows arrow_up; any other order shows arrow_down.
                var arrowPicture = sortOrder == SortOrderEnum.Descending ? Resource.Drawable.arrow_up : Resource.Drawable.arrow_down;
                _sortingDirectionImage.SetImageDrawable(Resources.GetDrawable(arrowPicture));
                _text.ContentDescription = sortOrder == SortOrderEnum.Descending ? _text.Text + ", " + MessageOverviewPageViewModel.Descending : _text.Text + ", " + MessageOverviewPageViewModel.Ascending;
            }
            else
            {
                // Gone removes the arrow from the layout. Nothing in this class makes it Visible
                // again, and UpdateType only changes its image.
                _sortingDirectionImage.Visibility = ViewStates.Gone;
                _text.ContentDescription = _text.Text;
            }
        }

        public void UpdateType(FilterAndSortType filterAndSortType, SortOrderEnum sortOrder, string currentFilterSortTypeText)
        {
            var arrowPicture = sortOrder == SortOrderEnum.Descending ? Resource.Drawable.arrow_up : Resource.Drawable.arrow_down;
            _sortingDirectionImage.SetImageDrawable(Resources.GetDrawable(arrowPicture));
            _text.Text = currentFilterSortTypeText;
            // With SortOrderEnum.None only the label is read out. Otherwise the direction word is
            // appended, for example the label, then ", ", then the Ascending text.
            if (sortOrder == SortOrderEnum.None)
            {
                _text.ContentDescription = _text.Text;
            }
            else
            {
                _text.ContentDescription = sortOrder == SortOrderEnum.Descending ? _text.Text + ", " + MessageOverviewPageViewModel.Descending : _text.Text + ", " + MessageOverviewPageViewModel.Ascending;
            }
        }

        public void ColorTextAndButtons(bool changeColor)
        {
            // true selects back_to_start_selected and blue; false restores back_to_start and
            // green.
            var dropdownArrow = changeColor ? Resource.Drawable.back_to_start_selected : Resource.Drawable.back_to_start;
            var color = ColorUtils.GetColor(Context, changeColor ? Resource.Color.aulaWipBlue : Resource.Color.aulaWipGreen);

            _dropdownArrowImage.SetImageDrawable(Resources.GetDrawable(dropdownArrow));
            _text.SetTextColor(color);
            _sortingDirectionImage.SetColorFilter(color);
        }
    }
}
