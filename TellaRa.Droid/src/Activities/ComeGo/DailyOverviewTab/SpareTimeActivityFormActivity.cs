/*
 * Runs an Android form screen for editing a spare-time activity's from time, to time and comment,
 * backed by a view model taken from the service locator. OnCreate gives the view model this
 * activity and the launch argument, then finds the views and wires validation, texts, controls,
 * styling and event handlers. User edits flow one way into the view model through the change
 * handlers, and the toolbar button asks it to save. BindData, the progress bar methods and
 * DismissPage are not called in this class; they form the interfaces the view model reaches
 * through SpareTimeActivityForm. OnResume triggers the view model's page-show handler, and
 * OnDestroy detaches handlers and validations.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using static TellaRa.Droid.Utils.ViewExtension;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Interfaces;
using TellaRa.ViewModels.ComeGo.ParentsDailyOverview;
using CommonServiceLocator;
using Microsoft.Maui.ApplicationModel;
using static TellaRa.ViewModels.ComeGo.ParentsDailyOverview.SpareTimeActivityFormPageViewModel;
using Color = Android.Graphics.Color;
using Exception = System.Exception;
using Object = System.Object;
using String = System.String;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using View = Android.Views.View;

namespace TellaRa.Droid.Activities.ComeGo.DailyOverviewTab
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so rotation or keyboard
    /// changes do not recreate it and the view model and view fields survive. AdjustResize shrinks
    /// the layout when the keyboard opens, and StateHidden keeps the keyboard closed on entry.
    /// </summary>
    [Activity(Theme = "@style/AulaFormLightBackgroundAppCompatTheme",
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden,
        Exported = false)]
    public class SpareTimeActivityFormActivity : AulaBaseAppCompatActivity<SpareTimeActivityFormArgument>, ISpareTimeActivityForm, IProgressBar
    {
        #region Data

        /// <summary>
        /// Resolved when the activity object is constructed, before OnCreate runs, so it is never
        /// null in the lifecycle methods below.
        /// </summary>
        private readonly SpareTimeActivityFormPageViewModel _pageViewModel =
            ServiceLocator.Current.GetInstance<SpareTimeActivityFormPageViewModel>();

        #endregion

        #region Views

        private Toolbar _toolbar;
        private TextView _tvToolbarTitle;
        private TextView _tvToolbarRightButton;
        private WarningInfoView _specialOpeningHoursWarningInfoView;
        private TextView _fromTimeTitleTv;
        private DateTimePickerLabelEditor _fromTimePicker;
        private AulaValidationErrorTextLayout _fromTimeValidationView;
        private TextView _toTimeTitleTv;
        private DateTimePickerLabelEditor _toTimePicker;
        private AulaValidationErrorTextLayout _toTimeValidationView;
        private TextView _commentTitleTv;
        private EditText _commentEditor;
        private ProgressBar _loadingIndicator;

        #endregion

        #region Backbutton

        /// <summary>
        /// Created in OnCreate and removed again before a back press is forwarded to the
        /// dispatcher.
        /// </summary>
        private Utils.BackButtonPressedHandler.BackButtonPressedHandler _backButtonPressedHandler;

        #endregion

        #region Activity Life Cycle
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var state = State(savedInstanceState);

            // Returning here skips layout inflation, so every view field stays null; the null
            // checks in OnDestroy and UnregisterEventHandlers cover that case.
            if (state == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.spare_time_form_activity);

            _backButtonPressedHandler = new Utils.BackButtonPressedHandler.BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backButtonPressedHandler);

            // The view model receives this form and the launch argument before any view is looked
            // up, so neither call can depend on the view fields yet.
            _pageViewModel.SpareTimeActivityForm = this;
            _pageViewModel.SetSpareTimeActivityFormData(Data);

            // InitViews must come first because every later step dereferences the view fields;
            // handlers are attached last, after the controls are configured.
            InitViews();
            SetupValidations();
            SetupStaticTexts();
            SetupControls();
            SetupStyling();
            RegisterEventHandlers();
        }

        #region Event Handlers
        private void RegisterEventHandlers()
        {
            _tvToolbarRightButton.Click += OnRightButtonPressed;
            _fromTimePicker.OnDateTimeChanged += OnFromTimeChanged;
            _toTimePicker.OnDateTimeChanged += OnToTimeChanged;
            _commentEditor.TextChanged += OnCommentChanged;
        }

        /// <summary>
        /// An async void event handler: the click returns at the first await, and an exception from
        /// the save is not returned to any caller.
        /// </summary>
        private async void OnRightButtonPressed(object sender, System.EventArgs e)
        {
            await _pageViewModel.SaveSpareTimeActivity();
        }

        private void OnFromTimeChanged()
        {
            // Reading Value throws if the picker holds no time, so this depends on the picker
            // having a value whenever it raises the event.
            _pageViewModel.FromTime = _fromTimePicker.DateTime.Value;
        }

        private void OnToTimeChanged()
        {
            _pageViewModel.ToTime = _toTimePicker.DateTime.Value;
        }

        private void OnCommentChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Fires on every keystroke and also when BindData assigns the text, which writes the
            // same value back to the view model.
            _pageViewModel.Comment = _commentEditor.Text;
        }
        #endregion

        #region Setup
        /// <summary>
        /// Each picker shows its errors in its own validation view; the to picker is subscribed to
        /// two rules, being inside opening hours and being after the from time, keyed by the view
        /// model property names via nameof.
        /// </summary>
        private void SetupValidations()
        {
            _fromTimePicker.SetupValidation(_fromTimeValidationView);
            _toTimePicker.SetupValidation(_toTimeValidationView);
            _pageViewModel.ControlValidationManager.SubscribeValidation(_fromTimePicker, nameof(_pageViewModel.IsFromTimeInsideOpeningHoursValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_toTimePicker, nameof(_pageViewModel.IsToTimeInsideOpeningHoursValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_toTimePicker, nameof(_pageViewModel.IsToTimeAfterFromTimeValidation));
        }

        private void SetupStaticTexts()
        {
            _fromTimeTitleTv.Text = FromTimeTitle;
            _fromTimePicker.DialogTitle = FromTimeTitle;
            _toTimeTitleTv.Text = ToTimeTitle;
            _toTimePicker.DialogTitle = ToTimeTitle;
            _commentTitleTv.Text = CommentTitleLabel;
            _commentEditor.Hint = CommentTextViewPlaceholder;
        }

        private void SetupControls()
        {
            _fromTimePicker.ShouldOverrideStylesForTimePicker = true;
            _fromTimePicker.PickerType = DateTimePickerType.Time;
            // The two pickers reference each other, from constrained smaller than to and to
            // greater than from, so both must already be found by InitViews.
            _fromTimePicker.RelatedDatePickerParams = new RelatedDatePickerParams[]
            {
                new RelatedDatePickerParams
                {
                    RelatedDatePicker = _toTimePicker,
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
                }
            };

            _toTimePicker.ShouldOverrideStylesForTimePicker = true;
            _toTimePicker.PickerType = DateTimePickerType.Time;
            _toTimePicker.RelatedDatePickerParams = new RelatedDatePickerParams[]
            {
                new RelatedDatePickerParams
                {
                    RelatedDatePicker = _fromTimePicker,
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                }
            };

            // Caps the comment at 250 characters.
            _commentEditor.AddTextLengthLimit(250);
        }

        private void SetupStyling()
        {
            _commentEditor.SetHintTextColor(ColorUtils.GetColor(this, Resource.Color.cta_text));
            _specialOpeningHoursWarningInfoView.StyleBackground(new ViewStyleConfig()
            {
                BackgroundColorId = Resource.Color.warning_info_background,
                CornerRadius = 6f
            });
        }
        #endregion

        #region Backbutton

        private void OnBackButtonPressed()
        {
            // The callback is removed first; while it is still registered, forwarding the press
            // would call this same handler again, and with it gone the dispatcher falls back to
            // the default back behaviour.
            _backButtonPressedHandler?.Remove();
            OnBackPressedDispatcher.OnBackPressed();
        }
        #endregion

        #region Tear Down

        /// <summary>
        /// Runs on each resume, not only the first, so the view model's page-show handler runs
        /// again whenever the screen returns to the foreground.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            await _pageViewModel.PageWillShowHandler();
        }

        protected override void OnDestroy()
        {
            UnregisterEventHandlers();
            // Both null-conditionals allow for the early return in OnCreate, where the handler is
            // never created.
            _backButtonPressedHandler?.Remove();
            _pageViewModel?.ControlValidationManager.UnsubscribeAllValidations();
            base.OnDestroy();
        }

        private void UnregisterEventHandlers()
        {
            // All four views are found in the same pass, so if any is null the rest are treated as
            // absent and nothing is detached.
            if (_tvToolbarRightButton == null || _fromTimePicker == null || _toTimePicker == null || _commentEditor == null)
            {
                return;
            }

            _tvToolbarRightButton.Click -= OnRightButtonPressed;
            _fromTimePicker.OnDateTimeChanged -= OnFromTimeChanged;
            _toTimePicker.OnDateTimeChanged -= OnToTimeChanged;
            _commentEditor.TextChanged -= OnCommentChanged;
        }
        #endregion

        #endregion

        #region UI Init
        private void InitViews()
        {
            InitToolbar();
            _specialOpeningHoursWarningInfoView = FindViewById<WarningInfoView>(Resource.Id.warningInfoView);
            _fromTimeTitleTv = FindViewById<TextView>(Resource.Id.fromTimePickerTitleTv);
            _fromTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.fromTimePicker);
            _fromTimeValidationView = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.fromTimeValidationView);
            _toTimeTitleTv = FindViewById<TextView>(Resource.Id.toTimePickerTitleTv);
            _toTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.toTimePicker);
            _toTimeValidationView = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.toTimeValidationView);
            _commentTitleTv = FindViewById<TextView>(Resource.Id.commentTitleLabel);
            _commentEditor = FindViewById<EditText>(Resource.Id.commentEditText);
            _loadingIndicator = FindViewById<ProgressBar>(Resource.Id.loadingIndicatorPb);
        }

        private void InitToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _tvToolbarTitle = FindViewById<TextView>(Resource.Id.toolbarTitle);
            _tvToolbarRightButton = FindViewById<TextView>(Resource.Id.toolbarRightButton);

            // The colour is resolved against the current theme.
            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.white_h1_new, Theme));
            _tvToolbarTitle.Text = PageTitle;
            // The save label is taken from a static property of a different view model.
            _tvToolbarRightButton.Text = ParentsPickUpInfoFormPageViewModel.SaveButtonText;
        }
        #endregion

        #region Data Methods
        public void StartProgressBar()
        {
            // Posted to the main thread so the view model may call from any thread; the visibility
            // change can happen after this method returns.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _loadingIndicator.SetVisibility(true);
            });
        }

        public void StopProgressBar()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _loadingIndicator.SetVisibility(false);
            });
        }

        /// <summary>
        /// Pushes the view model's state into the views; setting the comment text raises
        /// OnCommentChanged.
        /// </summary>
        public void BindData()
        {
            BindDataToTimePickers();
            _commentEditor.Text = _pageViewModel.Comment;
            _specialOpeningHoursWarningInfoView.SetVisibility(_pageViewModel.ShouldShowOpeningHoursRemark);
            _specialOpeningHoursWarningInfoView.SetHtmlText(_pageViewModel.HtmlFormattedOpeningHoursRemarkText, 13);
        }

        private void BindDataToTimePickers()
        {
            // Item1 is the lower and Item2 the upper bound; both pickers share the same limits and
            // warning texts, and the times are assigned only after both pickers have their limits.
            var minAndMaxTime = _pageViewModel.GetSpareTimeActivityTimePickerMinAndMax();
            var min = minAndMaxTime.Item1;
            var max = minAndMaxTime.Item2;

            _fromTimePicker.MinimumDate = min;
            _fromTimePicker.MaximumDate = max;

            _fromTimePicker.MinimumDateText = _pageViewModel.GetSpareTimeActivityMinTimeWarningText;
            _fromTimePicker.MaximumDateText = _pageViewModel.GetSpareTimeActivityMaxTimeWarningText;

            _toTimePicker.MinimumDate = min;
            _toTimePicker.MaximumDate = max;

            _toTimePicker.MinimumDateText = _pageViewModel.GetSpareTimeActivityMinTimeWarningText;
            _toTimePicker.MaximumDateText = _pageViewModel.GetSpareTimeActivityMaxTimeWarningText;

            _fromTimePicker.DateTime = _pageViewModel.FromTime;
            _toTimePicker.DateTime = _pageViewModel.ToTime;
        }
        #endregion

        /// <summary>
        /// Finish ends the activity, after which OnDestroy performs the teardown.
        /// </summary>
        public void DismissPage()
        {
            Finish();
        }

        /// <summary>
        /// Parameterless constructor used when Android instantiates the activity.
        /// </summary>
        public SpareTimeActivityFormActivity() {}
    }
}
