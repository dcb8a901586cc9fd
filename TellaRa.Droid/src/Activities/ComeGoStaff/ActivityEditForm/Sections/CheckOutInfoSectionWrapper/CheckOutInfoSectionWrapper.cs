/*
 * Runs the check-out part of a come/go activity edit form. It finds the section's Android views,
 * fills them from the page view model's CheckOutInfo, shows only the sub-panel for the chosen
 * pick-up activity type, and copies control values back into the chosen activity. InitControls has
 * to run before BindData: it registers this object as CheckOutInfo's presenter, looks up every
 * view field and hooks the selector events, and BindData reads all of those fields. BindData loads
 * every possible activity into its own panel, subscribes validation, then selects the current
 * activity, and that selection decides which panel is visible. Type and person selections reach
 * the model as soon as they change, while times and the remark reach it only through
 * BindDataFromViewToModel.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.CustomViews.AutoCompleteSingleSelectionControl;
using TellaRa.Droid.CustomViews.Editor;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.CheckOutInfo;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

using ContentSectionWrapper = TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.ContentSectionWrapper;


namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.CheckOutInfoSectionWrapper
{
    /// <summary>
    /// Section wrapper for the check-out block of the edit form. It also implements the check-out
    /// presenter interface, and this instance is what InitControls hands to
    /// CheckOutInfo.SetPresenter.
    /// </summary>
    public class CheckOutInfoSectionWrapper : ContentSectionWrapper, IComeGoActivityEditFormCheckOutInfoPresenter
    {
        #region Private fields

        /// <summary>
        /// Looked up at activity level under ComeGoSection and exposed as ContainerView. BindData
        /// loads nothing while this view is Gone.
        /// </summary>
        private ViewGroup _containerView;
        private TextView _headerContainerLabel;
        private LinearLayout _pickUpContainerView;
        private LinearLayout _goWithContainerView;
        private LinearLayout _arrivalTimeContainerView;
        private LinearLayout _selfDecideContainerView;
        private LinearLayout _sendHomeContainerView;
        private TextView _checkOutInfoTypeLabel;
        private TextView _arrivalTimeLabel;
        private TextView _selfDecideExitFromLabel;
        private TextView _selfDecideExitToLabel;
        private TextView _sendHomeWithWhomLabel;
        private TextView _sendHomeCheckOutLabel;
        private LinearLayout _pickUpCheckOutContainer;
        private LinearLayout _goWithCheckOutContainer;
        /// <summary>
        /// Activity-type selector. Its source is PossibleActivitySource, and its change event
        /// switches which sub-panel is visible.
        /// </summary>
        private AulaSelectionEditor _checkOutInfoTypeEditor;
        /// <summary>
        /// Arrival time. Its DateTime becomes EntryTime on whichever activity is chosen when the
        /// view is written back to the model.
        /// </summary>
        private DateTimePickerLabelEditor _arrivalTimeDatePicker;
        private DateTimePickerLabelEditor _selfDecideExitFromTimePicker;
        private DateTimePickerLabelEditor _selfDecideExitToTimePicker;
        /// <summary>
        /// The send-home, pickup and go-home-with exit pickers are linked to one another through
        /// RelatedDatePickerParams in the Init* methods.
        /// </summary>
        private DateTimePickerLabelEditor _sendHomeWithCheckOutEditor;
        private LinearLayout _pickUpTypeContainerView;
        private TextView _pickupCheckOutLabel;
        private TextView _pickupByWhomLabel;
        private LinearLayout _pickUpByWhoContainerView;
        private DateTimePickerLabelEditor _pickupCheckOutTimePicker;
        /// <summary>
        /// Pickup-person selector. Its SelectedValue is cast to IControlWithText whenever it is
        /// written to the model.
        /// </summary>
        private AutoCompleteSingleSelectionControl _pickupByWhomWithSelector;
        private TextView _goWithCheckOutlabel;
        private TextView _goHomeWithWhomLabel;
        private DateTimePickerLabelEditor _goHomeWithCheckOutEditor;
        /// <summary>
        /// Go-home-with person selector. Its SelectedValue is cast to ProfileRecipientViewModel
        /// whenever it is written to the model.
        /// </summary>
        private AutoCompleteSingleSelectionControl _goHomeWithWhoEditor;
        private LinearLayout _remarkContainerView;
        private TextView _remarkLabel;
        private AndroidAulaEditor _remarkEditor;

        /// <summary>
        /// Application-level context. It is used only to resolve primaryTextColor against its theme
        /// when dimming disabled time pickers.
        /// </summary>
        private Context _context => Android.App.Application.Context;
        #endregion

        #region Initialization

        /// <summary>
        /// Read through Activity.PageViewModel.EditableData on every access rather than cached, so
        /// it always reflects the object EditableData holds at that moment.
        /// </summary>
        public ComeGoActivityEditFormCheckOutInfo CheckOutInfo => Activity.PageViewModel.EditableData.CheckOutInfo;

        public CheckOutInfoSectionWrapper(ComeGoActivityEditFormActivity activity)
            : base(activity)
        {
        }
        #endregion

        /// <summary>
        /// The base class reaches the container and header through these overrides. Both stay null
        /// until BindViews has run.
        /// </summary>
        public override ViewGroup ContainerView => _containerView;
        public override TextView HeaderContainerLabel => _headerContainerLabel;

        public override void InitControls()
        {
            // The order matters: SetTexts and the three event subscriptions dereference fields
            // that BindViews assigns, so moving them above BindViews would throw
            // NullReferenceException.
            base.InitControls();
            CheckOutInfo.SetPresenter(this);
            BindViews();
            SetTexts();
            _checkOutInfoTypeEditor.OnSelectedItemChange += OnActivityTypePickerChanged;
            _pickupByWhomWithSelector.OnSelectionChanged += OnComeGoPickUpNamePickerChanged;
            _goHomeWithWhoEditor.OnSelectionChanged += OnGoHomeWithNamePickerChanged;
        }

        /// <summary>
        /// Reads the editor's SelectedItem, cast to BaseActivityTypeViewModel, instead of the
        /// selectedItem argument. The model learns the new type before the panels are switched.
        /// Placeholders are refreshed last, so a newly shown picker with no time shows placeholder
        /// text. The work is synchronous, so a completed task is returned.
        /// </summary>
        private Task OnActivityTypePickerChanged(ISelection selectedItem)
        {
            var selectedPickingActivity = _checkOutInfoTypeEditor.SelectedItem as BaseActivityTypeViewModel;

            // Only the ActivityType value is passed to the model, not the selected view model
            // itself.
            CheckOutInfo.SetPickingActivity(selectedPickingActivity.ActivityType);
            // ActivityType is nullable and is read with .Value, so a selected item without a type
            // would throw InvalidOperationException here.
            SetVisibilityByChosenActivityType(selectedPickingActivity.ActivityType.Value);

            SetSelectLabelOnPicker();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each of the six time pickers that holds no DateTime gets the shared placeholder text,
        /// and pickers that hold a time keep their text. It runs after every type change and at the
        /// end of BindData.
        /// </summary>
        private void SetSelectLabelOnPicker()
        {
            if (!_pickupCheckOutTimePicker.DateTime.HasValue)
                _pickupCheckOutTimePicker.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;

            if (!_goHomeWithCheckOutEditor.DateTime.HasValue)
                _goHomeWithCheckOutEditor.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;

            if (!_sendHomeWithCheckOutEditor.DateTime.HasValue)
                _sendHomeWithCheckOutEditor.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;

            if (!_selfDecideExitToTimePicker.DateTime.HasValue)
                _selfDecideExitToTimePicker.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;

            if (!_selfDecideExitFromTimePicker.DateTime.HasValue)
                _selfDecideExitFromTimePicker.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;

            if (!_arrivalTimeDatePicker.DateTime.HasValue)
                _arrivalTimeDatePicker.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;
        }

        /// <summary>
        /// Writes the chosen person into the model at once, but only while the current
        /// PickingActivity is a go-home-with activity; under any other type the change is not
        /// stored here. The direct cast lets null through and throws InvalidCastException for a
        /// value of any other type.
        /// </summary>
        private void OnGoHomeWithNamePickerChanged(object sender, EventArgs e)
        {
            var selectedPickingActivity = CheckOutInfo.PickingActivity as ParentsTimeDetailActivityTypeGoHomeWithViewModel;
            if (selectedPickingActivity != null)
                selectedPickingActivity.GoHomeWithChild = (ProfileRecipientViewModel)_goHomeWithWhoEditor.SelectedValue;
        }

        /// <summary>
        /// Same pattern for the pickup person. The model is updated only while the current activity
        /// is the picked-up-by type.
        /// </summary>
        private void OnComeGoPickUpNamePickerChanged(object sender, EventArgs e)
        {
            var selectedPickingActivity = CheckOutInfo.PickingActivity as ParentsTimeDetailActivityTypePickedUpByViewModel;
            if (selectedPickingActivity != null)
                selectedPickingActivity.PickupName = (IControlWithText)_pickupByWhomWithSelector.SelectedValue;
        }

        /// <summary>
        /// Fills the fixed labels from view-model string constants. The pickup and go-home-with
        /// person labels share one text, and the go-with and send-home checkout labels share
        /// another. Accessibility data is set afterwards so it applies to labels that already hold
        /// their texts.
        /// </summary>
        private void SetTexts()
        {
            _headerContainerLabel.Text = ComeGoActivityEditFormCheckOutInfo.SECTION_TITLE;
            _checkOutInfoTypeLabel.Text = ParentsTimeDetailViewModel.TEXT_ACTIVITY_PICKER_LABEL;
            _pickupByWhomLabel.Text = ParentsTimeDetailViewModel.TEXT_ACCOMPANY_PICKUP_LABEL;
            _pickupCheckOutLabel.Text = PresenceDayScheduleViewModel.TEXT_TIMES_DEPARTURE_LABEL;
            _sendHomeCheckOutLabel.Text = PresenceDayScheduleViewModel.TEXT_TIMES_SEND_HOME;
            _selfDecideExitFromLabel.Text = PresenceDayScheduleViewModel.TEXT_TIMES_DEPARTURE_FROM_LABEL;
            _selfDecideExitToLabel.Text = PresenceDayScheduleViewModel.TEXT_TIMES_DEPARTURE_TO_LABEL;
            // SetVisibilityByChosenActivityType overwrites this text with the activity type's
            // friendly name in upper case.
            _goHomeWithWhomLabel.Text = ParentsTimeDetailViewModel.TEXT_ACCOMPANY_PICKUP_LABEL;
            _goWithCheckOutlabel.Text = PresenceDayScheduleViewModel.TEXT_TIMES_SEND_HOME;
            _arrivalTimeLabel.Text = ComeGoActivityEditFormCheckOutInfo.ARRIVAL_TIME_TITLE;
            _remarkLabel.Text = ComeGoActivityEditFormCheckOutInfo.DAILY_REMARK;
            SetAccessibility();
        }

        /// <summary>
        /// Gives screen readers a description for the header and selected labels; the header uses a
        /// lower-cased copy of its title. LabelFor ties the remark and pickup-person labels to
        /// their input fields by view id, which requires those inner views to exist and carry ids.
        /// </summary>
        private void SetAccessibility()
        {
            _headerContainerLabel.ContentDescription = ComeGoActivityEditFormCheckOutInfo.SECTION_TITLE.ToLower();
            _checkOutInfoTypeLabel.ContentDescription = ParentsTimeDetailViewModel.TEXT_ACTIVITY_PICKER_LABEL_ACCESSBILITY;
            _pickupByWhomLabel.ContentDescription = ParentsTimeDetailViewModel.TEXT_ACCOMPANY_PICKUP_LABEL_ACCESSBILITY;
            _goHomeWithWhomLabel.ContentDescription = ParentsTimeDetailViewModel.TEXT_ACCOMPANY_PICKUP_LABEL_ACCESSBILITY;
            _arrivalTimeLabel.ContentDescription = ComeGoActivityEditFormCheckOutInfo.ARRIVAL_TIME_TITLE;
            _remarkLabel.ContentDescription = ComeGoActivityEditFormCheckOutInfo.DAILY_REMARK;
            // Uses the Id of the remark editor's inner EditText, so the label announces the actual
            // text field rather than its wrapper.
            _remarkLabel.LabelFor = _remarkEditor.EditText.Id;
            _pickupByWhomLabel.LabelFor = _pickupByWhomWithSelector.AutoCompleteTextField.Id;
        }

        /// <summary>
        /// Every lookup resolves against the whole activity layout, not inside ContainerView. The
        /// header and container use Activity directly, and the rest use the local helper, which
        /// also delegates to Activity. An id missing from the layout leaves its field null.
        /// </summary>
        private void BindViews()
        {
            _containerView = Activity.FindViewById<ViewGroup>(Resource.Id.ComeGoSection);
            _headerContainerLabel = Activity.FindViewById<TextView>(Resource.Id.SectionHeaderLabelView);

            _checkOutInfoTypeLabel = FindViewById<TextView>(Resource.Id.CheckOutInfoTypeLabel);
            _checkOutInfoTypeEditor = FindViewById<AulaSelectionEditor>(Resource.Id.CheckOutInfoTypeEditor);

            _pickUpContainerView = FindViewById<LinearLayout>(Resource.Id.PickUpContainerView);
            _pickUpCheckOutContainer = FindViewById<LinearLayout>(Resource.Id.PickUpCheckOutContainer);

            _goWithContainerView = FindViewById<LinearLayout>(Resource.Id.GoWithContainerView);
            _goWithCheckOutContainer = FindViewById<LinearLayout>(Resource.Id.GoWithCheckOutContainer);

            _arrivalTimeContainerView = FindViewById<LinearLayout>(Resource.Id.ArrivalTimeContainerView);

            _selfDecideContainerView = FindViewById<LinearLayout>(Resource.Id.SelfDecideContainerView);

            _sendHomeContainerView = FindViewById<LinearLayout>(Resource.Id.SendHomeContainerView);
            _remarkContainerView = FindViewById<LinearLayout>(Resource.Id.RemarkContainerView);

            _pickUpTypeContainerView = FindViewById<LinearLayout>(Resource.Id.PickUpTypeContainerView);
            _pickupCheckOutLabel = FindViewById<TextView>(Resource.Id.PickupCheckOutLabel);
            _pickupByWhomLabel = FindViewById<TextView>(Resource.Id.PickupByWhomLabel);
            _pickUpByWhoContainerView = FindViewById<LinearLayout>(Resource.Id.PickUpByWhoContainerView);
            _pickupCheckOutTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.PickupCheckOutTimePicker);
            _pickupByWhomWithSelector = FindViewById<AutoCompleteSingleSelectionControl>(Resource.Id.PickupByWhomWithSelector);

            _goWithCheckOutlabel = FindViewById<TextView>(Resource.Id.GoWithCheckOutlabel);
            _goHomeWithWhomLabel = FindViewById<TextView>(Resource.Id.GoHomeWithWhomLabel);
            _goHomeWithCheckOutEditor = FindViewById<DateTimePickerLabelEditor>(Resource.Id.GoHomeWithCheckoutEditor);
            _goHomeWithWhoEditor = FindViewById<AutoCompleteSingleSelectionControl>(Resource.Id.GoHomeWithWhoEditor);

            _arrivalTimeLabel = FindViewById<TextView>(Resource.Id.ArrivalTimeLabel);
            _arrivalTimeDatePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.ArrivalTimeDatePicker);

            _selfDecideExitFromLabel = FindViewById<TextView>(Resource.Id.SelfDecideExitFromLabel);
            _selfDecideExitToLabel = FindViewById<TextView>(Resource.Id.SelfDecideExitToLabel);
            _selfDecideExitFromTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.SelfDecideExitFromTimePicker);
            _selfDecideExitToTimePicker = FindViewById<DateTimePickerLabelEditor>(Resource.Id.SelfDecideExitToTimePicker);

            _sendHomeWithWhomLabel = FindViewById<TextView>(Resource.Id.SendHomeWithWhomLabel);
            _sendHomeCheckOutLabel = FindViewById<TextView>(Resource.Id.SendHomeCheckOutLabel);
            _sendHomeWithCheckOutEditor = FindViewById<DateTimePickerLabelEditor>(Resource.Id.SendHomeWithCheckoutEditor);

            _remarkLabel = FindViewById<TextView>(Resource.Id.RemarkLabel);
            _remarkEditor = FindViewById<AndroidAulaEditor>(Resource.Id.RemarkEditor);
        }

        /// <summary>
        /// Calls base first, then returns early while the section is hidden. In that case no picker
        /// is configured and no validation is subscribed.
        /// </summary>
        public override void BindData()
        {
            base.BindData();

            if (ContainerView.Visibility == ViewStates.Gone)
                return;

            // Configures picker types, time ranges, picker links and recipient sources before any
            // value is assigned in the loop below.
            InitSendHomeSection();
            InitSelfDeciderSection();
            InitGoHomeWithSection();
            InitPickupTypeSection();
            InitArrivalTimeSection();
            InitRemarkSection();

            // Visits every possible activity, not only the selected one, so each type's panel
            // holds its data even while hidden and is ready when the user switches type. Each
            // activity receives the section's four disable and hide flags.
            foreach (var activity in CheckOutInfo.PossibleActivitySource)
            {
                var pickedUpActivity = activity as ParentsTimeDetailActivityTypePickedUpByViewModel;

                if (pickedUpActivity != null)
                {
                    pickedUpActivity.DisablePickUpTime = CheckOutInfo.DisablePickUpTime;
                    pickedUpActivity.DisablePickUpType = CheckOutInfo.DisablePickUpType;
                    pickedUpActivity.HidePickUpTime = CheckOutInfo.HidePickUpTime;
                    pickedUpActivity.HidePickUpType = CheckOutInfo.HidePickUpType;

                    // Preselects the stored pickup person in the selector.
                    _pickupByWhomWithSelector.SelectedValue = pickedUpActivity.PickupName;
                    // A default or local-only exit time is not shown. For example,
                    // IsDefaultExitTime true clears DateTime and shows the placeholder, and only
                    // when both flags are false is ExitTime placed in the picker.
                    if (pickedUpActivity.IsDefaultExitTime || pickedUpActivity.ExitTimeIsLocal)
                    {
                        _pickupCheckOutTimePicker.DateTime = null;
                        _pickupCheckOutTimePicker.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;
                    }
                    else _pickupCheckOutTimePicker.DateTime = pickedUpActivity.ExitTime;

                    // Ties the pickup picker to the IsExitTimeAfterEntryTime rule, and its errors
                    // appear in the PickupCheckoutError layout.
                    pickedUpActivity.ControlValidationManager.SubscribeValidation(_pickupCheckOutTimePicker, $"{nameof(pickedUpActivity.IsExitTimeAfterEntryTime)}");
                    _pickupCheckOutTimePicker.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.PickupCheckoutError));
                }


                var goHomeWithActivity = activity as ParentsTimeDetailActivityTypeGoHomeWithViewModel;

                if (goHomeWithActivity != null)
                {
                    goHomeWithActivity.DisablePickUpTime = CheckOutInfo.DisablePickUpTime;
                    goHomeWithActivity.DisablePickUpType = CheckOutInfo.DisablePickUpType;
                    goHomeWithActivity.HidePickUpTime = CheckOutInfo.HidePickUpTime;
                    goHomeWithActivity.HidePickUpType = CheckOutInfo.HidePickUpType;

                    // Preselects the stored companion in the go-home-with selector.
                    _goHomeWithWhoEditor.SelectedValue = goHomeWithActivity.GoHomeWithChild;
                    if (goHomeWithActivity.IsDefaultExitTime || goHomeWithActivity.ExitTimeIsLocal)
                    {
                        _goHomeWithCheckOutEditor.DateTime = null;
                        _goHomeWithCheckOutEditor.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;
                    }
                    else _goHomeWithCheckOutEditor.DateTime = goHomeWithActivity.ExitTime;

                    // Go-home-with has two rules: the companion itself through GoHomeWithChild,
                    // and exit after entry. Each control shows its errors in its own layout.
                    goHomeWithActivity.ControlValidationManager.SubscribeValidation(_goHomeWithWhoEditor, $"{nameof(goHomeWithActivity.GoHomeWithChild)}");
                    goHomeWithActivity.ControlValidationManager.SubscribeValidation(_goHomeWithCheckOutEditor, $"{nameof(goHomeWithActivity.IsExitTimeAfterEntryTime)}");

                    var container = FindViewById<AulaValidationErrorTextLayout>(Resource.Id.GoHomeWithByError);
                    _goHomeWithWhoEditor.SetupValidation(container);
                    _goHomeWithCheckOutEditor.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.GoHomeWithCheckoutError));

                    // Asks Android to redraw the person error layout after validation has been
                    // attached to it.
                    container.Invalidate();
                }


                var sendHomeActivity = activity as ParentsTimeDetailActivityTypeSendHomeViewModel;

                if (sendHomeActivity != null)
                {
                    sendHomeActivity.DisablePickUpTime = CheckOutInfo.DisablePickUpTime;
                    sendHomeActivity.DisablePickUpType = CheckOutInfo.DisablePickUpType;
                    sendHomeActivity.HidePickUpTime = CheckOutInfo.HidePickUpTime;
                    sendHomeActivity.HidePickUpType = CheckOutInfo.HidePickUpType;

                    // Same default-or-local rule as the pickup branch, applied to the send-home
                    // picker.
                    if (sendHomeActivity.IsDefaultExitTime || sendHomeActivity.ExitTimeIsLocal)
                    {
                        _sendHomeWithCheckOutEditor.DateTime = null;
                        _sendHomeWithCheckOutEditor.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;
                    }
                    else _sendHomeWithCheckOutEditor.DateTime = sendHomeActivity.ExitTime;

                    // The send-home picker is subscribed to both ExitTime and the after-entry
                    // rule, and both report to the single SendHomeWithCheckoutError layout.
                    sendHomeActivity.ControlValidationManager.SubscribeValidation(_sendHomeWithCheckOutEditor, $"{nameof(sendHomeActivity.ExitTime)}");
                    sendHomeActivity.ControlValidationManager.SubscribeValidation(_sendHomeWithCheckOutEditor, $"{nameof(sendHomeActivity.IsExitTimeAfterEntryTime)}");
                    _sendHomeWithCheckOutEditor.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.SendHomeWithCheckoutError));
                }

                var selfDeciderActivity = activity as ParentsTimeDetailActivityTypeSelfDeciderViewModel;

                if (selfDeciderActivity != null)
                {
                    selfDeciderActivity.DisablePickUpTime = CheckOutInfo.DisablePickUpTime;
                    selfDeciderActivity.DisablePickUpType = CheckOutInfo.DisablePickUpType;
                    selfDeciderActivity.HidePickUpTime = CheckOutInfo.HidePickUpTime;
                    selfDeciderActivity.HidePickUpType = CheckOutInfo.HidePickUpType;

                    // Self-decider uses a window from ExitStartTime to ExitEndTime. Both ends are
                    // cleared together, and both receive placeholder text, when the exit time is
                    // default or local.
                    if (selfDeciderActivity.IsDefaultExitTime || selfDeciderActivity.ExitTimeIsLocal)
                    {
                        _selfDecideExitToTimePicker.DateTime = null;
                        _selfDecideExitFromTimePicker.DateTime = null;
                        _selfDecideExitFromTimePicker.Text = _selfDecideExitToTimePicker.Text = ComeGoActivityEditFormPageViewModel.DATE_PICKER_PLACEHOLDER;
                    }
                    else
                    {
                        _selfDecideExitToTimePicker.DateTime = selfDeciderActivity.ExitEndTime;
                        _selfDecideExitFromTimePicker.DateTime = selfDeciderActivity.ExitStartTime;
                    }

                    // The To picker follows ExitEndTime only. The From picker follows
                    // ExitStartTime and also the after-entry rule, so an early exit is flagged on
                    // the From side.
                    selfDeciderActivity.ControlValidationManager.SubscribeValidation(_selfDecideExitToTimePicker, $"{nameof(selfDeciderActivity.ExitEndTime)}");
                    selfDeciderActivity.ControlValidationManager.SubscribeValidation(_selfDecideExitFromTimePicker, $"{nameof(selfDeciderActivity.ExitStartTime)}");
                    selfDeciderActivity.ControlValidationManager.SubscribeValidation(_selfDecideExitFromTimePicker, $"{nameof(selfDeciderActivity.IsExitTimeAfterEntryTime)}");

                    _selfDecideExitToTimePicker.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.SelfDecideExitToError));
                    _selfDecideExitFromTimePicker.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.SelfDecideExitFromError));
                }
            }

            // After the loop, the arrival time comes from InitialArrivalTime. Panels are then
            // switched for the current PickingActivity, which must be non-null with a type value.
            // The source is set before the selection so the current activity is present in the
            // list when it is selected.
            _arrivalTimeDatePicker.DateTime = CheckOutInfo.InitialArrivalTime;
            SetVisibilityByChosenActivityType(CheckOutInfo.PickingActivity.ActivityType.Value);
            _checkOutInfoTypeEditor.SetSource(CheckOutInfo.PossibleActivitySource);
            _checkOutInfoTypeEditor.SelectedItem = CheckOutInfo.PickingActivity;
            // Runs after all values are loaded, so every picker left without a DateTime shows the
            // placeholder.
            SetSelectLabelOnPicker();
            _remarkEditor.EditText.Text = CheckOutInfo.Remark;
        }

        /// <summary>
        /// Caps the remark at 250 characters and sets its hint. Disable takes priority over hide:
        /// when DisableRemark is true the editor is disabled and the container's visibility is left
        /// untouched. Only when it is false does HideRemark decide Gone or Visible.
        /// </summary>
        private void InitRemarkSection()
        {
            _remarkEditor.SetMaxCharacters(250);
            _remarkEditor.Hint = ComeGoActivityEditFormCheckOutInfo.DAILY_REMARK_PLACEHOLDER;

            if (CheckOutInfo.DisableRemark)
            {
                _remarkEditor.Enabled = false;
            }
            else _remarkContainerView.Visibility = CheckOutInfo.HideRemark ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// When submit is pressed, focus is removed from the pickup-person selector. This is the
        /// only thing this section does on submit.
        /// </summary>
        public override void OnSubmitClicked()
        {
            _pickupByWhomWithSelector.ClearFocus();
        }

        /// <summary>
        /// Starts from all four type panels Gone, then shows only the one matching activityType. A
        /// type without a case below leaves all four hidden. The go-home-with label takes the
        /// type's friendly name, upper case for display and lower case for the screen reader.
        /// </summary>
        private void SetVisibilityByChosenActivityType(ActivityTypeEnum activityType)
        {
            _pickUpContainerView.Visibility = ViewStates.Gone;
            _sendHomeContainerView.Visibility = ViewStates.Gone;
            _goWithContainerView.Visibility = ViewStates.Gone;
            _selfDecideContainerView.Visibility = ViewStates.Gone;
            _goHomeWithWhomLabel.Text = activityType.ToFriendlyString().ToUpper();
            _goHomeWithWhomLabel.ContentDescription = activityType.ToFriendlyString().ToLower();

            // The inner pickup rows follow the hide flags. HidePickUpType hides both the type row
            // and the who row.
            _pickUpCheckOutContainer.Visibility = CheckOutInfo.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
            _pickUpTypeContainerView.Visibility = CheckOutInfo.HidePickUpType ? ViewStates.Gone : ViewStates.Visible;
            _pickUpByWhoContainerView.Visibility = CheckOutInfo.HidePickUpType ? ViewStates.Gone : ViewStates.Visible;

            // Disable overrides hide. For example, with HidePickUpType and DisablePickUpType both
            // true, the type row is set Gone above and made Visible again here, and the type
            // editor can no longer be changed.
            if (CheckOutInfo.DisablePickUpType)
            {
                _pickUpTypeContainerView.Visibility = ViewStates.Visible;
                _checkOutInfoTypeEditor.Enabled = false;
            }

            switch (activityType)
            {
                // Picked-up-by: a disable flag keeps the matching row visible but read-only. The
                // person selector loses its clear button, and the time picker gets a dimmed
                // primary text color and is redrawn.
                case ActivityTypeEnum.PICKED_UP_BY:

                    _pickUpContainerView.Visibility = ViewStates.Visible;

                    if (CheckOutInfo.DisablePickUpType)
                    {
                        _pickUpByWhoContainerView.Visibility = ViewStates.Visible;
                        _pickupByWhomWithSelector.Enabled = false;
                        _pickupByWhomWithSelector.DisableClearButton = true;
                    }

                    if (CheckOutInfo.DisablePickUpTime)
                    {
                        _pickUpCheckOutContainer.Visibility = ViewStates.Visible;
                        _pickupCheckOutTimePicker.Enabled = false;
                        _pickupCheckOutTimePicker.SetTextColor(Utils.ColorUtils.GetColorInDisabledMode(_context.Resources.GetColor(Resource.Color.primaryTextColor, _context.Theme)));
                        _pickupCheckOutTimePicker.Invalidate();
                    }

                    break;

                // Go-home-with: the checkout row follows HidePickUpTime unless DisablePickUpTime
                // forces it visible and disabled. This branch disables the companion selector and
                // its clear button but does not change that selector's visibility or any text
                // color.
                case ActivityTypeEnum.GO_HOME_WITH:

                    _goWithContainerView.Visibility = ViewStates.Visible;
                    _goWithCheckOutContainer.Visibility = CheckOutInfo.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
                    if (CheckOutInfo.DisablePickUpType)
                    {
                        _goHomeWithWhoEditor.Enabled = false;
                        _goHomeWithWhoEditor.DisableClearButton = true;
                    }

                    if (CheckOutInfo.DisablePickUpTime)
                    {
                        _goWithCheckOutContainer.Visibility = ViewStates.Visible;
                        _goHomeWithCheckOutEditor.Enabled = false;
                    }

                    break;

                // Self-decider: the whole panel, holding both window pickers, follows
                // HidePickUpTime. DisablePickUpTime forces it visible, then disables and dims both
                // pickers and redraws them.
                case ActivityTypeEnum.SELF_DECIDER:
                    _selfDecideContainerView.Visibility = CheckOutInfo.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
                    if (CheckOutInfo.DisablePickUpTime)
                    {
                        _selfDecideContainerView.Visibility = ViewStates.Visible;
                        _selfDecideExitFromTimePicker.Enabled = false;
                        _selfDecideExitFromTimePicker.SetTextColor(Utils.ColorUtils.GetColorInDisabledMode(_context.Resources.GetColor(Resource.Color.primaryTextColor, _context.Theme)));
                        _selfDecideExitToTimePicker.Enabled = false;
                        _selfDecideExitToTimePicker.SetTextColor(Utils.ColorUtils.GetColorInDisabledMode(_context.Resources.GetColor(Resource.Color.primaryTextColor, _context.Theme)));
                        _selfDecideExitFromTimePicker.Invalidate();
                        _selfDecideExitToTimePicker.Invalidate();
                    }
                    break;

                // Send-home: the panel ends Gone only when HidePickUpTime is true and
                // DisablePickUpTime is false. With DisablePickUpTime true it stays visible with a
                // disabled, dimmed picker.
                case ActivityTypeEnum.SEND_HOME:
                    _sendHomeContainerView.Visibility = ViewStates.Visible;

                    _sendHomeContainerView.Visibility = CheckOutInfo.HidePickUpTime ? ViewStates.Gone : ViewStates.Visible;
                    if (CheckOutInfo.DisablePickUpTime)
                    {
                        _sendHomeContainerView.Visibility = ViewStates.Visible;
                        _sendHomeWithCheckOutEditor.Enabled = false;
                        _sendHomeWithCheckOutEditor.SetTextColor(Utils.ColorUtils.GetColorInDisabledMode(_context.Resources.GetColor(Resource.Color.primaryTextColor, _context.Theme)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Arrival is time-only and bounded by CheckInOutMinTime and CheckInOutMaxTime. Disable
        /// takes priority over hide, as in the remark section: a disabled picker keeps its
        /// container's current visibility.
        /// </summary>
        private void InitArrivalTimeSection()
        {
            _arrivalTimeDatePicker.PickerType = DateTimePickerType.Time;
            _arrivalTimeDatePicker.MinimumDate = ParentsTimeDetailViewModel.CheckInOutMinTime;
            _arrivalTimeDatePicker.MaximumDate = ParentsTimeDetailViewModel.CheckInOutMaxTime;
            if (CheckOutInfo.DisableArrivalTime)
            {
                _arrivalTimeDatePicker.Enabled = false;

            }else _arrivalTimeContainerView.Visibility = CheckOutInfo.HideArrivalTime ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// The send-home picker is time-only, bounded by the shared check-in/out range, and linked
        /// to the pickup and go-home-with exit pickers with constraint Greater and MinuteDifference
        /// 0.
        /// </summary>
        private void InitSendHomeSection()
        {
            _sendHomeWithCheckOutEditor.PickerType = DateTimePickerType.Time;
            _sendHomeWithCheckOutEditor.RelatedDatePickerParams = new RelatedDatePickerParams[]
                                                                      {
                                                                          new RelatedDatePickerParams
                                                                              {
                                                                                  RelatedDatePicker = _pickupCheckOutTimePicker,
                                                                                  ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                                                                                  MinuteDifference = 0
                                                                              },
                                                                          new RelatedDatePickerParams
                                                                              {
                                                                                  RelatedDatePicker = _goHomeWithCheckOutEditor,
                                                                                  ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                                                                                  MinuteDifference = 0
                                                                              }
                                                                      };
            _sendHomeWithCheckOutEditor.MinimumDate = ParentsTimeDetailViewModel.CheckInOutMinTime;
            _sendHomeWithCheckOutEditor.MaximumDate = ParentsTimeDetailViewModel.CheckInOutMaxTime;
        }

        /// <summary>
        /// Both self-decider pickers share the time-only type and the check-in/out range. From is
        /// linked to To with constraint Smaller, and To is linked to From with constraint Greater.
        /// No MinuteDifference is set, so these links keep that property's default.
        /// </summary>
        private void InitSelfDeciderSection()
        {
            _selfDecideExitFromTimePicker.PickerType = _selfDecideExitToTimePicker.PickerType = DateTimePickerType.Time;
            _selfDecideExitFromTimePicker.MinimumDate = _selfDecideExitToTimePicker.MinimumDate = ParentsTimeDetailViewModel.CheckInOutMinTime;
            _selfDecideExitFromTimePicker.MaximumDate = _selfDecideExitToTimePicker.MaximumDate = ParentsTimeDetailViewModel.CheckInOutMaxTime;

            _selfDecideExitFromTimePicker.RelatedDatePickerParams = new RelatedDatePickerParams[]
                                                                        {
                                                                           new RelatedDatePickerParams
                                                                                {
                                                                                    RelatedDatePicker = _selfDecideExitToTimePicker,
                                                                                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
                                                                                }
                                                                        };

            _selfDecideExitToTimePicker.RelatedDatePickerParams = new RelatedDatePickerParams[]                                       
                                                                        {
                                                                            new RelatedDatePickerParams
                                                                                {
                                                                                    RelatedDatePicker = _selfDecideExitFromTimePicker,
                                                                                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                                                                                }
                                                                        };
            _selfDecideExitToTimePicker.PickerType = DateTimePickerType.Time;
        }

        /// <summary>
        /// The companion selector is fed from the first go-home-with activity in OriginalSource,
        /// not PossibleActivitySource. When there is none, the selector keeps whatever setup it
        /// already had. Free text is turned off and the minimum length is zero.
        /// </summary>
        private void InitGoHomeWithSection()
        {
            var goHomeWithActivity = CheckOutInfo.OriginalSource.OfType<ParentsTimeDetailActivityTypeGoHomeWithViewModel>()
                                                               .FirstOrDefault();
            if (goHomeWithActivity != null)
            {
                _goHomeWithWhoEditor.SetupRecipientAutoCompleteSingleSelection(goHomeWithActivity.GetRecipientData);
                _goHomeWithWhoEditor.AllowFreeText = false;
                _goHomeWithWhoEditor.MinimumLength = 0;
            }

            _goHomeWithCheckOutEditor.PickerType = DateTimePickerType.Time;
            // The go-home-with exit picker is linked to the pickup and send-home pickers with
            // constraint Greater and a zero-minute difference, mirroring the send-home links.
            _goHomeWithCheckOutEditor.RelatedDatePickerParams = new RelatedDatePickerParams[]
                                                                    {
                                                                        new RelatedDatePickerParams
                                                                            {
                                                                                RelatedDatePicker = _pickupCheckOutTimePicker,
                                                                                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                                                                                MinuteDifference = 0
                                                                            },
                                                                        new RelatedDatePickerParams
                                                                            {
                                                                                RelatedDatePicker = _sendHomeWithCheckOutEditor,
                                                                                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                                                                                MinuteDifference = 0
                                                                            }
                                                                    };
            _goHomeWithCheckOutEditor.MinimumDate = ParentsTimeDetailViewModel.CheckInOutMinTime;
            _goHomeWithCheckOutEditor.MaximumDate = ParentsTimeDetailViewModel.CheckInOutMaxTime;
        }

        /// <summary>
        /// The pickup exit picker is time-only and check-in/out bounded, and linked to the
        /// go-home-with and send-home pickers in the same way as the other two exit pickers.
        /// </summary>
        private void InitPickupTypeSection()
        {
            _pickupCheckOutTimePicker.PickerType = DateTimePickerType.Time;
            _pickupCheckOutTimePicker.RelatedDatePickerParams = new RelatedDatePickerParams[]
                                                                    {
                                                                        new RelatedDatePickerParams
                                                                            {
                                                                                RelatedDatePicker = _goHomeWithCheckOutEditor,
                                                                                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                                                                                MinuteDifference = 0
                                                                            },
                                                                        new RelatedDatePickerParams
                                                                            {
                                                                                RelatedDatePicker = _sendHomeWithCheckOutEditor,
                                                                                ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                                                                                MinuteDifference = 0
                                                                            }
                                                                    };
            _pickupCheckOutTimePicker.MinimumDate = ParentsTimeDetailViewModel.CheckInOutMinTime;
            _pickupCheckOutTimePicker.MaximumDate = ParentsTimeDetailViewModel.CheckInOutMaxTime;

            // Suggestions come from the first picked-up-by activity in OriginalSource. A free-text
            // model generator is passed even though AllowFreeText is then set to false.
            var pickUpByActivity = CheckOutInfo.OriginalSource.OfType<ParentsTimeDetailActivityTypePickedUpByViewModel>()
                                                               .FirstOrDefault();
            if (pickUpByActivity != null)
            {
                _pickupByWhomWithSelector.SetupRecipientAutoCompleteSingleSelection(pickUpByActivity.FindSuggestions, PresencePickupSuggestionViewModel.GenerateFreeTextModel);
                _pickupByWhomWithSelector.AllowFreeText = false;
                _pickupByWhomWithSelector.MinimumLength = 0;
            }
        }

        /// <summary>
        /// Copies control values into the current PickingActivity only. Whichever type matches
        /// receives the arrival picker as EntryTime plus its own exit fields. Pickers showing the
        /// placeholder hold no DateTime, so they write null. If no branch matches, only the remark
        /// is stored.
        /// </summary>
        public void BindDataFromViewToModel()
        {
            var pickUpByActivity = CheckOutInfo.PickingActivity as ParentsTimeDetailActivityTypePickedUpByViewModel;
            if (pickUpByActivity != null)
            {
                pickUpByActivity.PickupName = (IControlWithText)_pickupByWhomWithSelector.SelectedValue;
                pickUpByActivity.EntryTime = _arrivalTimeDatePicker.DateTime;
                pickUpByActivity.ExitTime = _pickupCheckOutTimePicker.DateTime;
            }

            var goHomeWithActivity = CheckOutInfo.PickingActivity as ParentsTimeDetailActivityTypeGoHomeWithViewModel;
            if (goHomeWithActivity != null)
            {
                goHomeWithActivity.GoHomeWithChild = (ProfileRecipientViewModel)_goHomeWithWhoEditor.SelectedValue;
                goHomeWithActivity.EntryTime = _arrivalTimeDatePicker.DateTime;
                goHomeWithActivity.ExitTime = _goHomeWithCheckOutEditor.DateTime;
            }

            var sendHomeActivity = CheckOutInfo.PickingActivity as ParentsTimeDetailActivityTypeSendHomeViewModel;
            if (sendHomeActivity != null)
            {
                sendHomeActivity.EntryTime = _arrivalTimeDatePicker.DateTime;
                sendHomeActivity.ExitTime = _sendHomeWithCheckOutEditor.DateTime;
            }

            var selfDeciderActivity = CheckOutInfo.PickingActivity as ParentsTimeDetailActivityTypeSelfDeciderViewModel;
            if (selfDeciderActivity != null)
            {
                selfDeciderActivity.EntryTime = _arrivalTimeDatePicker.DateTime;
                // Self-decider stores both window ends separately instead of a single ExitTime.
                selfDeciderActivity.ExitStartTime = _selfDecideExitFromTimePicker.DateTime;
                selfDeciderActivity.ExitEndTime = _selfDecideExitToTimePicker.DateTime;
            }
            // The remark is written back whatever the chosen activity type.
            CheckOutInfo.Remark = _remarkEditor.EditText.Text;
        }

        #region Utils

#nullable enable
        /// <summary>
        /// Thin wrapper over Activity.FindViewById, which returns null for an id that is not in the
        /// inflated layout; the nullable annotation reflects that.
        /// </summary>
        private TView? FindViewById<TView>(int id) where TView : View => Activity.FindViewById<TView>(id);
        #endregion
    }
}
