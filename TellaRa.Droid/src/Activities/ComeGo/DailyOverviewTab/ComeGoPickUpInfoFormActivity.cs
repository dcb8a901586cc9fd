/*
 * Edits a child's pick-up information for the day: who picks the child up, which child they go
 * home with, the self-decider start time, the exit time and a free-text comment. OnCreate takes
 * the page view model from the base class's Data. It then hands the activity to the view model as
 * PickUpInfoFormPage, which makes BindData, DismissPage and the progress-bar methods reachable
 * from there. Next it finds every view, wires events that push each edit straight into the view
 * model, and links controls to named view-model validations. OnResume asks the view model to fetch
 * and bind. OnDestroy detaches the events and validation subscriptions only when OnCreate got past
 * its early return.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AutoCompleteSingleSelectionControl;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using static TellaRa.Droid.Utils.ViewExtension;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Interfaces;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo.ParentsDailyOverview;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGo.DailyOverviewTab
{
    /// <summary>
    /// The listed configuration changes are handled without recreating the activity, so rotation or
    /// a keyboard change keeps the fields and the bound view model. AdjustResize shrinks the layout
    /// for the soft keyboard, and StateHidden keeps the keyboard closed on entry.
    /// </summary>
    [Activity(
        Theme = "@style/AulaFormLightBackgroundAppCompatTheme",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard,
        Exported = false,
        WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class ComeGoPickUpInfoFormActivity : AulaBaseAppCompatActivity<ParentsPickUpInfoFormPageViewModel>, IPickUpInfoForm, IProgressBar
    {
        /// <summary>
        /// Holds all form state; the event handlers write into it and the Bind* methods read from
        /// it, so the activity itself keeps no copy of the user's input.
        /// </summary>
        private ParentsPickUpInfoFormPageViewModel _pageViewModel;

        private Toolbar _toolbar;
        private TextView _tvToolbarTitle;
        private TextView _tvToolbarRightButton;

        private LinearLayout _llPickUpPersonContainer;
        private TextView _tvPickUpPersonTitle;
        private AulaSelectionEditor _pickUpPersonSelectionEditor;
        private AulaValidationErrorTextLayout _pickUpPersonValidationText;
        private TextView _tvAddNewPickUpPersonTitle;
        private EditText _etAddNewPickUpPersonInput;
        private Button _buttonAddNewPickUpPerson;
        private AulaValidationErrorTextLayout _addNewPickUpPersonValidationText;

        private LinearLayout _llGoHomeWithContainer;
        private TextView _tvGoHomeWithTitle;
        private AutoCompleteSingleSelectionControl _goHomeWithPersonSelector;
        private AulaValidationErrorTextLayout _goHomeWithValidationText;
        private LinearLayout _llSpecialOpeningHoursRemarkContainer;
        private TextView _tvSpecialOpeningHoursRemarkText;

        private LinearLayout _exitTimeContainer;
        private TextView _tvLeaveTimeTitle;
        private DateTimePickerLabelEditor _leaveTimePicker;

        private LinearLayout _llSelfDeciderLeaveTimeContainer;
        private TextView _tvSelfDeciderStartLeaveTimeTitle;
        private DateTimePickerLabelEditor _selfDeciderStartLeaveTimePicker;
        private AulaValidationErrorTextLayout _selfDeciderFromTimeValidationText;

        private AulaValidationErrorTextLayout _outsideOpeningHoursWarningText;

        private LinearLayout _llPickUpTypeCommentContainer;
        private TextView _tvPickUpTypeCommentTitle;
        private EditText _etPickUpTypeCommentInput;
        private ProgressBar _loadingIndicator;

        private BackButtonPressedHandler _backHandler;
        private AulaValidationViewWrapper _addNewPickUpValidationWrapper;
        private AulaValidationViewWrapper _goHomeWithValidationWrapper;
        /// <summary>
        /// These sizes are used only by SetupStyling and SetupOpeningHoursAndWarningStyles;
        /// DrawableDimensionInDp is in dp, the others are passed to the same helpers.
        /// </summary>
        private const int PickUpPersonSelectionEditorArrowImageMargin = 8;
        private const int GoHomeWithPersonSelectionInputLeftPadding = 4;
        private const int GoHomeWithPersonSelectionInputRightPadding = 12;
        private const int BaseCornerRadius = 6;
        private const int DrawableDimensionInDp = 24;
        private const int DrawableRightPadding = 12;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here skips SetContentView and every initializer, so _backHandler stays
            // null and OnDestroy then skips unregistering events and validations that were never
            // set up.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.activity_daily_overview_pickup_info_form);
            // Data is only copied when present, so _pageViewModel keeps its previous value if Data
            // is null.
            if (Data != null)
            {
                _pageViewModel = Data;
            }

            // From here on the view model holds a reference to this activity and can drive it
            // through the IPickUpInfoForm and IProgressBar members.
            _pageViewModel.PickUpInfoFormPage = this;
            // The handler routes back presses through OnBackButtonPressed, which removes this
            // callback before re-dispatching so the default back handling can then finish the
            // activity.
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);

            // The Initialize* calls must run first: RegisterEvents, SetupValidations, the text
            // setup and the styling all dereference the view fields these calls fill in.
            InitializeToolbarViews();
            InitializePickUpPersonViews();
            InitializeGoHomeWithViews();
            InitializeSpecialOpeningHoursRemarkViews();
            InitializeLeaveTimeViews();
            InitializeOutsideOpeningHoursWarningViews();
            InitializeCommentViews();
            InitLoadingIndicator();
            RegisterEvents();
            SetupValidations();
            SetupStaticTexts();
            SetupControls();
            SetupStyling();
        }

        /// <summary>
        /// Wraps the plain EditText and selector in AulaValidationViewWrapper so they can take part
        /// in validation, links each control to its error label, and then subscribes each control
        /// to view-model validations by property name. The mapping is many-to-many. The new-person
        /// wrapper gets both the too-long and too-short checks, and
        /// IsTimesInsideOpeningHoursValidation drives both time pickers plus the warning text. The
        /// nameof keeps each string tied to the view-model member if it is renamed.
        /// </summary>
        private void SetupValidations()
        {
            _addNewPickUpValidationWrapper = new AulaValidationViewWrapper(_etAddNewPickUpPersonInput);
            _goHomeWithValidationWrapper = new AulaValidationViewWrapper(_goHomeWithPersonSelector);

            _pickUpPersonSelectionEditor.SetupAdditionValidationView(_pickUpPersonValidationText);
            _addNewPickUpValidationWrapper.SetupValidationLabel(_addNewPickUpPersonValidationText);
            _goHomeWithValidationWrapper.SetupValidationLabel(_goHomeWithValidationText);
            _selfDeciderStartLeaveTimePicker.SetupValidation(_selfDeciderFromTimeValidationText);

            _pageViewModel.ControlValidationManager.SubscribeValidation(_pickUpPersonSelectionEditor, nameof(ParentsPickUpInfoFormPageViewModel.IsPickUpTypeAndPickUpResponsibleSpecifiedValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_addNewPickUpValidationWrapper, nameof(ParentsPickUpInfoFormPageViewModel.IsPickUpTypeAndNewPickUpPersonNotTooLongValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_addNewPickUpValidationWrapper, nameof(ParentsPickUpInfoFormPageViewModel.IsPickUpTypeAndNewPickUpPersonNotTooShortValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_goHomeWithValidationWrapper, nameof(ParentsPickUpInfoFormPageViewModel.IsGoHomeWithAndGoHomeWithChildSpecifiedValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_selfDeciderStartLeaveTimePicker, nameof(ParentsPickUpInfoFormPageViewModel.IsSelfDeciderAndFromTimeIsBeforeToTimeValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_selfDeciderFromTimeValidationText, nameof(ParentsPickUpInfoFormPageViewModel.IsSelfDeciderAndFromTimeIsBeforeToTimeValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_selfDeciderStartLeaveTimePicker, nameof(ParentsPickUpInfoFormPageViewModel.IsTimesInsideOpeningHoursValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_leaveTimePicker, nameof(ParentsPickUpInfoFormPageViewModel.IsTimesInsideOpeningHoursValidation));
            _pageViewModel.ControlValidationManager.SubscribeValidation(_outsideOpeningHoursWarningText, nameof(ParentsPickUpInfoFormPageViewModel.IsTimesInsideOpeningHoursValidation));
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnregisterEvents; adding one without
        /// the other leaves a handler attached after OnDestroy.
        /// </summary>
        private void RegisterEvents()
        {
            _tvToolbarRightButton.Click += SaveEditPickUpType;
            _buttonAddNewPickUpPerson.Click += OnAddNewPickUpPerson;
            _goHomeWithPersonSelector.OnSelectionChanged += OnGoHomeWithChanged;

            _selfDeciderStartLeaveTimePicker.OnDateTimeChanged += OnSelfDeciderFromDateTimeChanged;
            _leaveTimePicker.OnDateTimeChanged += OnExitTimeChanged;
            _etPickUpTypeCommentInput.TextChanged += OnCommentChanged;
        }

        /// <summary>
        /// Runs on every keystroke and also when BindCommentData sets the text in code, in which
        /// case it writes the same value back.
        /// </summary>
        private void OnCommentChanged(object sender, TextChangedEventArgs e)
        {
            _pageViewModel.UpdatedRemark = _etPickUpTypeCommentInput.Text;
        }

        /// <summary>
        /// Reads DateTime.Value, so the exit-time picker must hold a time whenever it raises this
        /// event; the self-decider handler below passes the nullable value through instead.
        /// </summary>
        private void OnExitTimeChanged()
        {
            _pageViewModel.UpdatedExitTime = _leaveTimePicker.DateTime.Value;
        }

        private void OnSelfDeciderFromDateTimeChanged()
        {
            // A cleared picker yields null here, which is what the from-before-to and
            // opening-hours validations then see.
            _pageViewModel.SelfDeciderFromTime = _selfDeciderStartLeaveTimePicker.DateTime;
        }

        private void OnGoHomeWithChanged(object sender, System.EventArgs e)
        {
            // The as-cast stores null when nothing is selected or the selected value is not a
            // ProfileRecipientViewModel.
            _pageViewModel.GoHomeWithChild = _goHomeWithPersonSelector.SelectedValue as ProfileRecipientViewModel;
        }

        /// <summary>
        /// Null or empty input is ignored before reaching the view model, but whitespace-only text
        /// is passed on; length rules are enforced by the subscribed too-long and too-short
        /// validations, not here.
        /// </summary>
        private async void OnAddNewPickUpPerson(object sender, System.EventArgs e)
        {
            var newPickUpPerson = _etAddNewPickUpPersonInput.Text;
            if (string.IsNullOrEmpty(newPickUpPerson))
            {
                return;
            }

            await _pageViewModel.AddNewPickUpPerson(newPickUpPerson);
        }

        /// <summary>
        /// An async void handler, so any exception from SavePickUpInfo escapes to the UI thread
        /// rather than to a caller.
        /// </summary>
        private async void SaveEditPickUpType(object sender, System.EventArgs e)
        {
            await _pageViewModel.SavePickUpInfo();
        }

        private void InitializeToolbarViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.pickUpInfoForm_toolbar);
            _tvToolbarTitle = FindViewById<TextView>(Resource.Id.pickUpInfoForm_toolbar_title);
            _tvToolbarRightButton = FindViewById<TextView>(Resource.Id.pickUpInfoForm_toolbar_rightButton);

            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.aulaWhite, Theme));

            _tvToolbarTitle.Text = _pageViewModel.PageTitle;
            // The lower-cased title becomes the accessibility description; the null-conditional
            // leaves it null if the title text is null.
            _tvToolbarTitle.ContentDescription = _tvToolbarTitle.Text?.ToLower();
            _tvToolbarRightButton.Text = ParentsPickUpInfoFormPageViewModel.SaveButtonText;
        }

        /// <summary>
        /// Each Initialize* method only looks up views by id from the layout set in OnCreate; a
        /// missing id leaves the field null and fails later where it is first used.
        /// </summary>
        private void InitializePickUpPersonViews()
        {
            _llPickUpPersonContainer = FindViewById<LinearLayout>(Resource.Id.pickUpInfoForm_pickUpPerson_rowContainer);
            _tvPickUpPersonTitle = FindViewById<TextView>(Resource.Id.pickUpInfoForm_pickUpPerson_title);
            _pickUpPersonSelectionEditor = FindViewById<AulaSelectionEditor>(Resource.Id.pickUpInfoForm_pickUpPerson_selectionEditor);
            _pickUpPersonValidationText = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.pickUpInfoForm_pickUpPerson_validationText);

            _tvAddNewPickUpPersonTitle = FindViewById<TextView>(Resource.Id.pickUpInfoForm_addNewPickUpPerson_title);
            _etAddNewPickUpPersonInput = FindViewById<EditText>(Resource.Id.pickUpInfoForm_addNewPickUpPerson_input);
            _buttonAddNewPickUpPerson = FindViewById<Button>(Resource.Id.pickUpInfoForm_addNewPickUpPerson_button);
            _addNewPickUpPersonValidationText = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.pickUpInfoForm_addNewPickUpPerson_validationText);
        }

        private void InitializeGoHomeWithViews()
        {
            _llGoHomeWithContainer = FindViewById<LinearLayout>(Resource.Id.pickUpInfoForm_goHomeWith_rowContainer);
            _tvGoHomeWithTitle = FindViewById<TextView>(Resource.Id.pickUpInfoForm_goHomeWith_title);
            _goHomeWithPersonSelector = FindViewById<AutoCompleteSingleSelectionControl>(Resource.Id.pickUpInfoForm_goHomeWith_selector);
            _goHomeWithValidationText = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.pickUpInfoForm_goHomeWith_validationText);
        }

        private void InitializeSpecialOpeningHoursRemarkViews()
        {
            _llSpecialOpeningHoursRemarkContainer = FindViewById<LinearLayout>(Resource.Id.pickUpInfoForm_specialOpeningHoursReasonRemark_rowContainer);
            _tvSpecialOpeningHoursRemarkText = FindViewById<TextView>(Resource.Id.pickUpInfoForm_specialOpeningHoursReasonRemark_remarkText);
        }

        private void InitializeLeaveTimeViews()
        {
            _exitTimeContainer = FindViewById<LinearLayout>(Resource.Id.pickUpInfoForm_leaveTime_rowContainer);
            _tvLeaveTimeTitle = FindViewById<TextView>(Resource.Id.pickUpInfoForm_leaveTime_title);
            _leaveTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.pickUpInfoForm_leaveTime_picker);

            _llSelfDeciderLeaveTimeContainer = FindViewById<LinearLayout>(Resource.Id.pickUpInfoForm_selfDeciderLeaveTime_rowContainer);
            _tvSelfDeciderStartLeaveTimeTitle = FindViewById<TextView>(Resource.Id.pickUpInfoForm_selfDeciderLeaveTime_title);
            _selfDeciderStartLeaveTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.pickUpInfoForm_selfDeciderLeaveTime_picker);
            _selfDeciderFromTimeValidationText = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.pickUpInfoForm_selfDeciderLeaveTime_validationText);
        }

        private void InitializeOutsideOpeningHoursWarningViews()
        {
            _outsideOpeningHoursWarningText = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.pickUpInfoForm_outsideOpeningHoursWarning_textField);
        }

        private void InitializeCommentViews()
        {
            _llPickUpTypeCommentContainer = FindViewById<LinearLayout>(Resource.Id.pickUpInfoForm_comment_rowContainer);
            _tvPickUpTypeCommentTitle = FindViewById<TextView>(Resource.Id.pickUpInfoForm_comment_title);
            _etPickUpTypeCommentInput = FindViewById<EditText>(Resource.Id.pickUpInfoForm_comment_input);
        }

        private void InitLoadingIndicator()
        {
            _loadingIndicator = FindViewById<ProgressBar>(Resource.Id.daily_overview_pick_up_info_loadingIndicator);
        }

        /// <summary>
        /// Most texts are static members of the view-model class, but the exit-time title and
        /// dialog title are read from the instance, so this relies on _pageViewModel having been
        /// set.
        /// </summary>
        private void SetupStaticTexts()
        {
            SetupPickUpPersonStaticTexts();
            SetupGoHomeWithStaticTexts();
            SetupSelfDeciderStaticTexts();

            _outsideOpeningHoursWarningText.Text = ParentsPickUpInfoFormPageViewModel.OutsideOpeningHoursWarningText;

            // The exit-time title and picker dialog title come from the view model, unlike the
            // self-decider picker whose label and dialog share one static string.
            _tvLeaveTimeTitle.Text = _pageViewModel.ExitTimeTitle;
            _leaveTimePicker.DialogTitle = _pageViewModel.ExitTimeDatePickerTitle;

            _tvPickUpTypeCommentTitle.Text = ParentsPickUpInfoFormPageViewModel.CommentTitleLabel;
            _etPickUpTypeCommentInput.Hint = ParentsPickUpInfoFormPageViewModel.CommentTextViewPlaceholder;
        }

        private void SetupSelfDeciderStaticTexts()
        {
            _tvSelfDeciderStartLeaveTimeTitle.Text = ParentsPickUpInfoFormPageViewModel.SelfDeciderStartLeaveTimeTitle;
            _selfDeciderStartLeaveTimePicker.DialogTitle = ParentsPickUpInfoFormPageViewModel.SelfDeciderStartLeaveTimeTitle;
        }

        private void SetupGoHomeWithStaticTexts()
        {
            _tvGoHomeWithTitle.Text = ParentsPickUpInfoFormPageViewModel.GoHomeWithTitle;
            _goHomeWithPersonSelector.AutoCompleteTextField.Hint = ParentsPickUpInfoFormPageViewModel.GoHomeWithTextFieldPlaceholder;
        }

        private void SetupPickUpPersonStaticTexts()
        {
            _tvPickUpPersonTitle.SetTextWithContentDescription(ParentsPickUpInfoFormPageViewModel.PickUpByTitle);
            _pickUpPersonSelectionEditor.DefaultText = ParentsPickUpInfoFormPageViewModel.NotSpecifiedText;
            _pickUpPersonSelectionEditor.PageTitle = ParentsPickUpInfoFormPageViewModel.PickUpPersonSelectionPageTitle;
            _tvAddNewPickUpPersonTitle.SetTextWithContentDescription(ParentsPickUpInfoFormPageViewModel.AddNewPickUpPersonTitle);
            _etAddNewPickUpPersonInput.Hint = ParentsPickUpInfoFormPageViewModel.AddNewPickUpPersonTextFieldPlaceholder;
            _buttonAddNewPickUpPerson.SetText(ParentsPickUpInfoFormPageViewModel.AddNewPickUpPersonButtonText);
        }

        /// <summary>
        /// The go-home-with selector accepts only items from its source, since free text is turned
        /// off. Both pickers work as time pickers, and the comment is capped at 250 characters.
        /// </summary>
        private void SetupControls()
        {
            _goHomeWithPersonSelector.AllowFreeText = false;
            _goHomeWithPersonSelector.MinimumLength = 0;
            // Both pickers get the same style override and time picker type in a single chained
            // assignment.
            _leaveTimePicker.ShouldOverrideStylesForTimePicker = _selfDeciderStartLeaveTimePicker.ShouldOverrideStylesForTimePicker = true;
            _leaveTimePicker.PickerType = _selfDeciderStartLeaveTimePicker.PickerType = DateTimePickerType.Time;

            _etPickUpTypeCommentInput.AddTextLengthLimit(250);
        }

        /// <summary>
        /// Only visual setup: right-aligned selection text, grey hints on the three inputs, a
        /// rounded orange add button, and asymmetric horizontal padding on the go-home-with field
        /// (left 4, right 12).
        /// </summary>
        private void SetupStyling()
        {
            _pickUpPersonSelectionEditor.TextViewGravity = GravityFlags.CenterVertical | GravityFlags.End;
            _pickUpPersonSelectionEditor.ArrowImageHorizontalMargin = PickUpPersonSelectionEditorArrowImageMargin;
            _pickUpPersonSelectionEditor.SetDefaultBackground(AulaSelectionEditor.NoBorderBackgroundResourceId);

            _etAddNewPickUpPersonInput.SetHintTextColor(ColorUtils.GetColor(this, Resource.Color.aulaLabelGray));
            _buttonAddNewPickUpPerson.StyleBackground(
                new ViewStyleConfig
                {
                    BackgroundColorId = Resource.Color.aulaBrightOrange,
                    CornerRadius = BaseCornerRadius
                });

            _goHomeWithPersonSelector.AutoCompleteTextField.SetHintTextColor(ColorUtils.GetColor(this, Resource.Color.aulaLabelGray));
            _goHomeWithPersonSelector.SetPaddingOnContainer(
                GoHomeWithPersonSelectionInputLeftPadding,
                0,
                GoHomeWithPersonSelectionInputRightPadding,
                0);

            _etPickUpTypeCommentInput.SetHintTextColor(ColorUtils.GetColor(this, Resource.Color.aulaLabelGray));

            SetupOpeningHoursAndWarningStyles();
        }

        /// <summary>
        /// Gives the opening-hours remark a rounded warning background and puts a warning icon at
        /// the start of its text. The icon is resized to 24 by 24 dp and given 12 units of right
        /// padding as a gap before the text. If the drawable cannot be loaded, the null-conditional
        /// chain yields null and the text shows without an icon.
        /// </summary>
        private void SetupOpeningHoursAndWarningStyles()
        {
            _llSpecialOpeningHoursRemarkContainer.StyleBackground(
                new ViewStyleConfig
                {
                    BackgroundColorId = Resource.Color.aulaOpeningHoursWarningBackground,
                    CornerRadius = BaseCornerRadius
                });

            var warningIcon = ContextCompat.GetDrawable(this, Resource.Drawable.ic_warning_filled)
                          ?.ResizeDrawable(this, DrawableDimensionInDp, DrawableDimensionInDp)
                          ?.SetPadding(this, 0, 0, DrawableRightPadding, 0);
            _tvSpecialOpeningHoursRemarkText.SetCompoundDrawablesWithIntrinsicBounds(warningIcon, null, null, null);
        }

        /// <summary>
        /// Runs on every resume, including the first one after OnCreate and each return from
        /// another screen, so whether to fetch again is left to the view model.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            await _pageViewModel.FetchAndBindDataIfNeeded();
        }

        /// <summary>
        /// Copies the view model's current state into every section. Each section's visibility
        /// comes from a view-model flag, so hidden sections still receive values.
        /// BindPickUpResponsiblesSpecificViews is async void, so the later bind calls run without
        /// waiting for its selected item to be applied.
        /// </summary>
        public void BindData()
        {
            BindPickUpResponsiblesSpecificViews();
            BindGoHomeWithSpecificViews();
            BindSelfDeciderSpecificViews();
            BindSpecialOpeningHoursRemarkData();
            BindOutsideOpeningHoursWarningData();
            BindLeaveTimeData();
            BindCommentData();
        }

        private void BindSelfDeciderSpecificViews()
        {
            // The self-decider range and warning texts are set only when the section is visible,
            // but its time is always assigned from SelfDeciderFromTime.
            _llSelfDeciderLeaveTimeContainer.SetVisibility(_pageViewModel.IsSelfDeciderActivityType);

            if (_pageViewModel.IsSelfDeciderActivityType)
            {
                // Uses the same range as the exit-time picker, so both pickers enforce the same
                // bounds and show the same out-of-range texts.
                var (min, max) = _pageViewModel.GetExitTimePickerMinAndMax();
                _selfDeciderStartLeaveTimePicker.MinimumDate = min;
                _selfDeciderStartLeaveTimePicker.MaximumDate = max;

                var (warningMinText, warningMaxText) = _pageViewModel.GetExitTimePickerMinAndMaxWarningText();
                _selfDeciderStartLeaveTimePicker.MinimumDateText = warningMinText;
                _selfDeciderStartLeaveTimePicker.MaximumDateText = warningMaxText;
            }

            _selfDeciderStartLeaveTimePicker.DateTime = _pageViewModel.SelfDeciderFromTime;
        }

        /// <summary>
        /// Each call clears the add-new input, so a name typed but not yet added is lost on rebind.
        /// It awaits the selection only when a responsible is set; otherwise the editor keeps
        /// whatever selection it already shows.
        /// </summary>
        public async void BindPickUpResponsiblesSpecificViews()
        {
            _llPickUpPersonContainer.SetVisibility(_pageViewModel.IsPickedUpByActivityType);

            _pickUpPersonSelectionEditor.SetSource(_pageViewModel.PickUpResponsibles);

            _etAddNewPickUpPersonInput.Text = null;
            if (_pageViewModel.SelectedPickUpResponsible is not null)
            {
                await _pickUpPersonSelectionEditor.SetSelectedItemAsync(_pageViewModel.SelectedPickUpResponsible, false);
            }
        }
        /// <summary>
        /// Goes through the dispatcher rather than finishing directly. The dispatch reaches
        /// _backHandler first, and OnBackButtonPressed removes it and dispatches again, so the
        /// second pass performs the default back action.
        /// </summary>
        public void DismissPage() => OnBackPressedDispatcher.OnBackPressed();

        private void BindGoHomeWithSpecificViews()
        {
            _llGoHomeWithContainer.SetVisibility(_pageViewModel.IsGoHomeWithActivityType);
            // The selector is given a data-fetching method rather than a fixed list, and the
            // stored child is applied only after that setup.
            _goHomeWithPersonSelector.SetupRecipientAutoCompleteSingleSelection(_pageViewModel.GetGoHomeWithRecipientData);
            _goHomeWithPersonSelector.SelectedValue = _pageViewModel.GoHomeWithChild;
        }

        private void BindSpecialOpeningHoursRemarkData()
        {
            _llSpecialOpeningHoursRemarkContainer.SetVisibility(_pageViewModel.ShouldShowOpeningHoursRemark);
            // Renders the view model's HTML-formatted remark into the text view beside the warning
            // icon.
            _tvSpecialOpeningHoursRemarkText.SetHtmlText(_pageViewModel.HtmlFormattedOpeningHoursRemarkText, 13);
        }

        private void BindLeaveTimeData()
        {
            // Bounds and warning texts are set even when the section is hidden, so they are in
            // place if a later bind shows it.
            _exitTimeContainer.SetVisibility(_pageViewModel.ShouldShowExitTimeSection);
            var (min, max) = _pageViewModel.GetExitTimePickerMinAndMax();
            _leaveTimePicker.MinimumDate = min;
            _leaveTimePicker.MaximumDate = max;

            var (warningMinText, warningMaxText) = _pageViewModel.GetExitTimePickerMinAndMaxWarningText();
            _leaveTimePicker.MinimumDateText = warningMinText;
            _leaveTimePicker.MaximumDateText = warningMaxText;

            _leaveTimePicker.DateTime = _pageViewModel.UpdatedExitTime;
            // The exit time is coloured red when the view model reports it outside opening hours;
            // this method only ever sets red and never sets the colour back.
            if (_pageViewModel.ShouldShowOutsideOpeningHoursWarning)
            {
                var warningTextColor = ColorUtils.GetColor(this, Resource.Color.aulaRed);
                _leaveTimePicker.SetTextColor(warningTextColor);
            }
        }

        private void BindOutsideOpeningHoursWarningData()
        {
            // Shown or hidden from the same flag that turns the exit time red in
            // BindLeaveTimeData.
            _outsideOpeningHoursWarningText.SetVisibility(_pageViewModel.ShouldShowOutsideOpeningHoursWarning);
        }

        private void BindCommentData()
        {
            _llPickUpTypeCommentContainer.SetVisibility(_pageViewModel.ShouldShowRemarkSection);
            // Setting Text fires TextChanged, so OnCommentChanged runs and writes this same value
            // back to UpdatedRemark.
            _etPickUpTypeCommentInput.Text = _pageViewModel.UpdatedRemark;
        }

        /// <summary>
        /// A non-null _backHandler shows that OnCreate ran to the end, so events and validations
        /// exist to remove. Remove is called even if OnBackButtonPressed already removed the
        /// callback. UnsubscribeAllValidations clears every subscription on the view model's shared
        /// manager.
        /// </summary>
        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            if (_backHandler != null)
            {
                UnregisterEvents();
                _pageViewModel.ControlValidationManager.UnsubscribeAllValidations();
            }
            base.OnDestroy();
        }

        private void UnregisterEvents()
        {
            _tvToolbarRightButton.Click -= SaveEditPickUpType;
            _buttonAddNewPickUpPerson.Click -= OnAddNewPickUpPerson;
            _goHomeWithPersonSelector.OnSelectionChanged -= OnGoHomeWithChanged;

            _selfDeciderStartLeaveTimePicker.OnDateTimeChanged -= OnSelfDeciderFromDateTimeChanged;
            _leaveTimePicker.OnDateTimeChanged -= OnExitTimeChanged;
            _etPickUpTypeCommentInput.TextChanged -= OnCommentChanged;
        }

        /// <summary>
        /// Implements IProgressBar so the view model can show the overlay while it loads or saves.
        /// </summary>
        public void StartProgressBar()
        {
            _loadingIndicator.SetVisibility(isVisible: true);
        }

        public void StopProgressBar()
        {
            _loadingIndicator.SetVisibility(isVisible: false);
        }

        /// <summary>
        /// The callback removes itself before re-dispatching; if it stayed registered, the
        /// dispatcher would call it again instead of running the default back action.
        /// </summary>
        private void OnBackButtonPressed()
        {
            _backHandler?.Remove();
            OnBackPressedDispatcher.OnBackPressed();
        }
    }
}
