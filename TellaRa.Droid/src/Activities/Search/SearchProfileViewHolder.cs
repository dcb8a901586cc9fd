/*
 * Binds one profile search result to a title label and an image view that shows the profile image
 * or initials.
 */
using System;
using System.Web;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Models.Search;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Droid.Activities.Search
{
    public class SearchProfileViewHolder : GlobalSearchViewHolder<SearchResultProfileViewModel>
    {
        public TextView _tvSearchTitle;
        public AulaImageAbbreviation _ivSearchImage;

        public SearchProfileViewHolder(View view, Action<int> listener)
            : base(view, listener)
        {
            _tvSearchTitle = view.FindViewById<TextView>(Resource.Id.tvSearchProfileTitle);
            _ivSearchImage = view.FindViewById<AulaImageAbbreviation>(Resource.Id.ivSearchProfileImage);
        }

        protected override void InnerSetData(SearchResultProfileViewModel data, string searchText)
        {
            // The title and the search text are both HTML-encoded with HttpUtility, so the two
            // strings share one form. For example, "A&B" becomes "A&amp;B", and a search for "&"
            // becomes "&amp;", which still occurs in the title.
            var encodedTitle = HttpUtility.HtmlEncode(data.DisplayTitle);
            var encodedSearchText = HttpUtility.HtmlEncode(searchText);
            _tvSearchTitle.TextFormatted = Utils.Utils.CreateTextBold(encodedTitle, encodedSearchText);
            var image = data.GetProfileImage();
            _ivSearchImage.SetProfileImageOrInitials(image, false);
        }
    }
}
