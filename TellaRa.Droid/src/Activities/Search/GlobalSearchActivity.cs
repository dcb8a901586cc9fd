/*
 * Runs the global search screen. The search button saves the typed text, clears the view model's
 * data and searches the chosen facet. The response is stored in the GlobalSearchViewModel, which
 * this activity shares with GlobalSearchAdapter, and the adapter rebuilds its rows from it when
 * Refresh is called. Row taps come back through OnRowClicked: a facet row becomes the chosen facet
 * and is searched again, and a result row opens the screen for its kind. A tap on a group's status
 * button goes through SetMembership with this activity as the delegate, and the success callback
 * refreshes the list.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Document.SecureDocuments.Details;
using TellaRa.Droid.Activities.Gallery;
using TellaRa.Droid.Activities.Groups;
using TellaRa.Droid.Activities.UserProfile.MasterData;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.Document;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.ViewModels.Document.SecureDocument.Details;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.GlobalSearch;
using TellaRa.ViewModels.GlobalSearch.Items;
using TellaRa.ViewModels.GlobalSearch.Sections;
using TellaRa.ViewModels.Groups;
using TellaRa.Views.GlobalSearch;

namespace TellaRa.Droid.Activities.Search
{
    /// <summary>
    /// The global search that the profile bar opens: searches the chosen facet for the typed text,
    /// lists the facets that have results with their counts and the chosen facet's results under
    /// it. Tapping a facet searches that facet; tapping a result opens it.
    /// </summary>
    [Activity(Exported = false)]
    public class GlobalSearchActivity : AulaBaseAppCompatActivity, ISetMembershipProcessDelegate
    {
        /// <summary>
        /// One view model lives as long as the activity. The adapter reads DisplaySections and
        /// ChosenFacet from it on every Refresh.
        /// </summary>
        private readonly GlobalSearchViewModel _viewModel = new GlobalSearchViewModel();
        private EditText _searchField;
        private GlobalSearchAdapter _adapter;
        /// <summary>
        /// Holds the text of the last search, not what the field shows now. A facet tap reuses it,
        /// so an edit that hasn't been searched with the button is not used.
        /// </summary>
        private string _searchText = string.Empty;

        public static Intent newIntent(Context context) => new Intent(context, typeof(GlobalSearchActivity));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the base reports a destroyed state, no view is set up and the adapter stays
            // unassigned.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.activity_global_search);
            FindViewById<TextView>(Resource.Id.tvGlobalSearchTitle).Text = GlobalSearchViewModel.PageTitle;
            _searchField = FindViewById<EditText>(Resource.Id.etGlobalSearchField);
            _searchField.Hint = GlobalSearchViewModel.SearchStringText;
            _searchField.ContentDescription = GlobalSearchViewModel.AccessSearchFieldLabel;
            var results = FindViewById<RecyclerView>(Resource.Id.rvGlobalSearchResults);
            results.ContentDescription = GlobalSearchViewModel.AccessResults;
            // The adapter starts with no rows; it only builds rows in Refresh, so the list stays
            // empty until the first search finishes.
            _adapter = new GlobalSearchAdapter(_viewModel, OnRowClicked, OnGroupStatusClicked);
            results.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            results.SetAdapter(_adapter);
            FindViewById<Button>(Resource.Id.btGlobalSearchSearch).Click += async (sender, e) =>
            {
                // A null field text becomes an empty string, so an empty query is still sent.
                _searchText = _searchField.Text ?? string.Empty;
                // The view model's data is reset before every query started from the button. A
                // facet tap does not reset it here; it resets only the tapped section.
                _viewModel.ResetData();
                await SearchChosenFacet();
            };
        }

        /// <summary>
        /// Searches the chosen facet and shows its results; the counts of every facet come with it.
        /// </summary>
        private async Task SearchChosenFacet()
        {
            var response = await _viewModel.PerformGlobalSearch(_searchText);
            // The response is stored for the chosen facet before the continue check. The view
            // model is therefore updated even when the screen work below is skipped.
            _viewModel.UpdateChosenFacetSearchResponse(response, _viewModel.ChosenFacet);
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            // The search text is set before Refresh, so the rebound rows mark the same term that
            // was searched.
            _adapter.SearchText = _searchText;
            _adapter.Refresh();
        }

        private async void OnRowClicked(object row)
        {
            switch (row)
            {
                case GlobalSearchSectionViewModel section:
                    // The tapped section becomes the chosen facet before the search. Refresh
                    // expands only the chosen facet, so the previously chosen facet's results
                    // leave the list.
                    _viewModel.ChosenFacet = section;
                    section.Reset();
                    await SearchChosenFacet();
                    break;
                case SearchResultPostViewModel post:
                    NavigationDetailViewHelper.GoToPostDetailPage(this, post.Id);
                    break;
                case SearchResultMessageViewModel message:
                    // Only an owner whose recipient type is a common inbox is passed on. Any other
                    // owner, or no owner, passes null.
                    var commonInbox = message.MailBoxOwner?.RecipientType == RecipientApiType.CommonInbox ? message.MailBoxOwner : null;
                    await NavigationDetailViewHelper.GoToMessageDetailPage(this, message.ThreadId, message.MessageId, commonInbox);
                    break;
                case SearchResultEventViewModel calendarEvent:
                    await NavigationDetailViewHelper.GoToEvent(this, calendarEvent.MeetingType, calendarEvent.Id, calendarEvent.StartDateTime);
                    break;
                case SearchResultGroupViewModel group:
                    StartActivity(GroupMembershipActivity.NewIntent(this, new GroupMembershipViewModel(group.Id)));
                    break;
                case SearchResultProfileViewModel profile:
                    StartActivity(MasterDataActivity.NewIntent(this, profile.InstitutionProfileId, null, isFromGlobalSearch: true));
                    break;
                case SearchResultMediaViewModel media:
                    StartActivity(MediaOverviewActivity.NewIntent(this, media.GenerateViewModelToViewMedia()));
                    break;
                case SearchResultSecureDocumentViewModel document:
                    // The document's details are fetched before navigating. If they are null, or
                    // the screen should no longer continue, nothing opens.
                    var details = await SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(document.SearchItem.Id, document.SearchItem.DocumentType);
                    if (details != null && ServiceOperationUtils.CheckIfShouldContinue(this))
                    {
                        StartActivity(SecureDocumentDetailsActivity.NewIntent(this, new InternalSecureDocumentDetailsPageViewModel(details)));
                    }
                    break;
                case SearchResultCommonFileViewModel commonFile:
                    await DocumentHelper.ProcessUIForFile(this, commonFile.CommonFile.FileName, commonFile.CommonFile.Url);
                    break;
            }
        }

        /// <summary>
        /// Joins, applies to, leaves or cancels the application to the group for the user's
        /// institutions that the group belongs to.
        /// </summary>
        private async void OnGroupStatusClicked(SearchResultGroupViewModel group)
        {
            // The ids of the user's institution profiles that the view model allows for this
            // group's button action.
            var institutionProfileIds = _viewModel.GetValidInstitutionProfilesToGroupBtnAction(group)
                .Select(x => x.InstitutionProfileId).ToArray();
            await _viewModel.SetMembership(group.GetGroupBtnActionType, this, group, institutionProfileIds);
        }

        /// <summary>
        /// The whole list is rebuilt rather than the row at groupIndex. The refresh is posted to
        /// the main thread, where adapter changes must happen.
        /// </summary>
        public void OnSetMembershipAndGetGroupSuccessfully(int groupIndex)
        {
            ThreadingUtils.ExecuteOnMainThread(() => _adapter.Refresh());
        }
    }
}
