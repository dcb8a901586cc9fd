using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.GlobalSearch;

namespace TellaRa.Droid.Activities.Search
{
    /// <summary>
    /// The global search that the profile bar opens: searches the chosen facet for the typed text
    /// and lists the facets that have results, each with its count.
    /// </summary>
    [Activity(Exported = false)]
    public class GlobalSearchActivity : AulaBaseAppCompatActivity
    {
        private readonly GlobalSearchViewModel _viewModel = new GlobalSearchViewModel();
        private EditText _searchField;
        private TextView _results;

        public static Intent newIntent(Context context) => new Intent(context, typeof(GlobalSearchActivity));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.activity_global_search);
            FindViewById<TextView>(Resource.Id.tvGlobalSearchTitle).Text = GlobalSearchViewModel.PageTitle;
            _searchField = FindViewById<EditText>(Resource.Id.etGlobalSearchField);
            _searchField.Hint = GlobalSearchViewModel.SearchStringText;
            _searchField.ContentDescription = GlobalSearchViewModel.AccessSearchFieldLabel;
            _results = FindViewById<TextView>(Resource.Id.tvGlobalSearchResults);
            _results.ContentDescription = GlobalSearchViewModel.AccessResults;
            FindViewById<Button>(Resource.Id.btGlobalSearchSearch).Click += async (sender, e) =>
            {
                var response = await _viewModel.PerformGlobalSearch(_searchField.Text);
                _viewModel.UpdateSearchResponse(response);
                _results.Text = string.Join("\n", _viewModel.DisplaySections.Select(section => section.FacetTitle));
            };
        }
    }
}
