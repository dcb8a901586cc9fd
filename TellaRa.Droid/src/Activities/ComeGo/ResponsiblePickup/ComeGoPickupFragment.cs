/*
 * Pickup tab that lists the children whose pickup responsibles can be managed. On view creation it
 * wires the list adapter and the create button, then loads the view model, and a profile filter
 * message triggers the same load again. LoadData shows the spinner and awaits the view model. It
 * then either binds the list or, when there is exactly one child, opens that child's detail screen
 * directly and finishes the hosting activity. Tapping a child or the create button starts the
 * detail or edit-form activity, each given its view model through NewIntent.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.DataManager;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.TimesTab;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using CommonServiceLocator;
using System;
using System.Linq;
using System.Threading.Tasks;

using TellaRa.ViewModels;

using Intent = Android.Content.Intent;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

public class ComeGoPickupFragment : AulaBaseFragment, IProgressBar, IHasTitle
{
    private ProgressBar _progressBar;
    private RecyclerView _childRecyclerView;
    private ImageView _newPickupButton;
    private ComeGoTimesTabChooseChildAdapter _recyclerViewAdapter;
    /// <summary>
    /// Resolved from the service locator when the fragment is constructed, so every load and the
    /// bound list share this one instance.
    /// </summary>
    private readonly PickupResponsibleChildrenPickerPageViewModel _viewModel = ServiceLocator.Current.GetInstance<PickupResponsibleChildrenPickerPageViewModel>();
    private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

    protected override string MainModuleType => "presence";

    public string Title => ParentsPlanningPageViewModel.TEXT_PICK_UP_TAB_NAME;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        return inflater.Inflate(Resource.Layout.hentningContainer, container, false);
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
        base.OnViewCreated(view, savedInstanceState);
        _progressBar = view.FindViewById<ProgressBar>(Resource.Id.hentningContainer_progressbar);
        _childRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.hentningContainer_sugListView);
        _newPickupButton = view.FindViewById<ImageView>(Resource.Id.hentningContainer_btnOpretNy);
        _newPickupButton.ContentDescription = PickupResponsibleChildrenPickerPageViewModel.NEW_PICKUP_RESPONSIBLE_BTN;
        _recyclerViewAdapter = new ComeGoTimesTabChooseChildAdapter();
        _recyclerViewAdapter.OnItemClick += OnChildClick;
        _newPickupButton.Click += OnNewPickupClicked;

        _childRecyclerView.SetAdapter(_recyclerViewAdapter);
        _childRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(Context));

        // The returned task is not awaited, so OnViewCreated goes on to the subscription while the
        // first load is still running.
        LoadData();

        // Re-runs the load on the main thread each time the profile filter message arrives, so the
        // list follows the currently selected profiles.
        FilterProfileBarMessagingCenter.Subscribe(this, obj =>
        {
            ThreadingUtils.ExecuteOnMainThread(async () =>
            {
                await LoadData();
            });
        });
    }

    private void OnNewPickupClicked(object sender, EventArgs e)
    {
        Intent intent = ComeGoPickupResponsibleEditFormActivity.NewIntent(Context, new CreatePickupResponsibleFormPageViewModel());
        StartActivity(intent);
    }

    private async Task LoadData()
    {
        try
        {
            StartProgressBar();
            await _viewModel.LoadData();
            // Stops after the await when CheckIfShouldContinue reports false, which skips both
            // navigation and binding. The finally block still hides the spinner.
            if (!this.CheckIfShouldContinue())
                return;

            // With exactly one child there is nothing to choose. For example, a ChildrensStatus
            // count of 1 opens that child's detail and returns without binding the list, while a
            // count of 0 or of 2 or more falls through to BindData.
            if (_viewModel.ChildrensStatus.Count == 1)
            {
                NavigateToPickUpDetailOfOnlySelectedChildAndDismissPage();
                return;
            }

            BindData();
        }
        finally
        {
            StopProgressBar();
        }
    }

    private void BindData()
    {
        // Posts the adapter update to the main thread, because it runs after an await in LoadData
        // and touches views.
        Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
        {
            _recyclerViewAdapter.Children = _viewModel.ChildrensStatus;
            // The create button gets true if any listed child has custody or extended access. With
            // an empty list, Any is false.
            var showNewPickupButton = _recyclerViewAdapter.Children.Any(child => ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(child.UniStudentId));
            _newPickupButton.SetVisibility(showNewPickupButton);
            _recyclerViewAdapter.NotifyDataSetChanged();
        });
    }

    private void NavigateToPickUpDetailOfOnlySelectedChildAndDismissPage()
    {
        // Reached only when the count is 1, so First always finds an element.
        var profileChildId = _viewModel.ChildrensStatus.First().UniStudentId;
        NavigateToPickUpDetailOfChildHandler(profileChildId);

        // Finishing the host activity removes this single-entry chooser from the back stack, so
        // going back from the detail screen does not return here.
        Activity?.Finish();
    }

    private void OnChildClick(ComeGoConfigurationChildViewModel childStatus)
    {
        _stressClickHelper.Run(() =>
        {
            NavigateToPickUpDetailOfChildHandler(childStatus.UniStudentId);
        });
    }

    private void NavigateToPickUpDetailOfChildHandler(long childInstProfileId)
    {
        // The detail activity receives a view model built here from the child's id, passed through
        // the static handoff in its NewIntent.
        Intent intent = ComeGoPickupResponsibleChildDetailActivity.NewIntent(Context, new PickupResponsibleListPageViewModel(childInstProfileId));
        StartActivity(intent);
    }

    /// <summary>
    /// Both progress methods do nothing until OnViewCreated has found the bar. Otherwise they
    /// marshal the visibility change to the main thread.
    /// </summary>
    public void StartProgressBar()
    {
        if (_progressBar != null)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _progressBar.Visibility = ViewStates.Visible;
            });
        }
    }

    public void StopProgressBar()
    {
        if (_progressBar != null)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _progressBar.Visibility = ViewStates.Gone;
            });
        }
    }
}
