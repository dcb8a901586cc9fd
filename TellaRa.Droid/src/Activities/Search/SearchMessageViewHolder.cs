/*
 * Binds one message search result to a title, an author and a message text view, each set through
 * CreateTextBold with the search text.
 */
using System;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Droid.Activities.Search
{
    public class SearchMessageViewHolder : GlobalSearchViewHolder<SearchResultMessageViewModel>
    {
        public TextView _tvSearchMessageTitle;
        public TextView _tvSearchMessageAuthor;
        public TextView _tvSearchMessage;

        public SearchMessageViewHolder(View view, Action<int> listener)
            : base(view, listener)
        {
            _tvSearchMessageTitle = view.FindViewById<TextView>(Resource.Id.tvSearchMessageTitle);
            _tvSearchMessageAuthor = view.FindViewById<TextView>(Resource.Id.tvSearchMessageAuthor);
            _tvSearchMessage = view.FindViewById<TextView>(Resource.Id.tvSearchMessage);
        }

        protected override void InnerSetData(SearchResultMessageViewModel data, string searchText)
        {
            // The title uses Name and falls back to Title when Name is null or empty: a Name of ""
            // with a Title of "Trip" shows "Trip". Both are read through a cast to
            // SearchResultMessageItemSimple, so the view model must be of that type.
            _tvSearchMessageTitle.TextFormatted = Utils.Utils.CreateTextBold(string.IsNullOrEmpty(((SearchResultMessageItemSimple)data).Name)
                ? ((SearchResultMessageItemSimple)data).Title
                : ((SearchResultMessageItemSimple)data).Name, searchText);
            _tvSearchMessageAuthor.TextFormatted = Utils.Utils.CreateTextBold(data.AuthorText, searchText);
            _tvSearchMessage.TextFormatted = Utils.Utils.CreateTextBold(data.MessageToDisplay, searchText);
        }
    }
}
