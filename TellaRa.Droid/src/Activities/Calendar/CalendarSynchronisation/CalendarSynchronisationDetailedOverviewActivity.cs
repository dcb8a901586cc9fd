/*
 * Shows one calendar synchronisation configuration: the owner's picture and name, a year feed
 * link, an optional week feed link, copy actions for both, and edit and delete buttons. NewIntent
 * builds the view model from an item view model and parks it in a static field. OnCreate takes it
 * from there, clears the field and fills every view once through SetUI. OnResume reloads the
 * configuration while _forceRefresh is set, which is true on the first resume and again after
 * GoToEdit, and then rewrites the views that depend on the feeds. A confirmed delete or a back
 * press finishes the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using AndroidX.AppCompat.App;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.Calendar.CalendarSynchronisation;
using System;
using Android.OS;
namespace TellaRa.Droid.Activities.Calendar.CalendarSynchronisation
{
  /// <summary>
  /// Shows the year and week feed links with copy, edit and delete actions.
  /// </summary>
  [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Exported = false, Theme = "@style/AulaDetailsPageMaterialTheme")]
  public class CalendarSynchronisationDetailedOverviewActivity : AulaBaseAppCompatActivity
  {
    private AndroidX.AppCompat.Widget.Toolbar _toolbar;
    private TextView _tvTitleToolbar;
    private Button _tvButtonToolbar;
    private AulaImageAbbreviation _selectedItemImage;
    private TextView _selectedItemText;
    private TextView _yearFeed;
    private TextView _yearFeedDescription;
    private TextView _yearCopyFeed;
    private LinearLayout _yearLinearCopyLayout;
    private TextView _yearCopyText;
    private RelativeLayout _weekLayout;
    private TextView _weekFeed;
    private TextView _weekFeedDescription;
    private TextView _weekCopyFeed;
    private LinearLayout _weekLinearCopyLayout;
    private TextView _weekCopyText;
    private Button _deleteButton;
    private TextView _reminderText;
    /// <summary>
    /// Hands the view model from NewIntent to OnCreate; cleared after it is taken.
    /// </summary>
    private static CalendarSynchronisationDetailedOverviewViewModel CalendarSynchronisationDetailedOverviewViewModelStatic;
    private CalendarSynchronisationDetailedOverviewViewModel _calendarSynchronisationDetailedOverviewViewModel;
    private BackButtonPressedHandler _backHandler;
    /// <summary>
    /// Starts true so the first OnResume loads the configuration; GoToEdit sets it again so
    /// returning from edit reloads.
    /// </summary>
    bool _forceRefresh = true;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // Returns before the view model is taken, which leaves the static field holding its current
      // value.
      if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
        return;

      _calendarSynchronisationDetailedOverviewViewModel = CalendarSynchronisationDetailedOverviewViewModelStatic;
      // Once cleared, a start that skipped NewIntent would find null here instead of a stale view
      // model.
      CalendarSynchronisationDetailedOverviewViewModelStatic = null;

      SetContentView(Resource.Layout.CalendarSynchronisationDetailOverviewLayout);

      // The dispatcher callback only finishes the activity, and OnDestroy removes it again.
      _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
      OnBackPressedDispatcher.AddCallback(_backHandler);

      SetUI();
    }

    protected override void OnDestroy()
    {
      // Null-conditional because OnCreate can return early, before the handler is created.
      _backHandler?.Remove();
      base.OnDestroy();
    }

    /// <summary>
    /// async void: the flag is reset only after the load finishes, so a resume during loading can
    /// start another load.
    /// </summary>
    protected override async void OnResume()
    {
      base.OnResume();

      // With the flag cleared, a plain resume (for example coming back from another app) reloads
      // nothing.
      if (!_forceRefresh)       
        return;
      
      // The views are filled in SetUI; the feed-dependent ones are updated here after the
      // configuration is reloaded.
      await _calendarSynchronisationDetailedOverviewViewModel.GetUpdatedCalendarSynchronisationConfigurationAsync();
      // Picture and name are set again from the reloaded view model, just as SetSelectedItemViews
      // does on create.
      SetImageAndText();
      _yearFeedDescription.Text = _calendarSynchronisationDetailedOverviewViewModel.GetCalendarSyncYearFeedText();
      _yearCopyText.Text = _calendarSynchronisationDetailedOverviewViewModel.YearFeed;
      // Uses the same rule as SetWeekViews, so the week block shows or hides to match the reloaded
      // WeekFeed.
      Utils.Utils.SetVisibility(_weekLayout, !string.IsNullOrEmpty(_calendarSynchronisationDetailedOverviewViewModel.WeekFeed));
      _weekCopyText.Text = _calendarSynchronisationDetailedOverviewViewModel.WeekFeed;
      // Cleared only after every view is updated, so a load that throws leaves it true and the
      // next resume tries again.
      _forceRefresh = false;
    }

    /// <summary>
    /// Accepts any Context. The intent carries no extras, because the view model travels through
    /// the static field.
    /// </summary>
    public static Intent NewIntent(Context context, CalendarSynchronisationConfigurationItemViewModel itemViewModel)
    {
      Intent intent = new Intent(context, typeof(CalendarSynchronisationDetailedOverviewActivity));
      CalendarSynchronisationDetailedOverviewViewModelStatic = new CalendarSynchronisationDetailedOverviewViewModel(itemViewModel);
      return intent;
    }

    /// <summary>
    /// Each Find method fills the fields that its matching Set method reads, so every Set call must
    /// come after its Find call.
    /// </summary>
    private void SetUI()
    {
      FindToolbarViews();
      SetToolbarViews();
      FindSelectedItemViews();
      SetSelectedItemViews();
      FindYearViews();
      SetYearViews();
      FindWeekViews();
      SetWeekViews();
    }

    private void FindToolbarViews()
    {
      _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
      // The title view is looked up later, in SetToolbarViews, before its text is set.
      _tvButtonToolbar = _toolbar.FindViewById<Button>(Resource.Id.buttontoolbar);
    }

    private void SetToolbarViews()
    {
      // The toolbar must be styled and registered as the support action bar before
      // SupportActionBar is used on the next lines.
      _toolbar.SetBackgroundResource(Resource.Color.red);
      SetSupportActionBar(_toolbar);
      SupportActionBar.SetDisplayShowTitleEnabled(false);
      _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.toolbartitle);
      _tvTitleToolbar.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewTitle;
      _tvTitleToolbar.ContentDescription = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewTitle.ToLower();

      // The toolbar button is shown here and opens the edit screen.
      Utils.Utils.SetVisibility(_tvButtonToolbar, true);
      _tvButtonToolbar.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewEditButton;
      // SetUI runs once per OnCreate, so each click handler is subscribed exactly once.
      _tvButtonToolbar.Click += GoToEdit;
    }

    private void FindSelectedItemViews()
    {
      _selectedItemImage = FindViewById<AulaImageAbbreviation>(Resource.Id.selectedItemImageView);
      _selectedItemText = FindViewById<TextView>(Resource.Id.tvSelectedItemText);
      _deleteButton = FindViewById<Button>(Resource.Id.btnDeleteFeed);
      _reminderText = FindViewById<TextView>(Resource.Id.tvReminder);
    }

    private void SetSelectedItemViews()
    {
      // Also called from OnResume after the reload.
      SetImageAndText();
      _deleteButton.Click += DeleteFeed;
      _deleteButton.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewDeleteButton;
      _deleteButton.ContentDescription = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewDeleteButton.ToLower();
      _reminderText.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewRemarkText;
      // Bolds the remark wording inside the reminder text that was set on the line above.
      _reminderText.BoldSubStrings(CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewRemark);
    }

    private void FindYearViews()
    {
      _yearFeed = FindViewById<TextView>(Resource.Id.tvYearFeedTitle);
      _yearFeedDescription = FindViewById<TextView>(Resource.Id.tvYearFeedDescription);
      _yearCopyFeed = FindViewById<TextView>(Resource.Id.tvCopyFeedYear);
      _yearLinearCopyLayout = FindViewById<LinearLayout>(Resource.Id.linearLayoutCopyYear);
      _yearCopyText = FindViewById<TextView>(Resource.Id.tvCopyTextYear);
    }

    private void SetYearViews()
    {
      _yearLinearCopyLayout.Click += YearCopy;
      _yearFeed.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewYearFeedTitle;
      // The year description comes from a view model method and is refreshed in OnResume, while
      // the week description is a fixed string.
      _yearFeedDescription.Text = _calendarSynchronisationDetailedOverviewViewModel.GetCalendarSyncYearFeedText();
      _yearCopyFeed.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewCopyText;
      // This is the same YearFeed value that YearCopy puts on the clipboard, so the shown link and
      // the copied link match.
      _yearCopyText.Text = _calendarSynchronisationDetailedOverviewViewModel.YearFeed;
    }

    private void FindWeekViews()
    {
      _weekLayout = FindViewById<RelativeLayout>(Resource.Id.rlCopyFeedWeek);
      _weekFeed = FindViewById<TextView>(Resource.Id.tvWeekFeed);
      _weekFeedDescription = FindViewById<TextView>(Resource.Id.tvWeekFeedDescription);
      _weekCopyFeed = FindViewById<TextView>(Resource.Id.tvCopyFeedWeek);
      _weekLinearCopyLayout = FindViewById<LinearLayout>(Resource.Id.linearLayoutCopyWeek);
      _weekCopyText = FindViewById<TextView>(Resource.Id.tvCopyTextWeek);
    }

    private void SetWeekViews()
    {
      _weekLinearCopyLayout.Click += WeekCopy;
      // The week block is hidden when there is no week feed link.
      Utils.Utils.SetVisibility(_weekLayout, !string.IsNullOrEmpty(_calendarSynchronisationDetailedOverviewViewModel.WeekFeed));
      _weekFeed.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewWeekFeedTitle;
      _weekFeedDescription.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewWeekFeedDescription;
      _weekCopyFeed.Text = CalendarSynchronisationDetailedOverviewViewModel.CalendarSynchronisationDetailedOverviewCopyText;
      _weekCopyText.Text = _calendarSynchronisationDetailedOverviewViewModel.WeekFeed;
    }

    private void GoToEdit(object sender, EventArgs args)
    {
      // Set before the creation screen opens so that the OnResume after returning reloads the
      // edited configuration.
      _forceRefresh = true;
      // Opens the creation screen on the same item view model for editing.
      StartActivity(CalendarSynchronisationCreationActivity.NewIntent(this, _calendarSynchronisationDetailedOverviewViewModel.ItemViewModel));
    }

    private async void DeleteFeed(object sender, EventArgs args)
    {
      // Closes only when the modal reports the feed was deleted; cancelling keeps the screen open.
      var wasFeedDeleted = await _calendarSynchronisationDetailedOverviewViewModel.DeleteFeedModal();

      if (wasFeedDeleted)
      {
        Finish();
      }
    }

    private async void YearCopy(object sender, EventArgs args)
    {
      // Copies the view model's YearFeed string rather than the TextView's text.
      await _calendarSynchronisationDetailedOverviewViewModel.CopyTextToClipboardAsync(_calendarSynchronisationDetailedOverviewViewModel.YearFeed);
    }

    private async void WeekCopy(object sender, EventArgs args)
    {
      // Reachable only while the week block is visible, which requires a non-empty WeekFeed.
      await _calendarSynchronisationDetailedOverviewViewModel.CopyTextToClipboardAsync(_calendarSynchronisationDetailedOverviewViewModel.WeekFeed);
    }

    private void OnBackButtonPressed()
    {
      // Finishes without setting a result for the calling activity.
      Finish();
    }

    /// <summary>
    /// Shared by SetSelectedItemViews on create and OnResume after a reload, so both use the same
    /// source for picture and name.
    /// </summary>
    private void SetImageAndText()
    {
      _selectedItemImage.SetProfileImageOrInitials(_calendarSynchronisationDetailedOverviewViewModel.ProfilePicture, true);
      _selectedItemText.Text = _calendarSynchronisationDetailedOverviewViewModel.DisplayName;
    }
  }
}
