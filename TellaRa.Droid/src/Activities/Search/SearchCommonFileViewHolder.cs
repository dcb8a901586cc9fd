using System;
using Android.Views;
using Android.Widget;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Droid.Activities.Search
{
    /// <summary>
    /// Binds a common file search result: its title and institution with the search term marked,
    /// and the creation date. A file that its scan holds back can't be tapped.
    /// </summary>
    public class SearchCommonFileViewHolder : GlobalSearchViewHolder<SearchResultCommonFileViewModel>
    {
        private readonly TextView _titleLbl;
        private readonly TextView _institutionLbl;
        private readonly TextView _createdLbl;

        public SearchCommonFileViewHolder(View view, Action<int> listener)
            : base(view, listener)
        {
            _titleLbl = view.FindViewById<TextView>(Resource.Id.tvSearchCommonFileTitle);
            _institutionLbl = view.FindViewById<TextView>(Resource.Id.tvSearchCommonFileInstitution);
            _createdLbl = view.FindViewById<TextView>(Resource.Id.tvSearchCommonFileCreated);
        }

        protected override void InnerSetData(SearchResultCommonFileViewModel data, string searchText)
        {
            ItemView.Enabled = data.IsEnabled;
            _titleLbl.TextFormatted = Utils.Utils.CreateSpannedText(data.GetTitle(searchText));
            _institutionLbl.TextFormatted = Utils.Utils.CreateSpannedText(data.GetInstitutionName(searchText));
            _createdLbl.Text = data.GetCreatedDateString;
        }
    }
}
