/*
 * Form for creating a pickup responsible, with a name field and one switch per child. The view
 * model arrives through the static field set by NewIntent. OnCreate binds views, sets texts,
 * subscribes the name field and the child list to the view model's validation manager, hooks the
 * toolbar save action and starts loading children. Saving copies the name and children into the
 * view model and sends the request, and the screen closes only when the request returns true.
 * Validation subscriptions are removed in OnDestroy.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AulaTextView;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using CommonServiceLocator;
using System;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;

[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden, Exported = false, Theme = "@style/AulaFormLightBackgroundAppCompatTheme")]
public class ComeGoPickupResponsibleEditFormActivity : AulaBaseAppCompatActivity
{
    private CreatePickupResponsibleFormPageViewModel _viewModel;
    /// <summary>
    /// Set by NewIntent and consumed once by OnCreate.
    /// </summary>
    private static CreatePickupResponsibleFormPageViewModel StaticViewModel;
    private RecyclerView _childRv;
    private TextView _nameInputTitle;
    private AulaTextView _nameEditor;
    private Toolbar _toolbar;
    private TextView _toolbarRightTitle;
    private AulaValidationViewWrapper _recyclerViewValidationWrapper;
    private ComeGoPickupEditFormChildAdapter _childAdapter;
    private AulaValidationErrorTextLayout _childSwitchValidationLayout;
    private AulaValidationErrorTextLayout _nameValidationLayout;
    private ViewGroup _progressBar;

    public static Intent NewIntent(Context context, CreatePickupResponsibleFormPageViewModel viewModel)
    {
        var intent = new Intent(context, typeof(ComeGoPickupResponsibleEditFormActivity));
        StaticViewModel = viewModel;
        return intent;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

        _viewModel = StaticViewModel;
        // Cleared after reading, so the next NewIntent call fills it anew.
        StaticViewModel = null;
        SetContentView(Resource.Layout.hentningEditContainer);
        BindView();
        SetText();
        SetupValidation();
        SetupListenner();
        // LoadData is async void, so OnCreate returns while the children are still loading.
        LoadData();
    }

    protected override void OnDestroy()
    {
        // Unsubscribes both controls before the base teardown. DetachValidations returns early
        // when OnCreate stopped before taking a view model.
        DetachValidations();
        base.OnDestroy();
    }

    private void SetupListenner()
    {
        _toolbarRightTitle.Click += OnSaveButtonClicked;
    }

    private void StartLoading()
    {
        _progressBar.Visibility = ViewStates.Visible;
    }

    private void StopLoading()
    {
        _progressBar.Visibility = ViewStates.Gone;
    }

    /// <summary>
    /// Shows the spinner, pushes the form into the view model, awaits SendRequest and hides the
    /// spinner. On true it hides the keyboard and finishes, and on false the form stays open with
    /// its current input.
    /// </summary>
    private async void OnSaveButtonClicked(object sender, EventArgs e)
    {
        StartLoading();
        BindControlToViewModel();
        var result = await _viewModel.SendRequest();
        StopLoading();
        if (result)
        {
            AndroidKeyboardUtils.HideKeyboard(this);
            Finish();
        }
    }

    private void BindView()
    {
        _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        _childRv = FindViewById<RecyclerView>(Resource.Id.childRV);
        _nameInputTitle = FindViewById<TextView>(Resource.Id.nameInputTitle);
        _nameEditor = FindViewById<AulaTextView>(Resource.Id.nameInputEditor);
        _childSwitchValidationLayout = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.childSUGswitchValidationLayout);
        _nameValidationLayout = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.nameInputTitleValidationLayout);
        _progressBar = FindViewById<ViewGroup>(Resource.Id.progressbar);

        // Wraps the RecyclerView so the child list can be registered with the validation manager
        // as a single control.
        _recyclerViewValidationWrapper = new AulaValidationViewWrapper(_childRv);
        _childAdapter = new ComeGoPickupEditFormChildAdapter();
        _childRv.SetAdapter(_childAdapter);
        _childRv.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
    }

    private void SetText()
    {
        TextView toolbarTitle = (TextView)_toolbar.FindViewById(Resource.Id.toolbar_title);
        toolbarTitle.Text = CreatePickupResponsibleFormPageViewModel.PAGE_TITLE;
        toolbarTitle.ContentDescription = CreatePickupResponsibleFormPageViewModel.PAGE_TITLE;
        _toolbarRightTitle = (TextView)_toolbar.FindViewById(Resource.Id.toolbarRightTitle);
        _toolbarRightTitle.Text = CreatePickupResponsibleFormPageViewModel.SAVE_BUTTON_TEXT;
        _nameInputTitle.Text = CreatePickupResponsibleFormPageViewModel.NAME_EDITOR_TITLE;
    }

    private async void LoadData()
    {
        StartLoading();
        await _viewModel.LoadChildData();
        // Hands the view model's own list to the adapter, so switch toggles update the same
        // entries the view model holds.
        _childAdapter.Children = _viewModel.Children;
        _childAdapter.NotifyDataSetChanged();

        // The name field is filled only after LoadChildData completes.
        _nameEditor.Text = _viewModel.Name;
        StopLoading();
    }

    private void BindControlToViewModel()
    {
        _viewModel.Name = _nameEditor.Text;
        // Writes the adapter's list back, which after LoadData is the same list the view model
        // already holds.
        _viewModel.Children = _childAdapter.Children;
    }

    private void SetupValidation()
    {
        // The name field is validated against the view model's Name property, and its errors show
        // in the name validation layout.
        _viewModel.ControlValidationManager.SubscribeValidation(_nameEditor, nameof(_viewModel.Name));
        _nameEditor.SetupValidation(_nameValidationLayout);

        // The child list is validated against IsAtLeast1ChildSelected, and its errors show in the
        // switch validation layout.
        _viewModel.ControlValidationManager.SubscribeValidation(_recyclerViewValidationWrapper, nameof(_viewModel.IsAtLeast1ChildSelected));
        _recyclerViewValidationWrapper.SetupValidationLabel(_childSwitchValidationLayout);
    }

    private void DetachValidations()
    {
        if (_viewModel == null)
            return;
        _viewModel.ControlValidationManager.UnsubscribeValidation(_nameEditor);
        _viewModel.ControlValidationManager.UnsubscribeValidation(_recyclerViewValidationWrapper);
    }

    /// <summary>
    /// Returning true without calling base reports the event as populated, so the views in the
    /// window do not add their text to it.
    /// </summary>
    public override bool DispatchPopulateAccessibilityEvent(Android.Views.Accessibility.AccessibilityEvent e)
    {
        return true;
    }
}
