/*
 * Detail screen for one child's pickup responsibles, split into related people and others who can
 * be deleted. NewIntent stores the view model in a static field, and OnCreate takes it and clears
 * the field before binding views, so NewIntent must run before each start. Adapters are first
 * filled from the view model's current Data. Each OnResume then reloads, copies fresh lists into
 * both adapters and refreshes them. Deleting an other person calls the view model and rebinds that
 * list, and the create button opens the edit form for this child.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using CommonServiceLocator;
using System;
using System.Linq;
using System.Threading.Tasks;

using TextViewExtension = TellaRa.Droid.Utils.TextViewExtension;

namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

[Activity(Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
public class ComeGoPickupResponsibleChildDetailActivity : AulaBaseAppCompatActivity
{
    private PickupResponsibleListPageViewModel _viewModel;
    /// <summary>
    /// Handoff slot between NewIntent and OnCreate. Being a single static, it holds only the most
    /// recently requested view model.
    /// </summary>
    private static PickupResponsibleListPageViewModel ViewModelStatic;
    private AulaImageAbbreviation _profilePicture;
    private ProgressBar _progressBar;
    private TextView _pickupPageTitle;
    private TextView _pickupRelativeTitle;
    private TextView _pickupOtherTitle;
    private RecyclerView _pickupRelativeRV;
    private RecyclerView _pickupOtherRV;
    private ImageView _newPickupButton;
    private ComeGoPickupRelativeAdapter _pickupRelativeAdapter;
    private ComeGoPickupOtherAdapter _pickupOtherAdapter;

    public static Intent NewIntent(Context context, PickupResponsibleListPageViewModel viewModel)
    {
        var intent = new Intent(context, typeof(ComeGoPickupResponsibleChildDetailActivity));
        ViewModelStatic = viewModel;
        return intent;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // When the base reports the app state as destroyed, setup stops here and the static slot
        // is left untouched.
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

        SetContentView(Resource.Layout.hentningDetailContainer);
        _viewModel = ViewModelStatic;
        // Cleared right after reading, so the static field no longer refers to the view model once
        // this screen owns it.
        ViewModelStatic = null;
        BindView();
        BindText();
    }

    protected override void OnResume()
    {
        base.OnResume();
        // Reloads on every resume, including after returning from the edit form, so newly created
        // people are fetched. The task is not awaited.
        LoadData();
    }

    private async Task LoadData()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _progressBar.Visibility = ViewStates.Visible;
        });
        await _viewModel.LoadData();

        // Fresh copies replace both adapter lists. ItemCount reads from these lists, so the
        // NotifyDataSetChanged calls below are required.
        _pickupRelativeAdapter.ContactPeople = _viewModel.Data.RelatedPeople.ToList();
        _pickupOtherAdapter.OtherContactPeople = _viewModel.Data.Other.ToList();
        // With no other people, the empty list is marked as not important for accessibility
        // services.
        if (_pickupOtherAdapter.ItemCount == 0)
            _pickupOtherRV.ImportantForAccessibility = ImportantForAccessibility.No;
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _pickupRelativeAdapter.NotifyDataSetChanged();
            _pickupOtherAdapter.NotifyDataSetChanged();
            _progressBar.Visibility = ViewStates.Gone;
        });
    }

    private void BindText()
    {
        TextViewExtension.SetTextWithContentDescription(_pickupPageTitle, PickupResponsibleListPageViewModel.PAGE_TITLE);
        TextViewExtension.SetTextWithContentDescription(_pickupRelativeTitle, PickupResponsibleListPageViewModel.TEXT_CONTACT_GUARDIAN);
        TextViewExtension.SetTextWithContentDescription(_pickupOtherTitle, PickupResponsibleListPageViewModel.TEXT_CONTACT_OTHER);
        _newPickupButton.ContentDescription = PickupResponsibleListPageViewModel.ACCESSIBILITY_CREATE_BTN;
    }

    private void BindView()
    {
        _profilePicture = FindViewById<AulaImageAbbreviation>(Resource.Id.imageView);
        _progressBar = FindViewById<ProgressBar>(Resource.Id.hentningContainer_progressbar);
        _pickupPageTitle = FindViewById<TextView>(Resource.Id.toolbarTitle);
        _pickupRelativeTitle = FindViewById<TextView>(Resource.Id.pickupRelativeTitle);
        _pickupOtherTitle = FindViewById<TextView>(Resource.Id.pickupOtherTitle);
        _pickupRelativeRV = FindViewById<RecyclerView>(Resource.Id.pickupRelativeRV);
        _pickupOtherRV = FindViewById<RecyclerView>(Resource.Id.pickupOtherRV);
        _newPickupButton = FindViewById<ImageView>(Resource.Id.hentningContainer_btnOpretNy);
        _newPickupButton.Click += OnNewPickupClicked;
        // Visibility depends on this child's custody or extended access in the profile manager,
        // evaluated once when the views are bound.
        _newPickupButton.Visibility = ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(_viewModel.ChildInstProfileId) ? ViewStates.Visible : ViewStates.Gone;

        // The initial lists come from whatever Data the view model holds before OnResume's load.
        _pickupRelativeAdapter = new ComeGoPickupRelativeAdapter(_viewModel.Data.RelatedPeople);
        _pickupRelativeRV.SetAdapter(_pickupRelativeAdapter);
        _pickupRelativeRV.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));

        _pickupOtherAdapter = new ComeGoPickupOtherAdapter(_viewModel.Data.Other);
        _pickupOtherAdapter.OnDeleteItemClicked += OnDeleteItemClicked;
        _pickupOtherRV.SetAdapter(_pickupOtherAdapter);
        _pickupOtherRV.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));

        _profilePicture.SetProfileImageOrInitials(_viewModel.Child.GetProfileImageViewModel(), false);
    }

    /// <summary>
    /// Async void event handler. It shows the spinner and awaits the delete for the given id. It
    /// then refills only the others list from the view model's Data and hides the spinner on the
    /// main thread.
    /// </summary>
    private async void OnDeleteItemClicked(long obj)
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _progressBar.Visibility = ViewStates.Visible;
        });
        await _viewModel.DeletePickupResponsible(obj);
        _pickupOtherAdapter.OtherContactPeople = _viewModel.Data.Other.ToList();
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _pickupOtherAdapter.NotifyDataSetChanged();
            _progressBar.Visibility = ViewStates.Gone;
        });
    }

    private void OnNewPickupClicked(object sender, EventArgs e)
    {
        // The edit form is started with this child's institution profile id, while the tab's
        // create button passes a view model built without one.
        Intent intent = ComeGoPickupResponsibleEditFormActivity.NewIntent(this, new CreatePickupResponsibleFormPageViewModel(_viewModel.Child.InstitutionProfileId));
        StartActivity(intent);
    }
}
