using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Common.GenericProfileList;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.Groups.GetMemberships;
using TellaRa.ViewModels.Groups;

namespace TellaRa.Droid.Activities.Groups
{
    /// <summary>
    /// The members of one group, grouped by portal role. The view model is handed over through a
    /// static slot by NewIntent, as in the other screens, and cleared once taken.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, Exported = false)]
    public class GroupMembershipActivity : AulaBaseAppCompatActivity, IGetMembershipProcessingDelegate
    {
        private static GroupMembershipViewModel _staticModel;
        private GroupMembershipViewModel _viewModel;
        private RecyclerView _recyclerView;
        private View _progressBar;
        private TextView _warningText;

        public static Intent NewIntent(Context context, GroupMembershipViewModel viewModel)
        {
            var intent = new Intent(context, typeof(GroupMembershipActivity));
            _staticModel = viewModel;
            return intent;
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed || _staticModel is null)
            {
                return;
            }
            _viewModel = _staticModel;
            _staticModel = null;
            SetContentView(Resource.Layout.activity_group_membership);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar?.SetDisplayShowTitleEnabled(false);
            var title = FindViewById<TextView>(Resource.Id.toolbar_title);
            title.Text = GroupMembershipViewModel.PageTitle;
            title.ContentDescription = GroupMembershipViewModel.PageTitle;

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view);
            _recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            _progressBar = FindViewById(Resource.Id.progressbar);
            _warningText = FindViewById<TextView>(Resource.Id.infoTopWarning);
            _warningText.Text = GroupMembershipViewModel.MoreThan100MembersWarning;
            _warningText.Visibility = ViewStates.Gone;

            _progressBar.Visibility = ViewStates.Visible;
            await _viewModel.GetMemberships(this);
        }

        public void OnGetMemberShipSuccessfully()
        {
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
            _progressBar.Visibility = ViewStates.Gone;
            _warningText.Visibility = _viewModel.IsMoreThan100Members ? ViewStates.Visible : ViewStates.Gone;
            _recyclerView.SetAdapter(new GenericProfileListAdapter(_viewModel.ProfileItemList));
        }

        public async void OnGetMemberShipFailed()
        {
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
            _progressBar.Visibility = ViewStates.Gone;
            await _viewModel.HandleGetMemberShipFailed();
            Finish();
        }
    }
}
