/*
 * Holds the views for one profile-type filter row: a check image, a label, and a leading spacer
 * whose width sets the row's indent.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.ContactList;

namespace TellaRa.Droid.Activities.ContactsList.OverView
{
    public class ContactListFilterItemViewHolder : RecyclerView.ViewHolder
    {

        public LinearLayout FilterItemLayout;
        private ImageView _checkImage;
        private TextView _userTypeText;
        private View _leadingView;


        public ContactListFilterItemViewHolder(View itemView) : base(itemView)
        {
            FilterItemLayout = itemView.FindViewById<LinearLayout>(Resource.Id.ll_sort_filter_item);
            _checkImage = itemView.FindViewById<ImageView>(Resource.Id.iv_selected_filter);
            _userTypeText = itemView.FindViewById<TextView>(Resource.Id.tv_filter_text);
            _leadingView = itemView.FindViewById<View>(Resource.Id.v_leading);
            
        }

        internal void BindData(ContactListFilterUserType userType)
        {
            // Invisible rather than Gone keeps the check image's space, so labels line up whether
            // or not the row is checked.
            _checkImage.Visibility = userType.IsSelected ? ViewStates.Visible : ViewStates.Invisible;
            // The layout's Selected state follows the same flag as the check image.
            FilterItemLayout.Selected = userType.IsSelected;
            _userTypeText.Text = userType.Text;
            _userTypeText.ContentDescription = userType.AccessibilityText;
        }

        /// <summary>
        /// The width is 20 dp per level, converted to pixels; for example, level 2 gives 40 dp. The
        /// layout params are assigned back so the new width takes effect.
        /// </summary>
        public void SetIndent(int level = 1)
        {
            var layout = _leadingView.LayoutParameters;
            layout.Width = MeasureUnitUtils.ConvertDpToPixels(20 * level);
            _leadingView.LayoutParameters = layout;
        }
    }
}
