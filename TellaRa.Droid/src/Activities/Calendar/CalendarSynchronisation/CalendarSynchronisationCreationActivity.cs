/*
 * Shows the screen for creating a calendar synchronisation feed for one selected item. It displays
 * fixed texts from the view model, the item's picture and name, and a checkbox list of event
 * types. A caller builds the Intent through NewIntent, which parks a new view model in a static
 * field. OnCreate takes that view model over and clears the field, so each NewIntent call serves
 * one launch. OnCreate then builds the UI, subscribes to validation and starts loading event
 * types, and the adapter is attached once they load. Saving asks the view model to store the
 * configuration and closes the screen only when that call returns true.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;
using Android.OS;
using TellaRa.Droid.Utils;
using System.Linq;

namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronisation
{
  [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan, Exported = false, Theme = "@style/CalendarSyncAppCompatTheme")]
  public class CalendarSynchronisationCreationActivity : AulaBaseAppCompatActivity, IControlWithValidation
  {
    private CalendarSynchronisationCreationAdapter _calendarSynchronisationCreationAdapter;
    private AndroidX.RecyclerView.Widget.RecyclerView _recyclerView;
    private AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager _layoutManager;
    private AndroidX.AppCompat.Widget.Toolbar _toolbar;
    private TextView _tvTitleToolbar;
    private TextView _createDescription;
    private TextView _types;
    private TextView _typesDescription;
    private TextView _selectedItemText;
    private AulaImageAbbreviation _selectedItemImage;
    private AulaValidationErrorTextLayout _checkboxError;
    private ImageView _saveButton;
    /// <summary>
    /// Hand-off slot between NewIntent and OnCreate; it holds a view model only from building the
    /// Intent until the activity is created.
    /// </summary>
    private static CalendarSynchronisationCreationViewModel CalendarSynchronisationCreationViewModelStatic;
    private CalendarSynchronisationCreationViewModel _calendarSynchronisationCreationViewModel;
    private BackButtonPressedHandler _backHandler;


    public CalendarSynchronisationCreationActivity()
    {

    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // When the base class reports the destroyed state for this bundle, OnCreate returns before
      // the view model is read or any view is set up.
      if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
        return;

      // Taking the view model and clearing the slot together means a launch with no fresh
      // NewIntent call before it gets null here.
      _calendarSynchronisationCreationViewModel = CalendarSynchronisationCreationViewModelStatic;
      CalendarSynchronisationCreationViewModelStatic = null;

      SetContentView(Resource.Layout.CalendarSynchronisationCreationLayout);

      // The dispatcher callback sends back presses to OnBackButtonPressed, which only finishes the
      // activity; the callback is removed again in OnDestroy.
      _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
      OnBackPressedDispatcher.AddCallback(_backHandler);

      // SetUI finds the list before FetchData, which builds the adapter once the event types load;
      // a load that completes at once builds it right away. The list stays empty until then.
      SetUI();
      FetchData();
    }

    protected override void OnDestroy()
    {
      _backHandler?.Remove();
      base.OnDestroy();
    }

    /// <summary>
    /// The Intent carries no extras, so the item reaches the new screen only through the static
    /// field. The returned Intent must therefore be started before another NewIntent call replaces
    /// that field.
    /// </summary>
    public static Intent NewIntent(CalendarSynchronisationOverviewActivity context, CalendarSynchronisationConfigurationItemViewModel itemViewModel)
    {
      Intent intent = new Intent(context, typeof(CalendarSynchronisationCreationActivity));
      CalendarSynchronisationCreationViewModelStatic = new CalendarSynchronisationCreationViewModel(itemViewModel);
      return intent;
    }

    /// <summary>
    /// Behaves the same as the other overload, for launches from the detailed overview screen.
    /// </summary>
    public static Intent NewIntent(CalendarSynchronisationDetailedOverviewActivity context, CalendarSynchronisationConfigurationItemViewModel itemViewModel)
    {
      Intent intent = new Intent(context, typeof(CalendarSynchronisationCreationActivity));
      CalendarSynchronisationCreationViewModelStatic = new CalendarSynchronisationCreationViewModel(itemViewModel);
      return intent;
    }

    private void FindToolbarViews()
    {
      _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
      _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.toolbartitle);
    }

    private void SetToolbarViews()
    {
      _toolbar.SetBackgroundResource(Resource.Color.white);
      SetSupportActionBar(_toolbar);
      // The action bar's own title is hidden, so only the toolbar's title TextView shows the text
      // set below.
      SupportActionBar.SetDisplayShowTitleEnabled(false);

      _tvTitleToolbar.Text = CalendarSynchronisationCreationViewModel.CalendarSynchronisationCreateTitle;
      // The accessibility text is the same title in lower case.
      _tvTitleToolbar.ContentDescription = CalendarSynchronisationCreationViewModel.CalendarSynchronisationCreateTitle.ToLower();
    }

    private void FindUIViews()
    {
      _createDescription = FindViewById<TextView>(Resource.Id.tvCreateDescription);
      _types = FindViewById<TextView>(Resource.Id.tvTypes);
      _typesDescription = FindViewById<TextView>(Resource.Id.tvTypesDescription);
      _selectedItemText = FindViewById<TextView>(Resource.Id.tvSelectedItemText);
      _selectedItemImage = FindViewById<AulaImageAbbreviation>(Resource.Id.selectedItemImageView);
      _saveButton = FindViewById<ImageView>(Resource.Id.ivSaveButton);
      _checkboxError = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.checkbox_error);
      _recyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recycler_view);
    }

    private void SetUIViews()
    {
      _createDescription.Text = CalendarSynchronisationCreationViewModel.CalendarSynchronisationCreateDescription;
      _types.Text = CalendarSynchronisationCreationViewModel.CalendarSynchronisationTypes;
      _typesDescription.Text = CalendarSynchronisationCreationViewModel.CalendarSynchronisationTypesDescription;
      _saveButton.ContentDescription = CalendarSynchronisationCreationViewModel.CalendarSynchronisationSaveButton;
      // The handler is added once per OnCreate; if SetUIViews ran twice, each tap would save
      // twice.
      _saveButton.Click += SaveFeed;
      _selectedItemImage.SetProfileImageOrInitials(_calendarSynchronisationCreationViewModel.ProfilePicture, true);
      _selectedItemText.Text = _calendarSynchronisationCreationViewModel.DisplayName;
    }

    /// <summary>
    /// Order matters: the toolbar is found before it is styled, and the views are found before
    /// their texts and the save handler are set. Validation comes last, so IsValid can already
    /// reach _checkboxError.
    /// </summary>
    private void SetUI()
    {
      FindToolbarViews();
      SetToolbarViews();
      FindUIViews();
      SetUIViews();
      SetupValidation();
    }

    private void SetupValidation()
    {
      // Registers this activity for results on the view model's ConfigurationIsSet property; the
      // manager reports those results by calling IsValid.
      _calendarSynchronisationCreationViewModel.ControlValidationManager.SubscribeValidation(this, nameof(_calendarSynchronisationCreationViewModel.ConfigurationIsSet));
    }

    private void CreateAdapter()
    {
      // Built only after LoadAvailableEventTypes finishes, because the adapter's ItemCount and
      // binding read the view model's EventTypeItems directly.
      _recyclerView.HasFixedSize = true;
      _calendarSynchronisationCreationAdapter = new CalendarSynchronisationCreationAdapter(_calendarSynchronisationCreationViewModel);

      _layoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
      _recyclerView.SetLayoutManager(_layoutManager);
      _recyclerView.SetAdapter(_calendarSynchronisationCreationAdapter);
    }

    /// <summary>
    /// OnCreate does not wait for this method; CreateAdapter runs only after the load's task
    /// completes.
    /// </summary>
    private async void FetchData()
    {
      await _calendarSynchronisationCreationViewModel.LoadAvailableEventTypes();
      CreateAdapter();
    }

    /// <summary>
    /// On false the screen stays open, so the user can change the selection and tap save again.
    /// </summary>
    private async void SaveFeed(object sender, EventArgs args)
    {
      bool result = await _calendarSynchronisationCreationViewModel.SetCalendarSynchronisationConfiguration();

      if (result)
      {
        Finish();
      }
    }

    private void OnBackButtonPressed()
    {
      Finish();
    }

    /// <summary>
    /// With at least one result, shows the first message of the first result and makes the error
    /// visible; an empty array hides the error again.
    /// </summary>
    public void IsValid(ValidationPropertyResult[] result)
    {
      if (result.Length > 0)
      {
        _checkboxError.Text = result.FirstOrDefault().Message.FirstOrDefault();
        _checkboxError.Visibility = ViewStates.Visible;
      }
      else
      {
        _checkboxError.Visibility = ViewStates.Gone;
      }
    }
  }
}
