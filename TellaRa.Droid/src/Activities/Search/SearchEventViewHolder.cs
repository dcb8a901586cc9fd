/*
 * Binds one event search result to four text views that the constructor looks up once: title,
 * creator line, date-time and description. On each bind, every value is passed with the search
 * text to CreateTextBold, and the result is set as formatted text.
 */
using System;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Models.Search;
using TellaRa.Utils;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Droid.Activities.Search
{
    public class SearchEventViewHolder : GlobalSearchViewHolder<SearchResultEventViewModel>
    {
        public TextView _tvSearchEventTitle;
        public TextView _tvSearchEventCreator;
        public TextView _tvSearchDateTime;
        public TextView _tvSearchEventContent;

        public SearchEventViewHolder(View view, Action<int> listener)
            : base(view, listener)
        {
            _tvSearchEventTitle = view.FindViewById<TextView>(Resource.Id.tvSearchEventTitle);
            _tvSearchEventCreator = view.FindViewById<TextView>(Resource.Id.tvSearchEventCreator);
            _tvSearchDateTime = view.FindViewById<TextView>(Resource.Id.tvSearchDateTime);
            _tvSearchEventContent = view.FindViewById<TextView>(Resource.Id.tvSearchEventContent);
        }

        /// <summary>
        /// Title and CreatorAulaName are read through a cast to SearchResultEventItem, so the view
        /// model passed in must be of that type or the cast throws. EventDateTime and
        /// ProcessedDescription come straight from the view model.
        /// </summary>
        protected override void InnerSetData(SearchResultEventViewModel data, string searchText)
        {
            _tvSearchEventTitle.TextFormatted = Utils.Utils.CreateTextBold(((SearchResultEventItem)data).Title, searchText);
            _tvSearchEventCreator.TextFormatted = Utils.Utils.CreateTextBold(GlobalSearchUtils.GenerateEventCreatorText(((SearchResultEventItem)data).CreatorAulaName), searchText);
            _tvSearchDateTime.TextFormatted = Utils.Utils.CreateTextBold(data.EventDateTime, searchText);
            _tvSearchEventContent.TextFormatted = Utils.Utils.CreateTextBold(data.ProcessedDescription, searchText);
        }
    }
}
