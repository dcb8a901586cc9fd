/*
 * Binds one post search result. Title and creator go through CreateTextBold with the search text,
 * and the date is set as plain text. The post content goes through HtmlUtils.HighlightedString
 * with the tag name "strong" before being turned into spanned text.
 */
using System;
using Android.Text;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Models.Search;
using TellaRa.Utils;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Droid.Activities.Search
{
    public class SearchPostViewHolder : GlobalSearchViewHolder<SearchResultPostViewModel>
    {
        
        public TextView _tvSearchPostTitle;
        public TextView _tvSearchPostCreatedDate;
        public TextView _tvCreator;
        public TextView _tvContent;

        public SearchPostViewHolder(View view, Action<int> listener)
            : base(view, listener)
        {
            _tvSearchPostTitle = view.FindViewById<TextView>(Resource.Id.tvSearchPostTitle);
            _tvSearchPostCreatedDate = view.FindViewById<TextView>(Resource.Id.tvSearchPostCreatedDate);
            _tvCreator = view.FindViewById<TextView>(Resource.Id.tvSearchPostCreatedBy);
            _tvContent = view.FindViewById<TextView>(Resource.Id.tvPostContent);
        }

        protected override void InnerSetData(SearchResultPostViewModel data, string searchText)
        {
            // Title and Content come through a cast to SearchResultPostItem, so the view model
            // must be of that type.
            _tvSearchPostTitle.TextFormatted = Utils.Utils.CreateTextBold(((SearchResultPostItem)data).Title, searchText);
            // The date is assigned to Text without the search text, so no match formatting is
            // applied to it.
            _tvSearchPostCreatedDate.Text = data.Date;
            _tvCreator.TextFormatted = Utils.Utils.CreateTextBold(data.CreatorFullName, searchText);
            _tvContent.TextFormatted = Utils.Utils.CreateSpannedText(HtmlUtils.HighlightedString(((SearchResultPostItem)data).Content, searchText, "strong"));
        }
    }
}
