using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.GenericProfileList;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.Groups.GetMemberships;
using TellaRa.ViewModels.Groups;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace TellaRa.Droid.Activities.Groups
{
    /// <summary>
    /// The members tab of a group dashboard: the group's members grouped by portal role.
    /// </summary>
    public class GroupMembershipsListFragment : Fragment, IGetMembershipProcessingDelegate
    {
        private GroupMembershipViewModel _viewModel;
        private RecyclerView _recyclerView;
        private View _progressBar;
        private TextView _warningText;

        public static GroupMembershipsListFragment NewInstance(GroupMembershipViewModel viewModel) =>
            new GroupMembershipsListFragment { _viewModel = viewModel };

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_group_memberships_list, container, false);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            _recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));
            _progressBar = view.FindViewById(Resource.Id.progressbar);
            _warningText = view.FindViewById<TextView>(Resource.Id.infoTopWarning);
            _warningText.Text = GroupMembershipViewModel.MoreThan100MembersWarning;
            _warningText.Visibility = ViewStates.Gone;
            LoadMembers();
            return view;
        }

        private async void LoadMembers()
        {
            if (_viewModel == null) return;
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
        }
    }
}
