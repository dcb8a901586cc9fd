/*
 * Binds one group search result. Title and description go through CreateTextBold with the search
 * text. A status text view shows the view model's button text and acts as a second click target. A
 * leave-group image is shown or removed for each item.
 */
using System;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Models.Search;

namespace TellaRa.Droid.Activities.Search
{
    public class SearchGroupViewHolder : GlobalSearchViewHolder<TellaRa.ViewModels.GlobalSearch.Items.SearchResultGroupViewModel>
    {
        public ImageView _ivLeaveGroup;
        public TextView _tvSearchGroupTitle;
        public TextView _tvSearchGroupDescription;
        public TextView _tvSearchGroupStatus;
        public SearchGroupViewHolder(View view, Action<int> listener, Action<int> updateStatusListener)
            : base(view, listener)
        {
            _ivLeaveGroup = view.FindViewById<ImageView>(Resource.Id.ivLeaveGroup);
            _tvSearchGroupTitle = view.FindViewById<TextView>(Resource.Id.tvSearchGroupTitle);
            _tvSearchGroupDescription = view.FindViewById<TextView>(Resource.Id.tvSearchGroupDescription);
            _tvSearchGroupStatus = view.FindViewById<TextView>(Resource.Id.tvSearchGroupStatus);

            // LayoutPosition is read when the click happens, not when the holder is built, so a
            // recycled holder reports the position of the row it currently shows.
            _tvSearchGroupStatus.Click += (sender, e) => updateStatusListener(LayoutPosition);
        }

        protected override void InnerSetData(TellaRa.ViewModels.GlobalSearch.Items.SearchResultGroupViewModel data, string searchText)
        {
            // Name, Description and CurrentUserCanAccessGroupDashboard are read through a cast to
            // SearchResultGroupItem, so the view model must be of that type.
            _tvSearchGroupTitle.TextFormatted = Utils.Utils.CreateTextBold(((SearchResultGroupItem)data).Name, searchText);
            _tvSearchGroupDescription.TextFormatted = Utils.Utils.CreateTextBold(((SearchResultGroupItem)data).Description, searchText);
            _tvSearchGroupStatus.Text = data.GroupsBtnText;
            // Invisible keeps the button's space in the row, while the leave image below uses Gone
            // and gives its space up.
            _tvSearchGroupStatus.Visibility = data.ShouldHideGroupBtn ? ViewStates.Invisible : ViewStates.Visible;
            _ivLeaveGroup.Visibility = ((SearchResultGroupItem)data).CurrentUserCanAccessGroupDashboard ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
