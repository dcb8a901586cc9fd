/*
 * Binds one media search result. Six optional text labels are each filled or collapsed, then an
 * AulaMediaControl is given a preview cache and a small thumbnail built from the same view model.
 * Label text goes through HtmlUtils.HighlightedString with the search text and the tag name
 * "strong", and the markup it returns is turned into spanned text.
 */
using System;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Models.Search;
using TellaRa.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Droid.Activities.Search
{
    public class SearchMediaViewHolder : GlobalSearchViewHolder<SearchResultMediaViewModel>
    {
        private TextView _title;
        private TextView _author;
        private TextView _description;
        private TextView _tags;
        private TextView _albumTitle;
        private TextView _albumDescription;
        private AulaMediaControl _mediaControl;

        public SearchMediaViewHolder(View view, Action<int> listener)
            : base(view, listener)
        {
            _title = view.FindViewById<TextView>(Resource.Id.tvSearchMediaTitle);
            _author = view.FindViewById<TextView>(Resource.Id.tvSearchMediaAuthor);
            _description = view.FindViewById<TextView>(Resource.Id.tvSearchMediaDescription);
            _tags = view.FindViewById<TextView>(Resource.Id.tvSearchMediaTags);
            _albumTitle = view.FindViewById<TextView>(Resource.Id.tvSearchMediaCategoryTitle);
            _albumDescription = view.FindViewById<TextView>(Resource.Id.tvSearchMediaCategoryDescription);
            _mediaControl = view.FindViewById<AulaMediaControl>(Resource.Id.aulaMediaControl);
        }

        protected override void InnerSetData(SearchResultMediaViewModel data, string searchedText)
        {
            // With a null view model nothing is touched, so every view keeps what it showed
            // before.
            if (data != null)
            {
                SetDataOrHideLabel(_title, data.Title, searchedText);
                SetDataOrHideLabel(_author, data.AuthorAndDateString, searchedText);
                SetDataOrHideLabel(_description, data.Description, searchedText);
                SetDataOrHideLabel(_tags, data.TagsString, searchedText);
                SetDataOrHideLabel(_albumTitle, data.AlbumTitleString, searchedText);
                SetDataOrHideLabel(_albumDescription, data.AlbumDescription, searchedText);

                // The preview cache is set up first. SetData then receives a new
                // AulaMediaResultViewModel wrapping data, null as its second argument and the
                // small thumbnail size.
                _mediaControl.SetupCachingManager(CacheType.PreviewCache);
                _mediaControl.SetData(new AulaMediaResultViewModel(data), null, ThumbnailSizeEnum.Small);
            }
        }

        /// <summary>
        /// Visibility is set on every call, not only when hiding, because a recycled holder may
        /// have had this label collapsed for an earlier item. For a null or empty value the old
        /// text stays, but the view is Gone and takes no space.
        /// </summary>
        private void SetDataOrHideLabel(TextView tv, string value, string searchedText)
        {
            var hasValue = !string.IsNullOrEmpty(value);
            if (hasValue)
            {
                tv.TextFormatted = Utils.Utils.CreateSpannedText(HtmlUtils.HighlightedString(value, searchedText, "strong"));
            }

            tv.Visibility = hasValue ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
