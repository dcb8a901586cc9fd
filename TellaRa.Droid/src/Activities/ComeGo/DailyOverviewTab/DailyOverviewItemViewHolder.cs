/*
 * Binds one child's daily overview row in a RecyclerView list. The constructor looks up every
 * section's views once, and BindData copies a ParentsDailyOverviewItemViewModel's texts,
 * visibility flags, editability and picker limits into them. User taps and picker changes are sent
 * back to that same view model. Each bind rewrites every section, taking both branches of its
 * colour and visibility choices, so a recycled holder keeps nothing from its previous row.
 * Handlers are attached and detached by separate public calls and read the view model stored by
 * the last BindData. Accessibility flags are set once, and content descriptions are refreshed
 * after each bind from the texts just bound.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.AulaSwitch;
using TellaRa.Droid.CustomViews.AulaTextView;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Droid.Views.AulaStatusImage;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Enums.ComeGo;
using TellaRa.ViewModels.ComeGo.ParentsDailyOverview;

namespace TellaRa.Droid.Activities.ComeGo.DailyOverviewTab
{
    /// <summary>
    /// Holds cached references to one list row's views and fills them from a
    /// ParentsDailyOverviewItemViewModel. One instance is reused for different rows, so the view
    /// fields are assigned once while the bound view model changes on each bind.
    /// </summary>
    public class DailyOverviewItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Used in two ways. It is a dp value converted to pixels for the sleep section's top and
        /// bottom padding when there are several sleep intervals, and it is one side of the padding
        /// given to the bed and thermometer title icons.
        /// </summary>
        private const int MultilineSleepIntervalVerticalPadding = 16;

        #region Views

        /// <summary>
        /// The same view that is passed to the base constructor, so it and the inherited ItemView
        /// are used interchangeably for the lookups below.
        /// </summary>
        private View _itemView;
        /// <summary>
        /// Replaced on every BindData and read by every click, switch and picker handler, so
        /// handlers should only fire once BindData has set it for the current row.
        /// </summary>
        private ParentsDailyOverviewItemViewModel _viewModel;

        // Profile
        private LinearLayout _profileItemLl;
        private AulaImageAbbreviation _profilePicture;
        private AulaStatusImage _statusImageView;
        private TextView _profileNameTv;

        // Child info
        private LinearLayout _llChildInfoContainer;

        //Closed day
        private LinearLayout _llClosedDay;
        private TextView _tvClosedDay;

        // Check-in
        private LinearLayout _llCheckInContainer;
        private TextView _tvCheckInTitle;
        /// <summary>
        /// Edits the arrival or check-in time. It is tied to the check-out picker by the
        /// constraints set in SetupCheckInAndCheckOutTimePickers.
        /// </summary>
        private DateTimePickerLabelEditor _tvCheckInTimePicker;
        private ImageView _ivCheckInArrow;

        // Sleep interval
        private LinearLayout _llSleepIntervalContainer;
        private TextView _tvSleepIntervalTitle;
        private TextView _tvSleepIntervalText;

        // Pick up type and overview comment
        private LinearLayout _llPickUpTypeAndOverviewCommentContainer;
        private LinearLayout _llPickUpTypeContainer;
        private TextView _tvPickUpTypeTitle;
        private AulaTextViewWithArrowLinearLayout _llPickUpTypeTextWithArrow;
        private LinearLayout _llOverviewCommentContainer;
        private TextView _tvOverviewCommentText;

        // Check-out and outside opening hours warning
        private LinearLayout _llCheckOutAndOutsideOpeningHoursWarningContainer;
        private TextView _tvCheckOutTitle;
        /// <summary>
        /// Shown instead of, or next to, _tvSelfDeciderTime depending on two separate view-model
        /// flags. Both views receive the same time text.
        /// </summary>
        private DateTimePickerLabelEditor _tvCheckOutTimePicker;
        /// <summary>
        /// A plain label that shows the exit time text. Tapping it opens the same pick-up editing
        /// flow as the pick-up person section.
        /// </summary>
        private TextView _tvSelfDeciderTime;
        private ImageView _ivCheckOutArrow;
        /// <summary>
        /// Captured from the check-out picker before any bind changes its colour, so the
        /// non-warning branch of BindExitOrCheckOutInfo can restore the layout's original colours
        /// on a recycled row.
        /// </summary>
        private ColorStateList _checkOutTimeDefaultTextColors;
        /// <summary>
        /// Built once from the primary colour and the colour named for the disabled state. It is
        /// reapplied on every bind where the outside-hours warning is not shown.
        /// </summary>
        private ColorStateList _selfDeciderTimeDefaultTextColors;

        // Opening hours remark
        private LinearLayout _llSpecialOpeningHoursRemark;
        private TextView _tvSpecialOpeningHoursRemarkText;

        // Pick-up person
        private LinearLayout _llPickUpPersonContainer;
        private ImageView _ivPickUpPersonIcon;
        private TextView _tvPickUpPersonTitle;
        private AulaTextViewWithArrowLinearLayout _llPickUpPersonTextWithArrow;

        // Status
        private LinearLayout _llStatusContainer;
        private TextView _tvStatusTitle;
        private TextView _tvStatusText;

        // Spare activity and activity comment
        private LinearLayout _llSpareActivityAndActivityCommentContainer;
        private LinearLayout _llSpareActivityContainer;
        private TextView _tvSpareActivityTitle;
        private AulaTextViewWithArrowLinearLayout _llSpareActivityTextWithArrow;
        private LinearLayout _llSpareActivityCommentContainer;
        private TextView _tvSpareActivityCommentText;

        // Outside opening hours warning
        private LinearLayout _llOutsideOpeningHoursWarningContainer;
        private TextView _tvOutsideOpeningHoursWarningText;

        // Sickness
        private LinearLayout _llSicknessSectionContainer;
        private TextView _tvSicknessTitle;
        private TextView _tvSicknessInfo;
        private AulaSwitch _sicknessSwitch;
        #endregion

        /// <summary>
        /// Finds every view once per holder. Later binds only write values into these cached
        /// references.
        /// </summary>
        public DailyOverviewItemViewHolder(View itemView) :
            base(itemView)
        {
            _itemView = itemView;
            _llChildInfoContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_childInfoContainer_ll);

            // Each Initialize call fills only its own section's fields. All of them must have run
            // before SetStaticAccessibility, which touches views from most sections.
            InitializeChildMetadataViews();
            InitializeClosedDayViews();
            InitializeOpeningHoursRemarkViews();
            InitializeStatusTextViews();

            // Check-in views
            InitializeCheckInViews();

            // Check-out and outside opening hours warning views
            InitializeCheckOutAndOutsideOpeningHoursWarningViews();

            // Must come after both the check-in and the check-out initialization, because each
            // picker's constraint refers to the other picker. Run earlier, it would store a null
            // related picker.
            SetupCheckInAndCheckOutTimePickers();

            InitializeSleepIntervalViews();
            InitializePickUpTypeAndOverviewCommentViews();
            InitializePickUpPersonViews();
            InitializeSpareActivityAndActivityCommentViews();
            InitializeSicknessSection();

            // Runs last so that every field it touches has been assigned. It stays out of BindData
            // because these flags do not depend on the row's data.
            SetStaticAccessibility();
        }

        private void InitializeSicknessSection()
        {
            _llSicknessSectionContainer = ItemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_sicknessSection_container_ll);
            _tvSicknessTitle = ItemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_sicknessSection_title_tv);
            _tvSicknessInfo = ItemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_sicknessSection_info_tv);
            _sicknessSwitch = ItemView.FindViewById<AulaSwitch>(Resource.Id.dailyOverviewItem_sicknessSection_switch_as);
            // Mirrors the sleep title icon pipeline, using the thermometer drawable: tinted with
            // the primary colour, resized to 24 by 24, and padded on one side by the shared
            // constant.
            var icon = AndroidX.Core.Content.ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.icn_thermometer)
                .WithTintColor(Resource.Color.colorPrimary, ItemView.Context)
                .ResizeDrawable(ItemView.Context, 24, 24)
                .SetPadding(
                    ItemView.Context,
                    0,
                    0,
                    MultilineSleepIntervalVerticalPadding,
                    0);
            // The relative variant puts the icon in the start slot, which is left of the title in
            // left-to-right layouts and right of it in right-to-left ones. Its bounds are the
            // intrinsic bounds of the resized drawable.
            _tvSicknessTitle.SetCompoundDrawablesRelativeWithIntrinsicBounds(icon, null, null, null);
        }

        /// <summary>
        /// Attaches one handler per interactive element. Only the sickness switch is guarded
        /// against double subscription. The other handlers rely on UnsetEventHandlers being called
        /// between two calls of this method, or they would run twice per event.
        /// </summary>
        public void SetEventHandlers()
        {
            // Picker change events carry no arguments, so the two save handlers read the new value
            // from the picker itself.
            _tvCheckInTimePicker.OnDateTimeChanged += OnSaveArrivalTimesClicked;
            _tvCheckOutTimePicker.OnDateTimeChanged += OnSaveExitTimeClicked;
            _tvSelfDeciderTime.Click += OnSelfDeciderTimeClicked;
            // The click is registered on the whole container, so tapping the overview comment also
            // opens the pick-up type options. BindPickupTypeData disables the container when the
            // type is not editable.
            _llPickUpTypeAndOverviewCommentContainer.Click += PickUpTypeClicked;
            _llPickUpPersonContainer.Click += PickUpPersonClicked;
            _llSpareActivityAndActivityCommentContainer.Click += SpareActivityClicked;
            // BindSicknessData has already put the switch handler back once; it is kept once.
            _sicknessSwitch.CheckedChange -= SicknessSwitchToggleHandler;
            // Removing before adding leaves exactly one subscription in both cases. With none
            // present, the removal does nothing and the add leaves one. With one present, it is
            // removed and then added again.
            _sicknessSwitch.CheckedChange += SicknessSwitchToggleHandler;
        }

        /// <summary>
        /// Removes exactly the handlers that SetEventHandlers adds. In C#, removing a handler that
        /// is not attached does nothing, so calling this twice does not fail.
        /// </summary>
        public void UnsetEventHandlers()
        {
            _tvCheckInTimePicker.OnDateTimeChanged -= OnSaveArrivalTimesClicked;
            _tvCheckOutTimePicker.OnDateTimeChanged -= OnSaveExitTimeClicked;
            _tvSelfDeciderTime.Click -= OnSelfDeciderTimeClicked;
            _llPickUpTypeAndOverviewCommentContainer.Click -= PickUpTypeClicked;
            _llPickUpPersonContainer.Click -= PickUpPersonClicked;
            _llSpareActivityAndActivityCommentContainer.Click -= SpareActivityClicked;
            _sicknessSwitch.CheckedChange -= SicknessSwitchToggleHandler;
        }

        /// <summary>
        /// Shares the pick-up editing flow with PickUpPersonClicked, so the time label and the
        /// pick-up person row lead to the same view-model call.
        /// </summary>
        private void OnSelfDeciderTimeClicked(object sender, EventArgs e)
        {
            _viewModel.EditExistingPickUpInformation();
        }

        /// <summary>
        /// Event handlers return void, so this handler is async void and the switch event returns
        /// before ToggleSickness completes. ToggleSickness takes no argument, so the switch's new
        /// checked value is not passed on.
        /// </summary>
        private async void SicknessSwitchToggleHandler(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            await _viewModel.ToggleSickness();
        }

        /// <summary>
        /// Forwards the check-in picker's current DateTime through Value, so the picker is expected
        /// to hold a value whenever it raises OnDateTimeChanged.
        /// </summary>
        private async void OnSaveArrivalTimesClicked()
        {
            await _viewModel.UpdateArrivalTime(_tvCheckInTimePicker.DateTime.Value);
        }

        /// <summary>
        /// Same pattern as the arrival handler, applied to the check-out picker, which is
        /// configured as a time-only picker.
        /// </summary>
        private async void OnSaveExitTimeClicked()
        {
            await _viewModel.UpdateExitTime(_tvCheckOutTimePicker.DateTime.Value);
        }

        /// <summary>
        /// Passes the tapped container to the view model together with the request for pick-up type
        /// options.
        /// </summary>
        private void PickUpTypeClicked(object sender, EventArgs e)
        {
            _viewModel.ShowPickUpTypeOptions(_llPickUpTypeAndOverviewCommentContainer);
        }

        private void PickUpPersonClicked(object sender, EventArgs e)
        {
            _viewModel.EditExistingPickUpInformation();
        }

        /// <summary>
        /// Passes the tapped spare-activity container to the view model, just as PickUpTypeClicked
        /// does for its own container.
        /// </summary>
        private void SpareActivityClicked(object sender, EventArgs e)
        {
            _viewModel.ShowSpareTimeActivityOptions(_llSpareActivityAndActivityCommentContainer);
        }

        /// <summary>
        /// NB! This is not supposed to be called everytime setup a viewholder.
        /// </summary>
        private void SetStaticAccessibility()
        {
            // Titles are hidden from screen readers together with their descendants. Each matching
            // value view below is exposed instead and carries a description built from view-model
            // accessibility text.
            _tvStatusTitle.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            _tvCheckInTitle.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            _tvSleepIntervalTitle.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            _tvPickUpTypeTitle.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            _tvPickUpPersonTitle.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            _tvCheckOutTitle.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            _tvSpareActivityTitle.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            // Value views are made individually important for accessibility. Their
            // ContentDescription is filled in on every bind by SetDynamicAccessibility.
            _llSpecialOpeningHoursRemark.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _tvStatusText.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _tvCheckInTimePicker.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _tvSleepIntervalText.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _llPickUpTypeTextWithArrow.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _llOverviewCommentContainer.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _llPickUpPersonTextWithArrow.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _tvCheckOutTimePicker.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _llOutsideOpeningHoursWarningContainer.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _llSpareActivityTextWithArrow.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _llSpareActivityCommentContainer.ImportantForAccessibility = ImportantForAccessibility.Yes;
        }

        private void InitializeChildMetadataViews()
        {
            _profileItemLl = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItemChildMetadata_ll);
            _profilePicture = _itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.dailyOverviewItemChildMetadata_profilePicture);
            _statusImageView = _itemView.FindViewById<AulaStatusImage>(Resource.Id.dailyOverviewItemChildMetadata_statusImage);
            _profileNameTv = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItemChildMetadata_nameTv);
        }

        private void InitializeClosedDayViews()
        {
            _llClosedDay = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_closedDayContainer_ll);
            _tvClosedDay = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_closedDayText_tv);
        }

        private void InitializeOpeningHoursRemarkViews()
        {
            _llSpecialOpeningHoursRemark = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_openingHoursRemarksContainer_ll);
            _tvSpecialOpeningHoursRemarkText = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_openingHoursRemarksText_tv);
        }

        private void InitializeStatusTextViews()
        {
            _llStatusContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_statusContainer_ll);
            _tvStatusTitle = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_statusTitle_tv);
            _tvStatusText = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_statusText_tv);
        }

        private void InitializeCheckInViews()
        {
            _llCheckInContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_checkInContainer_ll);
            _tvCheckInTitle = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_checkInTitle_tv);
            _tvCheckInTimePicker = _itemView.FindViewById<DateTimePickerLabelEditor>(Resource.Id.dailyOverviewItem_checkInTimePicker_dtp);
            _ivCheckInArrow = _itemView.FindViewById<ImageView>(Resource.Id.dailyOverviewItem_checkInArrow_iv);

            // Both pickers opt into the overridden time picker styling. The check-in dialog title
            // is a class-level value set once here, while the check-out title is reassigned on
            // every bind from the view model.
            _tvCheckInTimePicker.ShouldOverrideStylesForTimePicker = true;
            _tvCheckInTimePicker.DialogTitle = ParentsDailyOverviewItemViewModel.ArrivalDatePickerTitle;
        }

        private void InitializeCheckOutAndOutsideOpeningHoursWarningViews()
        {
            _llCheckOutAndOutsideOpeningHoursWarningContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_checkOutContainer_ll);
            _tvCheckOutTitle = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_checkOutTitle_tv);
            _tvCheckOutTimePicker = _itemView.FindViewById<DateTimePickerLabelEditor>(Resource.Id.dailyOverviewItem_checkOutTimePicker_dtp);
            _tvSelfDeciderTime = ItemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_selfDeciderTime_tv);
            _ivCheckOutArrow = _itemView.FindViewById<ImageView>(Resource.Id.dailyOverviewItem_checkOutArrow_iv);

            _tvCheckOutTimePicker.ShouldOverrideStylesForTimePicker = true;
            // Must be read here, before any bind sets a warning colour. Read later, the saved
            // default could already be the warning colour, and the restore branch would keep the
            // warning.
            _checkOutTimeDefaultTextColors = _tvCheckOutTimePicker.TextColors;
            var defaultColor = ColorUtils.GetColor(ItemView.Context, Resource.Color.colorPrimary);
            var disabledColor = ColorUtils.GetColor(ItemView.Context, Resource.Color.colorSecondarySwitchUncheck);
            // The self-decider label gets an explicit colour list rather than its layout colours.
            // The same two-colour shape is rebuilt with the warning colour in place of the primary
            // colour during a bind.
            _selfDeciderTimeDefaultTextColors = ColorUtils.GetColorList(defaultColor, disabledColor);
            _tvSelfDeciderTime.SetTextColor(_selfDeciderTimeDefaultTextColors);

            _llOutsideOpeningHoursWarningContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_timesOutsideHoursWarningContainer_ll);
            _tvOutsideOpeningHoursWarningText = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_outsideHoursWarningText_tv);
        }

        private void SetupCheckInAndCheckOutTimePickers()
        {
            // Check-in is constrained to be Smaller than check-out, and check-out Greater than
            // check-in. Both use the same view-model minute difference, so each picker applies the
            // rule from its own side.
            _tvCheckInTimePicker.RelatedDatePickerParams = new[]
            {
                new RelatedDatePickerParams
                {
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Smaller,
                    MinuteDifference = ParentsDailyOverviewItemViewModel.CheckInAndCheckOutTimeDifferenceInMinutes,
                    RelatedDatePicker = _tvCheckOutTimePicker
                }
            };

            // The chained assignment first sets both pickers to DateTime. The later assignment
            // switches only check-out to Time, so check-in ends up picking date and time while
            // check-out picks time only.
            _tvCheckInTimePicker.PickerType = _tvCheckOutTimePicker.PickerType = DateTimePickerType.DateTime;

            _tvCheckOutTimePicker.RelatedDatePickerParams = new[]
            {
                new RelatedDatePickerParams
                {
                    ConstraintRelatedToDatePicker = RelatedDatePickerConstraint.Greater,
                    MinuteDifference = ParentsDailyOverviewItemViewModel.CheckInAndCheckOutTimeDifferenceInMinutes,
                    RelatedDatePicker = _tvCheckInTimePicker
                }
            };

            _tvCheckOutTimePicker.PickerType = DateTimePickerType.Time;
        }

        private void InitializeSleepIntervalViews()
        {
            _llSleepIntervalContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_sleepIntervalContainer_ll);
            _tvSleepIntervalTitle = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_sleepIntervalTitle_tv);
            _tvSleepIntervalText = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_sleepIntervalText_tv);

            // An added spacing of 0 and a multiplier of 1.5 give the interval text one and a half
            // times its normal line height when it spans several lines.
            _tvSleepIntervalText.SetLineSpacing(0, 1.5f);
            // Loads the bed drawable, tints it with the primary colour, resizes it to 24 by 24 and
            // pads one side by the shared constant, then attaches it to the title.
            var icon = AndroidX.Core.Content.ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.icn_bed)
                .WithTintColor(Resource.Color.colorPrimary, ItemView.Context)
                .ResizeDrawable(ItemView.Context, 24, 24)
                .SetPadding(
                    ItemView.Context,
                    0,
                    0,
                    MultilineSleepIntervalVerticalPadding,
                    0);
            _tvSleepIntervalTitle.SetCompoundDrawablesRelativeWithIntrinsicBounds(icon, null, null, null);
        }

        private void InitializePickUpTypeAndOverviewCommentViews()
        {
            _llPickUpTypeAndOverviewCommentContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_pickUpAndCommentContainer_ll);
            _llPickUpTypeContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_pickUpTypeContainer_ll);
            _tvPickUpTypeTitle = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_pickUpTypeTitle_tv);
            _llPickUpTypeTextWithArrow = _itemView.FindViewById<AulaTextViewWithArrowLinearLayout>(Resource.Id.dailyOverviewItem_exitTypeText_tv);
            _llOverviewCommentContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_overviewCommentContainer_ll);
            _tvOverviewCommentText = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_overviewCommentText_tv);
        }

        private void InitializePickUpPersonViews()
        {
            _llPickUpPersonContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_pickUpPersonContainer_ll);
            _ivPickUpPersonIcon = _itemView.FindViewById<ImageView>(Resource.Id.dailyOverviewItem_pickUpPersonIcon_iv);
            _tvPickUpPersonTitle = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_pickUpPersonTitle_tv);
            _llPickUpPersonTextWithArrow = _itemView.FindViewById<AulaTextViewWithArrowLinearLayout>(Resource.Id.dailyOverviewItem_exitWhoText_tv);
        }

        private void InitializeSpareActivityAndActivityCommentViews()
        {
            _llSpareActivityAndActivityCommentContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_spareActivityAndCommentContainer_ll);
            _llSpareActivityContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_spareActivityContainer_ll);
            _tvSpareActivityTitle = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_spareActivityTitle_tv);
            _llSpareActivityTextWithArrow = _itemView.FindViewById<AulaTextViewWithArrowLinearLayout>(Resource.Id.dailyOverviewItem_spareActivityText_tv);
            _llSpareActivityCommentContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.dailyOverviewItem_spareActivityCommentContainer_ll);
            _tvSpareActivityCommentText = _itemView.FindViewById<TextView>(Resource.Id.dailyOverviewItem_spareActivityCommentText_tv);
        }

        #region BindData

        /// <summary>
        /// Stores the view model and then overwrites every section. SetDynamicAccessibility runs
        /// last because several descriptions are copied from texts that the bind methods have just
        /// set.
        /// </summary>
        public void BindData(ParentsDailyOverviewItemViewModel viewModel)
        {
            _viewModel = viewModel;

            BindClosedDayData();
            BindSpecialOpeningHoursRemarkData();
            BindChildMetadata();
            BindStatusData();
            BindArrivalOrCheckInInfo();
            BindExitOrCheckOutInfoAndOutsideOpeningHoursWarning();
            BindSleepScheduleData();
            BindPickupTypeData();
            BindPickupPersonData();
            BindSpareActivityAndActivityCommentData();
            BindSicknessData();

            SetDynamicAccessibility();
        }

        private void BindExitOrCheckOutInfoAndOutsideOpeningHoursWarning()
        {
            // This visibility covers the whole check-out area, including the warning. The inner
            // warning row has its own flag, applied in BindOutsideOfOpeningHoursWarningData.
            _llCheckOutAndOutsideOpeningHoursWarningContainer.SetVisibility(_viewModel.ShouldShowExitOrCheckOutTimeAndOutsideOpeningHoursWarningSection);
            BindExitOrCheckOutInfo();
            BindOutsideOfOpeningHoursWarningData();
        }

        private void BindExitOrCheckOutInfo()
        {
            // Unlike check-in, the dialog title depends on the row, so it is reset on every bind.
            _tvCheckOutTimePicker.DialogTitle = _viewModel.ExitDatePickerTitle;
            // The arrow follows the same editable flag that enables the picker and the label
            // below, so it appears only for times the user can change.
            _ivCheckOutArrow.SetVisibility(_viewModel.IsExitTimeEditable);
            _tvCheckOutTitle.Text = _viewModel.LeaveTimeOrCheckedOutTimeTitle;
            _tvCheckOutTimePicker.SetVisibility(_viewModel.ShouldShowExitTimePicker);
            _tvSelfDeciderTime.SetVisibility(_viewModel.ShouldShowSelfDeciderTimeLabel);
            // The range limits and their warning texts come from the view model as pairs. They are
            // set before the picker's value and display text.
            var (minDate, maxDate) = _viewModel.GetExitTimePickerMinAndMax();
            _tvCheckOutTimePicker.MinimumDate = minDate;
            _tvCheckOutTimePicker.MaximumDate = maxDate;
            var (minDateText, maxDateText) = _viewModel.GetExitTimePickerMinAndMaxWarningText();
            _tvCheckOutTimePicker.MinimumDateText = minDateText;
            _tvCheckOutTimePicker.MaximumDateText = maxDateText;
            _tvCheckOutTimePicker.DateTime = _viewModel.ExitTimeOrCheckOutTime;
            // Both views get the same text, and the two visibility flags above decide which one
            // the user sees.
            _tvCheckOutTimePicker.Text = _viewModel.CheckOutOrExitTimeText;
            _tvSelfDeciderTime.Text = _viewModel.CheckOutOrExitTimeText;

            // Both branches assign colours, so a recycled row that showed the warning goes back to
            // its saved defaults. For example, a true flag gives warning-coloured picker text and
            // a warning/disabled list for the label, while a false flag restores the two lists
            // captured during initialization.
            if (_viewModel.ShouldShowTimesOutsideOpeningHoursWarning)
            {
                var warningColor = ColorUtils.GetColor(ItemView.Context, Resource.Color.warning_color);
                var disabledColor = ColorUtils.GetColor(ItemView.Context, Resource.Color.colorSecondarySwitchUncheck);
                _tvCheckOutTimePicker.SetTextColor(warningColor);
                _tvSelfDeciderTime.SetTextColor(ColorUtils.GetColorList(warningColor, disabledColor));
            }
            else
            {
                _tvCheckOutTimePicker.SetTextColor(_checkOutTimeDefaultTextColors);
                _tvSelfDeciderTime.SetTextColor(_selfDeciderTimeDefaultTextColors);
            }

            // Enabled is set from the same flag that shows the arrow. A disabled label raises no
            // Click, so OnSelfDeciderTimeClicked only runs for editable exit times.
            _tvCheckOutTimePicker.Enabled = _viewModel.IsExitTimeEditable;
            _tvSelfDeciderTime.Enabled = _viewModel.IsExitTimeEditable;
        }

        private void BindArrivalOrCheckInInfo()
        {
            _tvCheckInTitle.Text = _viewModel.ArriveTimeOrCheckedInTimeTitle;
            _ivCheckInArrow.SetVisibility(_viewModel.IsArrivalTimeEditable);
            // The check-in container's visibility is applied after its title and arrow, but every
            // check-in field is still written, so the hidden state holds no stale values.
            _llCheckInContainer.SetVisibility(_viewModel.ShouldShowArrivalOrCheckInInfoSection);

            var (minDate, maxDate) = _viewModel.GetArrivalTimePickerMinAndMax();
            _tvCheckInTimePicker.MinimumDate = minDate;
            _tvCheckInTimePicker.MaximumDate = maxDate;
            var (minDateText, maxDateText) = _viewModel.GetArrivalTimePickerMinAndMaxWarningText();
            _tvCheckInTimePicker.MinimumDateText = minDateText;
            _tvCheckInTimePicker.MaximumDateText = maxDateText;

            // The picked DateTime and the shown text are separate view-model values. The text is
            // not derived here from the picked value.
            _tvCheckInTimePicker.DateTime = _viewModel.ArrivalTimeOrCheckInTime;
            _tvCheckInTimePicker.Text = _viewModel.CheckInOrEntryTimeText;
            _tvCheckInTimePicker.Enabled = _viewModel.IsArrivalTimeEditable;
        }

        private void BindSicknessData()
        {
            // The section and the info line follow different flags. The section can be visible
            // with the switch off, while the info text appears only when the child is currently
            // sick.
            _llSicknessSectionContainer.SetVisibility(_viewModel.ShouldShowSickSection);
            _tvSicknessInfo.SetVisibility(_viewModel.IsChildStatusSick);
            _tvSicknessTitle.Text = ParentsDailyOverviewItemViewModel.SicknessTitleText;
            _tvSicknessInfo.Text = ParentsDailyOverviewItemViewModel.SicknessInfoText;
            // Receives the toggle handler along with the bound sick state. SetEventHandlers then
            // keeps the subscription count at one.
            _sicknessSwitch.SetCheckedWithoutInvokingCheckedChangedHandler(
                _viewModel.IsChildStatusSick,
                SicknessSwitchToggleHandler);
        }

        private void BindChildMetadata()
        {
            _profilePicture.SetProfileImageOrInitials(_viewModel.ProfilePicture, false);
            _profileNameTv.Text = _viewModel.DisplayChildName;
        }

        private void BindSpecialOpeningHoursRemarkData()
        {
            _llSpecialOpeningHoursRemark.SetVisibility(_viewModel.ShouldShowOpeningHoursRemark);
            // The remark is rendered from HTML at 13 sp. The resulting Text also becomes the
            // container's content description in SetDynamicAccessibility.
            _tvSpecialOpeningHoursRemarkText.SetHtmlText(textSizeInSp: 13, source: _viewModel.OpeningHoursRemarksText);
        }

        private void BindStatusData()
        {
            _llStatusContainer.SetVisibility(_viewModel.ShouldShowChildStatus);
            // SetImage receives both status and location symbol. Visibility is decided separately
            // below and overrides whatever a previous row left.
            _statusImageView.SetImage(_viewModel.Status, _viewModel.LocationSymbol);
            _tvStatusTitle.Text = ParentsDailyOverviewItemViewModel.StatusTitle;
            _tvStatusText.Text = _viewModel.StatusText;

            // For example, a Sick status with a null or empty LocationSymbol hides the image. A
            // Sick status with a non-empty symbol, or any other status, shows it.
            var noStatusButUnhealthy = _viewModel.Status == PresenceStatusEnum.Sick
                                       && string.IsNullOrEmpty(_viewModel.LocationSymbol);
            _statusImageView.SetVisibility(!noStatusButUnhealthy);
        }

        private void BindOutsideOfOpeningHoursWarningData()
        {
            // This row follows the same flag that switches the check-out time to warning colours,
            // so the warning line and the coloured time change together.
            _llOutsideOpeningHoursWarningContainer.SetVisibility(_viewModel.ShouldShowTimesOutsideOpeningHoursWarning);
            _tvOutsideOpeningHoursWarningText.Text = ParentsDailyOverviewItemViewModel.TimesOutsideOpeningHoursWarningText;
        }

        private void BindSleepScheduleData()
        {
            _llSleepIntervalContainer.SetVisibility(_viewModel.ShouldShowSleepIntervals);
            // For example, with several intervals the container gets 16 dp, converted to pixels,
            // above and below, plus Top gravity. With one interval or none, it gets 0 padding and
            // is centred vertically.
            var verticalPadding = MeasureUnitUtils.ConvertDpToPixels(_viewModel.HasMultipleSleepIntervals ? MultilineSleepIntervalVerticalPadding : 0); // Not using dimens because this needs to be converted to pixels
            _llSleepIntervalContainer.SetPadding(0, verticalPadding, 0, verticalPadding);
            _llSleepIntervalContainer.SetGravity(_viewModel.HasMultipleSleepIntervals ? GravityFlags.Top : GravityFlags.CenterVertical);
            _tvSleepIntervalTitle.Text = ParentsDailyOverviewItemViewModel.SleepIntervalTitle;
            _tvSleepIntervalText.Text = _viewModel.SleepIntervalTimeContentString;
        }

        private void BindPickupTypeData()
        {
            _llPickUpTypeAndOverviewCommentContainer.SetVisibility(_viewModel.ShouldShowPickUpTypeSection);
            // The chained assignment gives the container and its text view the same enabled state.
            // A disabled container raises no Click, so PickUpTypeClicked only runs when the type
            // is editable.
            _llPickUpTypeAndOverviewCommentContainer.Enabled = _llPickUpTypeTextWithArrow.Enabled = _viewModel.IsPickUpTypeEditable;
            _tvPickUpTypeTitle.Text = ParentsDailyOverviewItemViewModel.PickUpTypesTitle;
            _llPickUpTypeTextWithArrow.SetText(_viewModel.ExitTypeText);
            // The comment row is shown only for non-empty text; null and empty both hide it, while
            // the text view is still written.
            _llOverviewCommentContainer.SetVisibility(!string.IsNullOrEmpty(_viewModel.CommentContent));
            _tvOverviewCommentText.Text = _viewModel.CommentContent;
        }

        private void BindPickupPersonData()
        {
            _llPickUpPersonContainer.SetVisibility(_viewModel.ShouldShowPickUpPersonSection);
            // Same chained enabled state as the pick-up type section, so PickUpPersonClicked only
            // fires for an editable pick-up person.
            _llPickUpPersonContainer.Enabled = _llPickUpPersonTextWithArrow.Enabled = _viewModel.IsPickUpPersonEditable;

            // GetValueOrDefault compares a null activity type as the enum's default value. The
            // no-pickup icon is chosen only when the result equals NoPickup; any other value gets
            // the exit-who icon.
            _ivPickUpPersonIcon.SetImageResource(
                _viewModel.ActivityType.GetValueOrDefault() == ActivityTypeEnum.NoPickup
                    ? Resource.Drawable.icn_no_pickup
                    : Resource.Drawable.icn_exit_who_selection);
            _tvPickUpPersonTitle.Text = _viewModel.PickUpPersonText;
            _llPickUpPersonTextWithArrow.SetText(_viewModel.ExitWithText);
        }

        private void BindSpareActivityAndActivityCommentData()
        {
            _llSpareActivityAndActivityCommentContainer.SetVisibility(_viewModel.ShouldShowSpareActivity);
            // Same enabled pattern again: a disabled container keeps SpareActivityClicked from
            // running when the spare-time activity cannot be edited.
            _llSpareActivityAndActivityCommentContainer.Enabled = _llSpareActivityTextWithArrow.Enabled = _viewModel.IsSpareTimeActivityEditable;
            _tvSpareActivityTitle.Text = ParentsDailyOverviewItemViewModel.SpareActivityTitle;
            _llSpareActivityTextWithArrow.SetText(_viewModel.SpareActivityTimeContent);
            // As with the overview comment, null and empty activity comments both hide the comment
            // row.
            _llSpareActivityCommentContainer.SetVisibility(!string.IsNullOrEmpty(_viewModel.SpareActivityCommentContent));
            _tvSpareActivityCommentText.Text = _viewModel.SpareActivityCommentContent;
        }

        private void BindClosedDayData()
        {
            // Visibility follows IsClosedDay, and the text is set in either case so that
            // SetDynamicAccessibility can copy it.
            _llClosedDay.SetVisibility(_viewModel.IsClosedDay);
            _tvClosedDay.Text = _viewModel.ClosedDayText;
        }

        /// <summary>
        /// NB! This is supposed to be called everytime bind the item with the data.
        /// </summary>
        private void SetDynamicAccessibility()
        {
            // Copies texts the bind methods have just assigned, which is why this runs at the end
            // of BindData and not before.
            _llClosedDay.ContentDescription = _tvClosedDay.Text;
            _llSpecialOpeningHoursRemark.ContentDescription = _tvSpecialOpeningHoursRemarkText.Text;
            _tvStatusText.ContentDescription = _viewModel.StatusAccessibilityText;
            _tvCheckInTimePicker.ContentDescription = _viewModel.CheckInAccessibilityText;
            _tvSleepIntervalText.ContentDescription = _viewModel.SleepScheduleAccessibilityText;
            _llPickUpTypeTextWithArrow.ContentDescription = _viewModel.PickUpTypeAccessibilityText;
            _llOverviewCommentContainer.ContentDescription = _tvOverviewCommentText.Text;
            _llPickUpPersonTextWithArrow.ContentDescription = _viewModel.PickUpPersonAccessibilityText;
            _tvCheckOutTimePicker.ContentDescription = _viewModel.CheckOutAccessibilityText;
            // The warning description is the class-level text, so it is the same for every row.
            _llOutsideOpeningHoursWarningContainer.ContentDescription = ParentsDailyOverviewItemViewModel.TimesOutsideOpeningHoursWarningText;
            _llSpareActivityTextWithArrow.ContentDescription = _viewModel.SpareActivityAccessibilityText;
            _llSpareActivityCommentContainer.ContentDescription = _viewModel.SpareActivityCommentContent;
            // The switch gets its own description from the view model, since the sickness title is
            // not among the views whose accessibility flags are set in SetStaticAccessibility.
            _sicknessSwitch.ContentDescription = _viewModel.SicknessSwitchAccessibilityText;
        }

        #endregion
    }
}
