/*
 * Shows the additional master data revision history as a sectioned list. OnCreate stops early when
 * State reports the activity as destroyed. Otherwise it creates the view model, sets the layout
 * and binds views, and only then starts OnCreateView, which needs those fields. OnCreateView sets
 * the title, awaits LoadData and, if CheckIfShouldContinue allows, hands GroupByProfile to the
 * adapter and styles the toolbar.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.MasterDataRevision;
using System;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using TellaRa.Droid.Activities.Common.BaseActivities;

namespace TellaRa.Droid.Activities.AdditionalMasterData.RevisionHistory
{
    /// <summary>
    /// The listed configuration changes, rotation and keyboard among them, are handled by the
    /// running activity instead of recreating it, so OnCreate does not run again for them.
    /// </summary>
    [Activity(Label = "AdditionalDataActivity", Exported = false, Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class AdditionalDataRevisionPageActivity : AulaBaseAppCompatActivity
    {
        private Toolbar _toolbar;
        private ViewGroup _leftBtnToolbar;
        private ViewGroup _rightBtnToolbar;
        private ImageView _rightBtnToolbarImage;
        private TextView _leftBtnToolbarText;
        private TextView _rightBtnToolbarText;
        private TextView _titleToolbar;
        private RecyclerView _recyclerView;
        private AdditionalDataRevisionPageAdapter _adapter;
        private MasterDataRevisionPageViewModel _viewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // On a destroyed state nothing below runs, so the view model and every view field stay
            // null.
            if(State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            _viewModel = new MasterDataRevisionPageViewModel();
            SetContentView(Resource.Layout.overview_additional_data_history);
            BindView();
            OnCreateView();
        }

        /// <summary>
        /// async void, so OnCreate returns before the data arrives; the title is set before the
        /// await and shows while loading.
        /// </summary>
        private async void OnCreateView()
        {
            _leftBtnToolbarText.Visibility = ViewStates.Gone;
            _titleToolbar.Text = MasterDataRevisionPageViewModel.TEXT_REVISION_HISTORY_TITLE;
            _titleToolbar.ContentDescription = MasterDataRevisionPageViewModel.TEXT_REVISION_HISTORY_TITLE.ToLower();

            await _viewModel.LoadData();
            // When the check fails, no adapter is set and the toolbar keeps its default colours.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;

            _adapter = new AdditionalDataRevisionPageAdapter(_viewModel.GroupByProfile);
            _recyclerView.SetAdapter(_adapter);
            _recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.Aula_Color_Dark_Blue, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.Aula_Color_White, Theme));
            // Hides the left toolbar button and its children from accessibility services; its text
            // is already collapsed above.
            _leftBtnToolbar.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
        }

        private void BindView()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.OverviewAdditionalDataHistoryToolbar);
            _leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.ToolbarLeftBtn);
            _leftBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.ToolbarLeftBtnText);
            _rightBtnToolbarImage = _toolbar.FindViewById<ImageView>(Resource.Id.ToolbarRightImage);
            _rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.ToolbarRightBtn);
            _rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.ToolbarRightBtnText);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.OverviewAdditionalDataHistoryInstitutionProfileList);
            _titleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.ToolbarTitleTextView);
        }
    }
}
