/*
 * Runs the sleeping-time section, made up of a list of recorded sleep intervals and a form with
 * start and end time pickers for adding a new one. InitControls registers this wrapper as
 * presenter with the sleeping-time data. The presenter callbacks then reload the adapter's source,
 * redraw the list and recompute whether the single-profile end-sleep button shows. User actions
 * flow the other way. Save copies the picker values into AddNewModel and awaits the data's save
 * under a loading indicator, and delete asks for confirmation first. The adapter's IgnorePrefill
 * flag is shared state: picker edits set it and cancel resets it.
 */
using System;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.DateTimePicker;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.SleepingTime;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using I18NPortable;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.SleepingTimeSectionWrapper
{
    using Configuration = Android.Content.Res.Configuration;
    public class SleepingTimeSectionWrapper : ContentSectionWrapper, IComeGoActivityEditFormSleepingTimePresenter
    {
        private RecyclerView _sleepingTimeRecyclerView;

        private ViewGroup _containerView;
        private TextView _headerContainerLabel;

        private SleepingTimeAdapter _sleepingTimeAdapter;

        private ViewGroup _addNewSleepingIntervalContainer;
        private TextView _addNewSleepingIntervalFromLabel;

        private DateTimePickerEditor _addNewSleepingIntervalFromEditor;

        private TextView _addNewSleepingIntervalToLabel;

        private AulaDateTimePickerEditor _addNewSleepingIntervalToEditor;
        private AulaValidationErrorTextLayout _sleepingTimeValidationView;

        private Button _addNewSleepingIntervalCancelBtn;
        private Button _addNewSleepingIntervalSaveBtn;
        

        /// <summary>
        /// Read through the activity on every access, so it always reflects the current
        /// EditableData.
        /// </summary>
        public ComeGoActivityEditFormSleepingTimeData SleepingTimeData =>
            Activity.PageViewModel.EditableData.SleepingTime;

        public override ViewGroup ContainerView => _containerView;
        public override TextView HeaderContainerLabel => _headerContainerLabel;

        public SleepingTimeSectionWrapper(ComeGoActivityEditFormActivity activity) : base(activity)
        {

        }

        public override void InitControls()
        {
            base.InitControls();
            
            SleepingTimeData.SetPresenter(this);
            
            _containerView = Activity.FindViewById<ViewGroup>(Resource.Id.activity_oe_section_sleep_time);
            _headerContainerLabel = Activity.FindViewById<TextView>(Resource.Id.activity_oe_section_sleep_heading_label);

            _addNewSleepingIntervalContainer =
                Activity.FindViewById<ViewGroup>(Resource.Id.activity_oe_section_sleep_time_new_container);
            _addNewSleepingIntervalFromLabel =
                Activity.FindViewById<TextView>(Resource.Id.activity_oe_section_sleep_time_new_from_label);
            _addNewSleepingIntervalFromEditor =
                Activity.FindViewById<DateTimePickerEditor>(Resource.Id.activity_oe_section_sleep_time_new_from);

            _addNewSleepingIntervalToLabel =
                Activity.FindViewById<TextView>(Resource.Id.activity_oe_section_sleep_time_new_to_label);
            _addNewSleepingIntervalToEditor =
                Activity.FindViewById<AulaDateTimePickerEditor>(Resource.Id.activity_oe_section_sleep_time_new_to);

            _sleepingTimeValidationView = Activity.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.activity_oe_section_sleep_time_error_container);
            
            _addNewSleepingIntervalCancelBtn =
                Activity.FindViewById<Button>(Resource.Id.activity_oe_section_sleep_time_new_back);
            _addNewSleepingIntervalSaveBtn =
                Activity.FindViewById<Button>(Resource.Id.activity_oe_section_sleep_time_new_save);

            _sleepingTimeRecyclerView = Activity.FindViewById<RecyclerView>(Resource.Id.oe_sleeping_time_recyclerView);

            _sleepingTimeAdapter = new SleepingTimeAdapter(this);

            // The adapter is attached before the layout manager is set on the next line.
            _sleepingTimeRecyclerView.SetAdapter(_sleepingTimeAdapter);
            
            SetLayoutManagerOnOrientation(Activity.Resources.Configuration.Orientation);

            _addNewSleepingIntervalSaveBtn.Click += OnAddNewSleepingIntervalSaveBtnOnClick;

            _addNewSleepingIntervalCancelBtn.Click += OnAddNewSleepingIntervalCancelBtnOnClick;
            
            _headerContainerLabel.Text = ComeGoActivityEditFormSleepingTimeData.SECTION_TITLE;
            _headerContainerLabel.ContentDescription = ComeGoActivityEditFormSleepingTimeData.SECTION_TITLE.ToLower();

            _addNewSleepingIntervalSaveBtn.Text = SleepingTimeAddNewIntervalModel.SAVE_NEW_BTN_TITLE;
            _addNewSleepingIntervalCancelBtn.Text = SleepingTimeAddNewIntervalModel.CANCEL_NEW_BTN_TITLE;

            _addNewSleepingIntervalFromLabel.Text =
                ComeGoActivityEditFormSleepingTimeData.ADD_NEW_FROM_TITLE;
            _addNewSleepingIntervalToLabel.Text = ComeGoActivityEditFormSleepingTimeData.ADD_NEW_TO_TITLE;

            // Both pickers edit only a time of day.
            _addNewSleepingIntervalFromEditor.PickerType = DateTimePickerType.Time;
            _addNewSleepingIntervalFromEditor.OnDateTimeChanged += OnStartSleepDateTimeChanged;

            _addNewSleepingIntervalToEditor.PickerType = DateTimePickerType.Time;
            // The end picker may be left empty, and a null end is then copied into AddNewModel.End
            // on save.
            _addNewSleepingIntervalToEditor.AllowToSetEmpty = true;
            _addNewSleepingIntervalToEditor.AllowToChangeByRelatedIfEmpty = false;
            
            _addNewSleepingIntervalToEditor.OnClearDateTimeClicked += OnClearEndSleepDateTimeClicked;

            // With nested scrolling off, the list moves with the surrounding page instead of
            // scrolling on its own.
            _sleepingTimeRecyclerView.NestedScrollingEnabled = false;

            AttachValidations();
        }

        private void OnAddNewSleepingIntervalSaveBtnOnClick(object sender, EventArgs e)
        {
            OnAddNewSleepingIntervalClicked();
        }

        private void OnAddNewSleepingIntervalCancelBtnOnClick(object sender, EventArgs args)
        {
            // Cancel turns prefill back on for the adapter before the data discards the edit.
            _sleepingTimeAdapter.IgnorePrefill = false;
            
            SleepingTimeData.CancelEditingSleepingInterval();
        }

        private void OnClearEndSleepDateTimeClicked()
        {
            // Clearing the end time turns off prefill on the adapter.
            _sleepingTimeAdapter.IgnorePrefill = true;
        }

        private void OnStartSleepDateTimeChanged()
        {
            // Any start change turns off prefill, whether or not the end is cleared below.
            _sleepingTimeAdapter.IgnorePrefill = true;
            
            // If user set new date for start sleep and its not synced with end sleeping is better to clear it
            if (SleepingTimeData.AddNewModel.Start != _addNewSleepingIntervalFromEditor.DateTime.Value &&
                _addNewSleepingIntervalToEditor.DateTime != null)
            {
                _addNewSleepingIntervalToEditor.DateTime = null;
            }
        }

        /// <summary>
        /// Pushes AddNewModel into both pickers and reloads the adapter source. If the adapter then
        /// reports IsPreFilled and the end picker is still empty, the end picker gets the current
        /// time. Last, the list is redrawn and the end-sleep button is updated.
        /// </summary>
        public override async void BindData()
        {
            base.BindData();
            
            _addNewSleepingIntervalFromEditor.DateTime = SleepingTimeData.AddNewModel.Start;
            _addNewSleepingIntervalToEditor.DateTime = SleepingTimeData.AddNewModel.End;
            
            await _sleepingTimeAdapter.UpdateSource();
            
            if (_sleepingTimeAdapter.IsPreFilled)
            {
                if (_addNewSleepingIntervalToEditor.DateTime == null)
                {
                    _addNewSleepingIntervalToEditor.DateTime = DateTime.Now;
                }
            }

            _sleepingTimeAdapter.NotifyDataSetChanged();
            
            UpdateEndSleepButtonVisibility();
        }

        public override void OnViewResized(Configuration configuration)
        {
            base.OnViewResized(configuration);
            
            SetLayoutManagerOnOrientation(configuration.Orientation);
        }

        /// <summary>
        /// Whatever the orientation, the list gets a new one-column GridLayoutManager, so rows
        /// stack in a single column.
        /// </summary>
        private void SetLayoutManagerOnOrientation(Android.Content.Res.Orientation orientation)
        {
            _sleepingTimeRecyclerView.SetLayoutManager(new GridLayoutManager(Activity, 1));
        }
        
        #region CRUD Actions

        public void OpenSleepingTimeForm(int newIndexBtn, bool shouldHideNewCreateButton)
        {
            // Removes the list row at the given index with the item-removal animation, before the
            // rebind.
            _sleepingTimeAdapter.NotifyItemRemoved(newIndexBtn);
            
            // BindData is async void, so it returns at its first await. The form therefore becomes
            // visible before the adapter source has finished reloading.
            BindData();
            
            _addNewSleepingIntervalContainer.Visibility = ViewStates.Visible;
        }

        public async void CloseSleepingTimeForm(int index)
        {
            _sleepingTimeAdapter.NotifyDataSetChanged();
            
            // Hides the add form after the list redraw has been requested.
            _addNewSleepingIntervalContainer.Visibility = ViewStates.Gone;
            
            UpdateEndSleepButtonVisibility();
        }

        public async void OnSleepingIntervalRemoved(int index)
        {
            await _sleepingTimeAdapter.UpdateSource();
            _sleepingTimeAdapter.NotifyDataSetChanged();
            
            UpdateEndSleepButtonVisibility();
        }

        public async void OnNewSleepingIntervalAdded(int index)
        {
            await _sleepingTimeAdapter.UpdateSource();
            _sleepingTimeAdapter.NotifyDataSetChanged();
            
            UpdateEndSleepButtonVisibility();
            CloseIfSavedWithoutEndTime();
        }

        /// <summary>
        /// Navigates back only when AddNewModel.End and the end picker are both null, meaning the
        /// interval was saved with no end. If the end is set to 15:00, for example, both values are
        /// non-null and the screen stays open.
        /// </summary>
        private void CloseIfSavedWithoutEndTime()
        {
            if (SleepingTimeData.AddNewModel.End == _addNewSleepingIntervalToEditor.DateTime && SleepingTimeData.AddNewModel.End == null)
                Activity.NavigateBack();
        }

        public async void OnEditingTimeFinished(int index)
        {
            await _sleepingTimeAdapter.UpdateSource();
            _sleepingTimeAdapter.NotifyDataSetChanged();
            
            UpdateEndSleepButtonVisibility();
            CloseIfSavedWithoutEndTime();
        }
        
        /// <summary>
        /// The end-sleep button's visibility is recomputed only after the adapter's EndSleep has
        /// completed.
        /// </summary>
        public async Task EndSleep()
        {
            await _sleepingTimeAdapter.EndSleep();
            
            UpdateEndSleepButtonVisibility();
        }

        public void UpdateEndSleepButtonVisibility()
        {
            // The null-conditional chain skips the update when the activity, the profile section,
            // its single panel or the button does not exist.
            if (Activity?.ProfileSectionManagerWrapper?.SingleProfileSectionWrapper?.EndSleepButton != null)
            {
                // The button is visible exactly when the adapter's HasEverySleepEndTime returns
                // false.
                Utils.Utils.SetVisibility(Activity.ProfileSectionManagerWrapper.SingleProfileSectionWrapper.EndSleepButton, !_sleepingTimeAdapter.HasEverySleepEndTime());
            }
        }

        public async void OnAddNewSleepingIntervalClicked()
        {
            // The start picker must hold a value here because Value is read directly. The end may
            // be null.
            SleepingTimeData.AddNewModel.Start = _addNewSleepingIntervalFromEditor.DateTime.Value;
            SleepingTimeData.AddNewModel.End = _addNewSleepingIntervalToEditor.DateTime;
            Activity.StartLoading();
            await SleepingTimeData.SaveAddNewBtnClicked();
            Activity.StopLoading();
        }

        public async void DeleteSleepInterval(ComeGoActivityEditFormSleepingTimeViewModel sleepingInterval)
        {
            // If the user declines, the method returns before any loading indicator is shown.
            var isConfirmed = await sleepingInterval.ShowConfirmDeleteDialog();
            
            if (isConfirmed == false)
            {
                return;
            }
            
            Activity.StartLoading();
            await SleepingTimeData.DeleteSleepInterval(sleepingInterval);
            Activity.StopLoading();
        }

        #endregion

        /// <summary>
        /// Each of the two validation keys is subscribed to both the error text layout and the
        /// start picker, so a failure shows in both places.
        /// </summary>
        private void AttachValidations()
        {
            SleepingTimeData.ControlValidationManager.SubscribeValidation(_sleepingTimeValidationView, "ShowSleepIntervalStartTimeInFutureValidation");
            SleepingTimeData.ControlValidationManager.SubscribeValidation(_addNewSleepingIntervalFromEditor, "ShowSleepIntervalStartTimeInFutureValidation");
            SleepingTimeData.ControlValidationManager.SubscribeValidation(_sleepingTimeValidationView, "StartTimeIsSameOrBeforeEndTimeValidation");
            SleepingTimeData.ControlValidationManager.SubscribeValidation(_addNewSleepingIntervalFromEditor, "StartTimeIsSameOrBeforeEndTimeValidation");
        }
    }
}
