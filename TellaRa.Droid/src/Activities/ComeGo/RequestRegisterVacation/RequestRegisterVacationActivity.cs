/*
 * Shows the Android form for creating a vacation registration request and sends it through the
 * page view model. NewIntent parks the view model in a static field, and OnCreate takes it from
 * there and clears it. OnCreate then builds the toolbar, finds the views, wires events and
 * validation, and sets static texts. It then loads the presence configuration asynchronously and
 * fills the controls. Institution, department and group pickers cascade: a higher-level change
 * rebuilds the sources below it. Tapping create copies control values into the view model and
 * calls RequestVacation, while back navigation asks for confirmation when the model is dirty.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.AulaTextView;
using TellaRa.Droid.CustomViews.Editor;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.ViewModels;
using TellaRa.Interfaces;
using TellaRa.ViewModels.ComeGo.RequestRegisterVacation;
using TellaRa.Views.MultipleAulaSelectionEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.Droid.Activities.ComeGo.RequestRegisterVacation;

/// <summary>
/// The listed configuration changes are handled by the activity rather than by recreating it, so
/// rotation or a keyboard change does not run OnCreate again; a second OnCreate would find the
/// static model already cleared. Exported is false, so other apps cannot start this activity.
/// </summary>
[Activity(
    ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.ScreenSize,
    Theme = "@style/AulaDetailsPageMaterialTheme",
    Exported = false)
]
public class RequestRegisterVacationActivity : AulaBaseAppCompatActivity
{
    #region Private Readonly Variable

    /// <summary>
    /// Hand-off slot between NewIntent and OnCreate. It holds one model at a time, so a second
    /// NewIntent call before OnCreate overwrites the first. OnCreate sets it back to null after
    /// copying it into _registerVacationViewModel.
    /// </summary>
    static RequestRegisterVacationPageViewModel _singletonModel;
    ViewGroup _institutionLayout;
    AulaSelectionEditor _institutionEditor;
    TextView _institutionLabel;
    ViewGroup _departmentLayout;
    MultipleAulaSelectionEditor _departmentEditor;
    TextView _departmentLabel;
    ViewGroup _groupLayout;
    MultipleAulaSelectionEditor _groupEditor;
    TextView _groupLabel;
    ViewGroup _progressBar;
    TextView _startDateLbl;
    DateTimePickerLabelEditor _startDateEditor;
    AulaValidationErrorTextLayout _startEndDateTimesValidationView;
    TextView _endDateLbl;
    DateTimePickerLabelEditor _endDateEditor;
    ImageView _createBtn;
    private RequestRegisterVacationPageViewModel _registerVacationViewModel;
    /// <summary>
    /// Every back-press flow in OnBackButtonPressed is passed through this helper's Run method.
    /// </summary>
    private readonly HandlingStressClickHelper _stressClickHelper = new();
    Switch _deadlineSwitch;
    TextView _deadlineLabel;
    DateTimePickerLabelEditor _deadlineDateTimePicker;
    TextView _deadlineTitleTextView;
    ViewGroup _deadlineDatePickerContainerView;
    TextView _tvTitle;
    AulaTextView _etTitle;
    TextView _registerVacationText;
    Switch _timeRequiredSwitch;
    TextView _timeRequiredLabel;
    ViewGroup _timeRequiredContainerView;
    AndroidAulaEditor _descriptionEditor;
    TextView _descriptionLabel;
    /// <summary>
    /// Controllers for the multi-selection editors are created in BindViews. SetEventHandlers
    /// subscribes to their events, so BindViews must run first.
    /// </summary>
    MultipleAulaSelectionEditorViewModel _groupEditorController;
    MultipleAulaSelectionEditorViewModel _departmentEditorController;
    BackButtonPressedHandler _backHandler;
    #endregion

    #region Static Methods

    /// <summary>
    /// The returned intent carries no extras; the model reaches the new activity only through the
    /// static field. The caller must start the activity with this intent before another NewIntent
    /// call replaces the model.
    /// </summary>
    public static Intent NewIntent(Context context, RequestRegisterVacationPageViewModel model)
    {
        var intent = new Intent(context, typeof(RequestRegisterVacationActivity));
        _singletonModel = model;
        return intent;
    }

    #endregion

    #region Life cycle

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // When State reports the app as destroyed, setup stops here before the static model is
        // read or cleared.
        if (State(savedInstanceState) is DeviceUtils.AppState.IsDestroyed)
        {
            return;
        }

        SetContentView(Resource.Layout.activity_register_vacation);
        // The back callback is registered with the dispatcher here and removed again in OnDestroy.
        _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
        OnBackPressedDispatcher.AddCallback(_backHandler);
        // The model is copied out of the static field and the field is cleared, so the static
        // reference does not outlive this hand-off.
        _registerVacationViewModel = _singletonModel;
        _singletonModel = null;
        // The order matters. BindViews creates the editor controllers that SetEventHandlers and
        // SetupValidationSubcription use, and all three need the views found first.
        CreateToolbar();
        BindViews();
        SetEventHandlers();
        SetupValidationSubcription();
        SetStaticTexts();
        BindDataToControls();
        // BindDataToControls is async void and returns to this point at its first incomplete
        // await. This call can therefore run before the loaded values are written into the
        // controls.
        _registerVacationViewModel.MarkModelState();
    }

    protected override void OnDestroy()
    {
        _backHandler?.Remove();
        base.OnDestroy();
    }

    #endregion

    #region Data Binding & Event Registration
    private void SetEventHandlers()
    {
        _institutionEditor.OnSelectedItemChange += OnInstitutionChanged;
        _departmentEditorController.OnSelectedItemsChange += OnDepartmentChanged;
        _groupEditorController.OnSelectedItemsChange += OnGroupChanged;
    }
    /// <summary>
    /// Waits for the presence configuration, then pushes view-model values into the controls. The
    /// end picker's minimum is the start date, so the end cannot be chosen before the initial
    /// start.
    /// </summary>
    private async void BindDataToControls()
    {
        await LoadDepartmentsAndGroups();

       _institutionLayout.Visibility = _registerVacationViewModel.ShouldShowInstitutionEditor ? ViewStates.Visible : ViewStates.Gone;
        _institutionEditor.SetSource(_registerVacationViewModel.InstitutionSource);
        _startDateEditor.DateTime = _registerVacationViewModel.StartDate;
        _startDateEditor.MinimumDate = _registerVacationViewModel.StartDate;
        _endDateEditor.DateTime = _registerVacationViewModel.EndDate;
        _endDateEditor.MinimumDate = _registerVacationViewModel.StartDate;
        _institutionEditor.SelectedItem = _registerVacationViewModel.SelectedInstitution;
        _deadlineDateTimePicker.MinimumDate = _registerVacationViewModel.MinimumResponseDeadlineDate;
        // Caps the deadline picker one day before the current start date, matching the
        // MinimumResponseDeadlineDate floor set just above.
        UpdateMaximumResponseDeadlineDate();
        _deadlineDateTimePicker.PickerType = DateTimePickerType.Date;
        _deadlineDateTimePicker.DateTime = _registerVacationViewModel.ResponseDeadlineForView;
        _deadlineDatePickerContainerView.Visibility = _registerVacationViewModel.IsResponseDeadlineEnabled ? ViewStates.Visible : ViewStates.Gone;
        _deadlineSwitch.Checked = _registerVacationViewModel.IsResponseDeadlineEnabled;
        // Refreshes the deadline label after PickerType and DateTime have both been set, so the
        // label reflects the date-only format.
        _deadlineDateTimePicker.UpdateText();
        // BindDepartment must run before BindGroup, because it sets the group source that
        // BindGroup then selects from.
        BindDepartment();
        BindGroup();
    }
    /// <summary>
    /// Shows the progress overlay while GetPresenceConfiguration runs. A false result closes the
    /// activity, and the overlay is hidden in either case.
    /// </summary>
    private async Task LoadDepartmentsAndGroups()
    {
        _progressBar.Visibility = ViewStates.Visible;
        if (!await _registerVacationViewModel.GetPresenceConfiguration())
        {
            Finish();
        }
        _progressBar.Visibility = ViewStates.Gone;
    }
    /// <summary>
    /// Registers each control with the validation manager under the view-model property it
    /// reflects. The combined error view and both date pickers share StartEndDateTimesValidation,
    /// so one date-range rule marks all three. The deadline picker and title field also get their
    /// own error text layouts.
    /// </summary>
    private void SetupValidationSubcription()
    {
        _registerVacationViewModel.ControlValidationManager.SubscribeValidation(_deadlineDateTimePicker, nameof(RequestRegisterVacationPageViewModel.DeadlineTimeIsOk));
        _deadlineDateTimePicker.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.deadlinePickerValidation));
        _registerVacationViewModel.ControlValidationManager.SubscribeValidation(_etTitle, nameof(RequestRegisterVacationPageViewModel.EventTitle));
        _etTitle.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.tvTitleValidationView));
        _registerVacationViewModel.ControlValidationManager.SubscribeValidation(_descriptionEditor, nameof(RequestRegisterVacationPageViewModel.NoteToGuardians));
        _registerVacationViewModel.ControlValidationManager.SubscribeValidation(_startEndDateTimesValidationView, nameof(RequestRegisterVacationPageViewModel.StartEndDateTimesValidation));
        _registerVacationViewModel.ControlValidationManager.SubscribeValidation(_startDateEditor, nameof(RequestRegisterVacationPageViewModel.StartEndDateTimesValidation));
        _registerVacationViewModel.ControlValidationManager.SubscribeValidation(_endDateEditor, nameof(RequestRegisterVacationPageViewModel.StartEndDateTimesValidation));
    }
    /// <summary>
    /// Copies the current control state into the view model just before submission. Start, end and
    /// deadline use .Value, so each picker must hold a date here; a null one throws
    /// InvalidOperationException. Department and group ids are read from the selected items of the
    /// two controllers.
    /// </summary>
    private void BindViewToModel()
    {
        _registerVacationViewModel.StartDate = _startDateEditor.DateTime.Value;
        _registerVacationViewModel.EndDate = _endDateEditor.DateTime.Value;
        // The deadline is written even when the deadline switch is off; IsResponseDeadlineEnabled
        // is tracked separately in DeadlineSwitchChanged.
        _registerVacationViewModel.ResponseDeadline = _deadlineDateTimePicker.DateTime.Value;
        _registerVacationViewModel.SelectedInstitution = _institutionEditor.SelectedItem as InstitutionViewModel;
        _registerVacationViewModel.SelectedDepartmentIds = _departmentEditorController.GetSelectedItem<TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department.FilteringDepartmentViewModel>().Select(department => department.DepartmentId).ToArray();
        _registerVacationViewModel.SelectedGroupIds = _groupEditorController.GetSelectedItem<TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group.FilteringGroupViewModel>().Select(x => x.GroupId).ToArray();
        _registerVacationViewModel.EventTitle = _etTitle.Text;
        _registerVacationViewModel.IsPresenceTimesRequired = _timeRequiredSwitch.Checked;
        _registerVacationViewModel.NoteToGuardians = _descriptionEditor.EditText.Text;
    }
    /// <summary>
    /// Labels, hints and headings come from static text properties on the view-model classes, so
    /// they do not depend on the loaded model state.
    /// </summary>
    private void SetStaticTexts()
    {
        _etTitle.Hint = RequestRegisterVacationPageViewModel.CalendarTitleHint;
        // The hint colour is resolved through the MAUI platform application context rather than
        // through this activity's Resources.
        _etTitle.SetHintTextColor(Microsoft.Maui.ApplicationModel.Platform.AppContext.Resources.GetColor(Resource.Color.aula_gray03));
        _tvTitle.Text = RequestRegisterVacationPageViewModel.TitleText;
        _institutionLabel.Text = RequestRegisterVacationPageViewModel.InstitutionTitleText;
        _departmentLabel.Text = RequestRegisterVacationPageViewModel.DepartmentTitleText;
        _groupLabel.Text = RequestRegisterVacationPageViewModel.GroupTitleText;
        _startDateLbl.Text = RequestRegisterVacationPageViewModel.StartDateTitleText;
        _endDateLbl.Text = RequestRegisterVacationPageViewModel.EndDateTitleText;
        _timeRequiredLabel.Text = RequestRegisterVacationPageViewModel.TimeRequiredTitleText;
        _descriptionLabel.Text = RequestRegisterVacationPageViewModel.DescriptionTitleText;
        _descriptionEditor.Hint = RequestRegisterVacationPageViewModel.DescriptionEditorPlaceHolderText;
        _registerVacationText.Text = RequestRegisterVacationPageViewModel.PageMainText;
        _deadlineTitleTextView.Text = RequestRegisterVacationBaseViewModel.DeadlineTitleLabel;
        _deadlineLabel.Text = RequestRegisterVacationBaseViewModel.DeadlineLabelText;
    }
    private void BindViews()
    {
        _institutionLayout = FindViewById<ViewGroup>(Resource.Id.institutionLayout);
        _institutionEditor = FindViewById<AulaSelectionEditor>(Resource.Id.institutionEditor);
        _institutionLabel = FindViewById<TextView>(Resource.Id.institutionTitle);
        _departmentLayout = FindViewById<ViewGroup>(Resource.Id.departmentLayout);
        _departmentEditor = FindViewById<MultipleAulaSelectionEditor>(Resource.Id.deparmentEditor);
        _departmentLabel = FindViewById<TextView>(Resource.Id.departmentTitle);
        _groupLayout = FindViewById<ViewGroup>(Resource.Id.groupLayout);
        _groupEditor = FindViewById<MultipleAulaSelectionEditor>(Resource.Id.groupEditor);
        _groupLabel = FindViewById<TextView>(Resource.Id.groupTitle);
        _deadlineSwitch = FindViewById<Switch>(Resource.Id.deadlineSwitch);
        _deadlineLabel = FindViewById<TextView>(Resource.Id.deadlineTextView);
        _etTitle = FindViewById<AulaTextView>(Resource.Id.etTitle);
        // Input type is set to capitalise the first letter of sentences in the title field.
        _etTitle.InputType = InputTypes.TextFlagCapSentences;
        _tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
        _registerVacationText = FindViewById<TextView>(Resource.Id.registerVacationText);
        _deadlineDateTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.deadlineLayout);
        _deadlineTitleTextView = FindViewById<TextView>(Resource.Id.deadlineTitle);
        _deadlineDatePickerContainerView = FindViewById<ViewGroup>(Resource.Id.deadlineDatePickerContainer);
        _progressBar = FindViewById<ViewGroup>(Resource.Id.vacationProgressBar);
        _startDateLbl = FindViewById<TextView>(Resource.Id.startDateTitle);
        _startDateEditor = FindViewById<DateTimePickerLabelEditor>(Resource.Id.startDateLayout);
        _endDateLbl = FindViewById<TextView>(Resource.Id.endDateTitle);
        _endDateEditor = FindViewById<DateTimePickerLabelEditor>(Resource.Id.endDateLayout);
        _createBtn = FindViewById<ImageView>(Resource.Id.createBtn);
        _createBtn.ContentDescription = RequestRegisterVacationPageViewModel.AccessCreateBtnText;
        _createBtn.Click += OnCreateClicked;
        _startDateEditor.PickerType = DateTimePickerType.Date;
        _endDateEditor.PickerType = DateTimePickerType.Date;
        _timeRequiredSwitch = FindViewById<Switch>(Resource.Id.timeRequiredSwitch);
        _timeRequiredLabel = FindViewById<TextView>(Resource.Id.timeRequiredLabel);
        _timeRequiredContainerView = FindViewById<ViewGroup>(Resource.Id.timeRequiredContainer);
        _descriptionEditor = FindViewById<AndroidAulaEditor>(Resource.Id.descriptionLayout);
        _descriptionLabel = FindViewById<TextView>(Resource.Id.descriptionLabel);
        // Both pickers start with now as their minimum; BindDataToControls replaces these with the
        // model's start date once loading finishes.
        _startDateEditor.MinimumDate = _endDateEditor.MinimumDate = DateTime.Now;
        // Links the start picker to the end picker with a Smaller constraint, mirroring the
        // Greater constraint given to the end picker below.
        _startDateEditor.RelatedDatePickerParams = new RelatedDatePickerParams[1]
        {
            new()
            {
                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
                RelatedDatePicker = _endDateEditor
            }
        };
        _startDateEditor.OnDateTimeChanged += OnStartTimeChanged;
        _endDateEditor.RelatedDatePickerParams = new RelatedDatePickerParams[1]
        {
            new()
            {
                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                RelatedDatePicker = _startDateEditor
            }
        };
        // The deadline picker must be Smaller than the start picker, with a difference of 1440
        // minutes, which is one day. This matches UpdateMaximumResponseDeadlineDate, which caps
        // the deadline at the day before the start.
        _deadlineDateTimePicker.RelatedDatePickerParams = new RelatedDatePickerParams[1] {
            new()
            {
                RelatedDatePicker = _startDateEditor,
                MinuteDifference = 1440,
                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller
            },
         };
        // This assignment replaces the array set on the start picker above. After BindViews, the
        // start picker's only related picker is the deadline picker, with a Greater constraint and
        // a one-day difference.
        _startDateEditor.RelatedDatePickerParams = new RelatedDatePickerParams[1] {
            new()
            {
                RelatedDatePicker = _deadlineDateTimePicker,
                MinuteDifference = 1440,
                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater
            },
        };
        _deadlineSwitch.CheckedChange += DeadlineSwitchChanged;
        _deadlineDateTimePicker.TextChanged += DeadlineDateTimeChanged;
        // Each multi-selection editor is attached to a fresh controller. Sources and selections
        // are later set through these controllers, not through the editors.
        _groupEditorController = new MultipleAulaSelectionEditorViewModel();
        _groupEditor.SetupControl(_groupEditorController);
        _departmentEditorController = new MultipleAulaSelectionEditorViewModel();
        _departmentEditor.SetupControl(_departmentEditorController);
        _startEndDateTimesValidationView = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.startEndDateTimesValidationView);
    }
    /// <summary>
    /// Shows the progress overlay, copies view values into the model and submits. The activity
    /// closes only when RequestVacation returns true. The finally block hides the overlay even when
    /// binding throws or the request fails.
    /// </summary>
    private async void OnCreateClicked(object sender, EventArgs e)
    {
        _progressBar.Visibility = ViewStates.Visible;
        try
        {
            BindViewToModel();
            if (await _registerVacationViewModel.RequestVacation())
            {
                Finish();
            }
        }
        finally
        {
            _progressBar.Visibility = ViewStates.Gone;
        }
    }

    /// <summary>
    /// The action bar title is turned off so that the custom toolbarText view carries the page
    /// title. Its content description is the lower-cased title.
    /// </summary>
    private void CreateToolbar()
    {
        var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        SetSupportActionBar(toolbar);
        SupportActionBar!.SetDisplayShowTitleEnabled(false);
        var toolbarText = FindViewById<TextView>(Resource.Id.toolbarText);
        toolbarText.Text = RequestRegisterVacationPageViewModel.PageTitle;
        toolbarText.ContentDescription = RequestRegisterVacationPageViewModel.PageTitle.ToLower();
        toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.request_vacation_toolbar_background, Theme));
        toolbarText.SetTextColor(Resources.GetColor(Resource.Color.aula_black01, Theme));
    }

    /// <summary>
    /// Stores only the date part of the picked value; when the picker has no value,
    /// ResponseDeadline becomes null.
    /// </summary>
    private void DeadlineDateTimeChanged(object sender, EventArgs e)
    {
        _registerVacationViewModel.ResponseDeadline = _deadlineDateTimePicker.DateTime?.Date;
    }
    /// <summary>
    /// Keeps the model flag and the visibility of the deadline picker container in step with the
    /// switch.
    /// </summary>
    private void DeadlineSwitchChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
    {
        _registerVacationViewModel.IsResponseDeadlineEnabled = _deadlineSwitch.Checked;
        _deadlineDatePickerContainerView.Visibility = _registerVacationViewModel.IsResponseDeadlineEnabled ? ViewStates.Visible : ViewStates.Gone;
    }
    private void OnStartTimeChanged()
    {
        UpdateMaximumResponseDeadlineDate();
    }
    /// <summary>
    /// Worked example: a start date of day D at any time gives a maximum deadline of D−1 at
    /// midnight. With no start date, the cap becomes DateTime.MaxValue, so there is no upper limit.
    /// This method runs on every start change via OnStartTimeChanged and once during initial
    /// binding.
    /// </summary>
    private void UpdateMaximumResponseDeadlineDate()
    {
        _deadlineDateTimePicker.MaximumDate = _startDateEditor.DateTime?.Date.AddDays(-1) ?? DateTime.MaxValue;
    }
    /// <summary>
    /// Tells the model about the new institution and turns the time-required switch off. It then
    /// rebuilds the department and group editors from the model's new sources. The work is
    /// synchronous, so a completed task is returned to satisfy the editor's event signature.
    /// </summary>
    private Task OnInstitutionChanged(ISelection selectedItem)
    {
        _registerVacationViewModel.SelectInstitution(_institutionEditor.SelectedItem as InstitutionViewModel);
        _timeRequiredSwitch.Checked = false;
        BindDepartment();
        BindGroup();
        return Task.CompletedTask;
    }
    /// <summary>
    /// Loads department options and the model's selected departments, and updates the visibility of
    /// both department and group editors. It also replaces the group source, so group selection
    /// must be reapplied afterwards by BindGroup.
    /// </summary>
    private void BindDepartment()
    {
        _departmentEditorController.SetSource(_registerVacationViewModel.DepartmentsSource);
        _departmentEditorController.SetSelected(_registerVacationViewModel.SelectedDepartments, false);
        _departmentLayout.Visibility = _registerVacationViewModel.ShouldShowDepartmentEditor ? ViewStates.Visible : ViewStates.Gone;
        _groupLayout.Visibility = _registerVacationViewModel.ShouldShowGroupEditor ? ViewStates.Visible : ViewStates.Gone;
        _groupEditorController.SetSource(_registerVacationViewModel.GroupsSource);
    }
    private void BindGroup()
    {
        _groupEditorController.SetSelected(_registerVacationViewModel.SelectedGroups, false);
    }
    /// <summary>
    /// Sends the chosen department ids to the model, then refreshes group visibility, the group
    /// source and the group selection. Groups shown always follow the latest department choice.
    /// </summary>
    private void OnDepartmentChanged(IControlWithText[] controls)
    {
        _registerVacationViewModel.SelectDepartments(_departmentEditorController.GetSelectedItem<TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department.FilteringDepartmentViewModel>().Select(department => department.DepartmentId).ToArray());
        _groupLayout.Visibility = _registerVacationViewModel.ShouldShowGroupEditor ? ViewStates.Visible : ViewStates.Gone;
        _groupEditorController.SetSource(_registerVacationViewModel.GroupsSource);
        _groupEditorController.SetSelected(_registerVacationViewModel.SelectedGroups, true);
    }
    /// <summary>
    /// Pushes the selected group ids to the model each time the group selection changes.
    /// </summary>
    private void OnGroupChanged(IControlWithText[] controls)
    {
        _registerVacationViewModel.SelectGroup(_groupEditorController.GetSelectedItem<TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group.FilteringGroupViewModel>().Select(x => x.GroupId).ToArray());
    }
    #endregion

    #region Implementations

    /// <summary>
    /// Hides the keyboard first. If the model is not dirty, the activity closes at once. Otherwise
    /// it closes only when ShowLeaveScreenWarning returns true.
    /// </summary>
    public void OnBackButtonPressed()
    {
        _stressClickHelper.Run(async () =>
        {
            AndroidKeyboardUtils.HideKeyboard(this);
            if (_registerVacationViewModel.CheckModelIsDirty() ?
                await _registerVacationViewModel.ShowLeaveScreenWarning() :
                true)
            {
                Finish();
            }
        });
    }
    #endregion
}
