/*
 * Binds one secure document search result. The constructor looks up the labels once. On each bind,
 * the view model builds each label's markup from the search text through its Get methods, and
 * CreateSpannedText turns that markup into formatted text. The labels are protected fields, so
 * subclasses can reach them.
 */
using System;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Models.Search;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Droid.Activities.Search
{
    public class SearchSecureDocumentViewHolder : GlobalSearchViewHolder<SearchResultSecureDocumentViewModel>
    {
        protected TextView TitleLbl;
        protected TextView CategoryLbl;
        protected TextView CreatedByLbl;
        protected TextView CreatedAtLbl;
        protected TextView AssociationTitleLbl;
        protected TextView AssociationLbl;

        public SearchSecureDocumentViewHolder(View view, Action<int> listener)
            : base(view, listener)
        {
            TitleLbl = view.FindViewById<TextView>(Resource.Id.tvSearchSecureTitle);
            CategoryLbl = view.FindViewById<TextView>(Resource.Id.tvSearchSecureCategory); ;
            CreatedByLbl = view.FindViewById<TextView>(Resource.Id.tvSearchSecureCreatedBy); ;
            CreatedAtLbl = view.FindViewById<TextView>(Resource.Id.tvSearchSecureCreatedAt); ;
            AssociationTitleLbl = view.FindViewById<TextView>(Resource.Id.tvSearchSecureAssociationTitle); ;
            AssociationLbl = view.FindViewById<TextView>(Resource.Id.tvSearchSecureAssociationLabel); ;

            AssociationLbl.Text = SecureDocumentSimpleViewModel.AssociationTitleText;
        }

        protected override void InnerSetData(SearchResultSecureDocumentViewModel data, string searchText)
        {
            // No CreateTextBold call is made here: the search text goes to the view model, which
            // returns the markup to show.
            TitleLbl.TextFormatted = Utils.Utils.CreateSpannedText(data.GetTitle(searchText));
            CategoryLbl.TextFormatted = Utils.Utils.CreateSpannedText(data.GetCategory(searchText));
            // CreatedByLbl and CreatedAtLbl receive the updated-by and updated-at strings.
            CreatedByLbl.TextFormatted = Utils.Utils.CreateSpannedText(data.GetUpdatedBy(searchText));
            CreatedAtLbl.TextFormatted = Utils.Utils.CreateSpannedText(data.GetUpdatedAt(searchText));
            AssociationLbl.TextFormatted = Utils.Utils.CreateSpannedText(data.GetAssociationString(searchText));
        }
    }
}
