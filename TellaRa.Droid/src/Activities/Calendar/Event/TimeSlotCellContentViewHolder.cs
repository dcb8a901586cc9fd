/*
 * A RecyclerView row holder for one time slot of a conversation meeting. It turns a timeslot, one
 * slot index and the respond view model into the row's colors, background, label text and the
 * visibility of the register, delete, confirm and radio controls. It has two bind paths:
 * UpdateData binds the slot as a whole, and UpdateMultipleParticipantsData binds one answer inside
 * a slot. Both set the shared flags _isTimeSlotChosen, _isTimeSlotBlocked and _isCellClickable
 * before calling the Update helpers, because those helpers read the flags. Click handlers are
 * wired once and read whichever fields the latest bind left behind.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;

using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.Calendar;
using TellaRa.Models.Calendar.Event;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using IDisposable = System.IDisposable;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    public class TimeSlotCellContentViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Shown only when picking as self. Its background switches between the checked and
        /// unchecked icons, both on bind and on later selection changes.
        /// </summary>
        private readonly View TimeSlotRadioButton;
        private readonly AndroidX.ConstraintLayout.Widget.ConstraintLayout _rootView;
        private readonly RecipientsGroupTextView _registeredParticipantsGroupTextView;
        private readonly TextView _tvRegisterTimeSlot;
        private readonly TextView _tvDeleteTimeSlotRegistration;
        private readonly TextView _tvTimeSlot;
        private readonly TextView _tvAvailableTimeSlotsOrRegisteredParticipant;
        /// <summary>
        /// Raised only while _isCellClickable is true. It receives this holder and the IndexPath
        /// from the latest bind.
        /// </summary>
        public Action<TimeSlotCellContentViewHolder, IndexPath> RowClickAction;
        public Action OnConfirmButtonClicked;
        /// <summary>
        /// Receives the timeslot id, the slot index and the concerning institution profile id, or
        /// null when there is no such profile.
        /// </summary>
        public Action<long, int, int?> OnDeleteAction;

        public Button ConfirmButton;
        private Context _context;
        private bool _disposed;
        public TimeslotViewModel TimeslotViewModel { get; set; }
        public TimeslotViewModel.TimeSlotIndexViewModel TimeSlotIndexViewModel { get; set; }
        private RespondConversationMeetingViewModel _respondViewModel { get; set; }
        private IndexPath IndexPath { get; set; }
        private int? _concerningInstProfileId { get; set; }
        private bool _isTimeSlotChosen { get; set; }
        private bool _isTimeSlotBlocked { get; set; }
        private bool _isCellClickable { get; set; }
        private Observer<bool> SelectedObserver { get; set; }
        /// <summary>
        /// Holds the live selection subscription so it can be disposed on rebind and in Dispose.
        /// Dispose sets it to null.
        /// </summary>
        private List<IDisposable> Subscription { get; set; } = new List<IDisposable>();

        public TimeSlotCellContentViewHolder(View view, Context context) : base(view)
        {
            _context = context;
            TimeSlotRadioButton = view.FindViewById<View>(Resource.Id.TimeSlotRadioButton);
            _rootView = view.FindViewById<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(Resource.Id.ParentView);
            _registeredParticipantsGroupTextView = view.FindViewById<RecipientsGroupTextView>(Resource.Id.registeredParticipantsNamedTextView);
            _tvRegisterTimeSlot = view.FindViewById<TextView>(Resource.Id.tvRegisterTimeSlot);
            _tvDeleteTimeSlotRegistration = view.FindViewById<TextView>(Resource.Id.tvDeleteTimeSlotRegistration);
            _tvTimeSlot = view.FindViewById<TextView>(Resource.Id.tvTimeSlot);
            _tvAvailableTimeSlotsOrRegisteredParticipant = view.FindViewById<TextView>(Resource.Id.tvAvailableTimeSlotsOrRegisteredParticipant);
            ConfirmButton = view.FindViewById<Button>(Resource.Id.ConfirmButton);
            SetupTextViews();
            // Handlers are attached once per holder, not per bind. The lambdas read fields at
            // click time, so recycling the holder needs no re-registration.
            RegisterEvents(view);

            ConfirmButton.Text = RespondConversationMeetingViewModel.ConfirmButtonText;
        }

        private void SetupTextViews()
        {
            SetupTextViewDrawableAndText(_tvRegisterTimeSlot, TimeslotViewModel.TimeSlotRegisterLabelText, Resource.Drawable.icon_far_fa_plus_square);
            SetupTextViewDrawableAndText(_tvDeleteTimeSlotRegistration, TimeslotViewModel.TimeSlotRemoveLabelText, Resource.Drawable.icon_far_fa_trash_alt);
        }

        private void RegisterEvents(View view)
        {
            view.Click += OnItemClick;

            ConfirmButton.Click += (_, _) => OnConfirmButtonClicked?.Invoke();

            // Falls back to id 0 and index -1 when no timeslot or index has been bound yet.
            _tvDeleteTimeSlotRegistration.Click += (sender, args) =>
                OnDeleteAction?.Invoke(TimeslotViewModel?.Id ?? 0, TimeSlotIndexViewModel?.Index ?? -1, _concerningInstProfileId);
        }

        private void SetupTextViewDrawableAndText(TextView textView, string text, int drawableResId)
        {
            // The whole ?. chain short-circuits when the drawable resource cannot be loaded. The
            // text view then gets a null icon, which clears it.
            var drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(_context, drawableResId)?.ResizeDrawable(_context, 16, 16).SetPadding(_context, 4, 0, 0, 0);

            // The third argument is the right-hand (end) slot, so the icon follows the label text.
            textView.SetCompoundDrawablesWithIntrinsicBounds(null, null, drawable, null);
            textView.Text = text;
        }

        private void OnItemClick(object sender, EventArgs args)
        {
            // Chosen, blocked or non-pickable rows swallow the click here instead of notifying
            // RowClickAction.
            if (!_isCellClickable)
                return;
            RowClickAction?.Invoke(this, IndexPath);
        }

        public void UpdateData(TimeslotViewModel timeslotViewModel, TimeslotViewModel.TimeSlotIndexViewModel timeSlotIndexViewModel, RespondConversationMeetingViewModel respondConversationMeetingViewModel, IndexPath indexPath)
        {
            TimeslotViewModel = timeslotViewModel;
            TimeSlotIndexViewModel = timeSlotIndexViewModel;
            _respondViewModel = respondConversationMeetingViewModel;
            IndexPath = indexPath;
            // The three flags must be set before the Update helpers below run, because each helper
            // branches on them.
            _isTimeSlotChosen = TimeslotViewModel.IsTimeslotIndexChosen(TimeSlotIndexViewModel.Index);
            _isTimeSlotBlocked = TimeslotViewModel.IsTimeSlotBlocked(TimeSlotIndexViewModel.Index);
            // For example, a slot that is already chosen is not clickable, even when the view
            // model allows picking.
            _isCellClickable = !_isTimeSlotChosen
                               && !_isTimeSlotBlocked
                               && _respondViewModel.CanPickATimeslot;

            var chosenProfile = TimeslotViewModel.GetChosenProfileForTimeslotIndex(TimeSlotIndexViewModel.Index);
            // A profile id of 0 counts as no profile and becomes null. A missing chosen profile
            // also yields null through the ?. operator.
            _concerningInstProfileId = (int?)(chosenProfile?.InstitutionProfileId == 0 ? null : chosenProfile?.InstitutionProfileId);
            UpdateTimeSlotCellBackground();
            UpdateTimeSlotAndRegisteredParticipantFonts();
            UpdateTimeSlotRadioButtonAndSaveButton();
            UpdateRegisterAndRemoveTimeSlotRegistrationViews();
            UpdateDeleteTimeSlotVisibilityForSingleParticipantItem();
            UpdateRegisteredParticipantsInTimeSlotView();

            _tvTimeSlot.Text = TimeSlotIndexViewModel.StartEndTimeString;
            ConfirmButton.ContentDescription = $"{RespondConversationMeetingViewModel.ConfirmButtonText} {TimeslotViewModel.TimeslotFullDate} {TimeSlotIndexViewModel.StartEndTimeString}";
            _tvAvailableTimeSlotsOrRegisteredParticipant.Text = TimeslotViewModel.GetAvailableTimeSlotsOrRegisteredParticipantText(TimeSlotIndexViewModel.Index);

            // Runs after UpdateTimeSlotAndRegisteredParticipantFonts, so the grey colors override
            // the teal or tian_shan colors set there.
            if (_isTimeSlotBlocked || _respondViewModel.CanOnlyViewAndNotEditAsAdmin)
                SetGreyOutTexts();

            // A new subscription replaces the previous ones on every bind, so a recycled holder
            // only listens to the selection of the slot it is bound to.
            SetupObservers();
        }

        private void UpdateDeleteTimeSlotVisibilityForSingleParticipantItem()
        {
            // The delete link appears only in admin-picking mode, and only when the answer reports
            // that its blocking or response can be removed.
            if (_respondViewModel.PickTimeslotAsAdmin && TimeslotViewModel != null)
            {
                var timeslotAnswer =
                    TimeslotViewModel.GetChosenAnsweringProfileForTimeslotIndex(TimeSlotIndexViewModel.Index,
                        _respondViewModel.PickTimeslotAsAdmin);

                _tvDeleteTimeSlotRegistration.SetVisibility(timeslotAnswer.CanRemoveBlockingOrResponseForTimeSlot);
            }
            else
            {
                _tvDeleteTimeSlotRegistration.SetVisibility(false);
            }
        }

        private void SetupObservers()
        {
            // Disposes the earlier subscription before clearing the list, so the earlier observer
            // stops updating this row.
            Subscription.ForEach(x => x?.Dispose());
            Subscription.Clear();
            SelectedObserver = new Observer<bool>();
            SelectedObserver.OnNextAction += OnSelectedChanged;
            // Each later value of the slot's selection flows into OnSelectedChanged.
            Subscription.Add(TimeSlotIndexViewModel.ObservableSelected.Subscribe(SelectedObserver));
        }

        private void OnSelectedChanged(bool selected)
        {
            // Mirrors UpdateTimeSlotRadioButtonAndSaveButton, but reacts to selection changes
            // after the bind.
            ConfirmButton.SetVisibility(selected);
            TimeSlotRadioButton.SetBackgroundResource(selected
                ? Resource.Drawable.icon_only_checked
                : Resource.Drawable.icon_only_check);
        }

        /// <summary>
        /// Binds a single answer within a slot. Unlike UpdateData, it creates no selection
        /// subscription, so the radio and confirm button reflect the selection only as it was at
        /// bind time.
        /// </summary>
        public void UpdateMultipleParticipantsData(TimeslotViewModel timeslotViewModel, TimeslotViewModel.TimeSlotIndexViewModel timeSlotIndexViewModel, RespondConversationMeetingViewModel respondConversationMeetingViewModel, TimeSlotAnswer timeSlotAnswer, IndexPath indexPath)
        {
            TimeslotViewModel = timeslotViewModel;
            TimeSlotIndexViewModel = timeSlotIndexViewModel;
            IndexPath = indexPath;
            _respondViewModel = respondConversationMeetingViewModel;
            _concerningInstProfileId = (int?)timeSlotAnswer.ConcerningProfile?.InstitutionProfileId;
            // A non-empty answer with a profile counts as chosen. A non-empty answer without one
            // counts as blocked. An empty answer is neither.
            _isTimeSlotChosen = timeSlotAnswer is { IsEmptyAnswer: false, ConcerningProfile: not null };
            _isTimeSlotBlocked = timeSlotAnswer is { IsEmptyAnswer: false, ConcerningProfile: null };
            // Blocked rows are never clickable. A chosen row stays clickable unless the user is
            // picking as admin. For example, chosen while picking as admin gives false, and chosen
            // while picking as self gives true.
            _isCellClickable = !_isTimeSlotBlocked && (!_isTimeSlotChosen || !_respondViewModel.PickTimeslotAsAdmin);

            UpdateTimeSlotAndRegisteredParticipantFonts();
            UpdateTimeSlotRadioButtonAndSaveButton();
            UpdateRegisterAndRemoveTimeSlotRegistrationViews();
            UpdateTimeSlotCellBackground();
            UpdateRegisteredParticipantsInTimeSlotView();

            // Shows the participant's name when a profile exists. Otherwise it shows the register
            // text for an empty answer, or the blocked text.
            if (timeSlotAnswer.ConcerningProfile != null)
                _tvAvailableTimeSlotsOrRegisteredParticipant.Text = TimeslotViewModel.GetParticipantNameAndMetaData(timeSlotAnswer.ConcerningProfile);
            else
                _tvAvailableTimeSlotsOrRegisteredParticipant.Text = timeSlotAnswer.IsEmptyAnswer
                    ? RespondConversationMeetingViewModel.RegisterPersonText
                    : RespondConversationMeetingViewModel.BlockedText;
            _tvTimeSlot.SetVisibility(false);

            UpdateDeleteTimeSlotVisibilityForMultipleParticipantsItem(timeSlotAnswer);

            // Placed after the font update for the same reason as in UpdateData: the grey must
            // win.
            if (_isTimeSlotBlocked || _respondViewModel.CanOnlyViewAndNotEditAsAdmin)
                SetGreyOutTexts();
        }

        private void UpdateDeleteTimeSlotVisibilityForMultipleParticipantsItem(TimeSlotAnswer timeSlotAnswer)
        {
            // The property pattern also fails when _respondViewModel is null, which hides the
            // link.
            var deleteVisible = _respondViewModel is
                                    { PickTimeslotAsAdmin: true }
                                && timeSlotAnswer.CanRemoveBlockingOrResponseForTimeSlot;
            _tvDeleteTimeSlotRegistration.SetVisibility(deleteVisible);
        }

        private void UpdateTimeSlotCellBackground()
        {
            // When the user picks neither as admin nor as self, the flag stays false and the
            // background is white.
            var blockOrConfirm = false;

            // As admin, only blocked slots turn grey. As self, chosen slots turn grey as well.
            if (_respondViewModel.PickTimeslotAsAdmin)
            {
                blockOrConfirm = _isTimeSlotBlocked;
            }
            else if (_respondViewModel.PickTimeslotAsSelf)
            {
                blockOrConfirm = _isTimeSlotChosen || _isTimeSlotBlocked;
            }

            _rootView.SetBackgroundColor(blockOrConfirm
                ? ColorUtils.GetColor(_context, Resource.Color.gray_50)
                : ColorUtils.GetColor(_context, Resource.Color.white));
        }

        private void UpdateTimeSlotAndRegisteredParticipantFonts()
        {
            // && binds tighter than ||, so the text is teal when (chosen and picking as self) or
            // when blocked.
            if (_isTimeSlotChosen && _respondViewModel.PickTimeslotAsSelf || _isTimeSlotBlocked)
            {
                _tvTimeSlot.SetTextColor(new Color(ContextCompat.GetColor(_context, Resource.Color.teal)));
                _tvAvailableTimeSlotsOrRegisteredParticipant.SetTextColor(new Color(ContextCompat.GetColor(_context, Resource.Color.teal)));
            }
            else
            {
                _tvTimeSlot.SetTextColor(new Color(ContextCompat.GetColor(_context, Resource.Color.tian_shan)));
                _tvAvailableTimeSlotsOrRegisteredParticipant.SetTextColor(new Color(ContextCompat.GetColor(_context, Resource.Color.tian_shan)));
            }
        }

        private void UpdateTimeSlotRadioButtonAndSaveButton()
        {
            TimeSlotRadioButton.SetVisibility(_respondViewModel.PickTimeslotAsSelf);

            // Reads the current selection value once. Later changes arrive only through
            // OnSelectedChanged.
            var isSelected = TimeSlotIndexViewModel.ObservableSelected.Value;
            TimeSlotRadioButton.SetBackgroundResource(isSelected
                ? Resource.Drawable.icon_only_checked
                : Resource.Drawable.icon_only_check);

            ConfirmButton.SetVisibility(isSelected);
        }

        private void UpdateRegisteredParticipantsInTimeSlotView()
        {
            // Shown only when not viewing as administrator, when a slot does not hold exactly one
            // participant, and when at least one unique profile is registered. Setup runs even
            // when the view is hidden.
            var visible = !_respondViewModel.ViewAsAdministrator
                          && TimeslotViewModel.NumberOfParticipantsPerTimeSlot != 1
                          && TimeslotViewModel.GetUniqueConcerningProfilesCount(TimeSlotIndexViewModel.Index) != 0;
            _registeredParticipantsGroupTextView.SetVisibility(visible);

            _registeredParticipantsGroupTextView.Setup(TimeslotViewModel.GetRecipientLabelViewModelForRemainingSlotsInTimeSlot(TimeSlotIndexViewModel.Index));
        }

        private void UpdateRegisterAndRemoveTimeSlotRegistrationViews()
        {
            // The register link is offered only to an admin picker, and only on a slot that is
            // neither blocked nor chosen.
            var registerButtonVisible =
                !_isTimeSlotBlocked && !_isTimeSlotChosen && _respondViewModel.PickTimeslotAsAdmin;

            _tvRegisterTimeSlot.SetVisibility(registerButtonVisible);
            // Reassigns both labels on every bind, on top of the assignment made in
            // SetupTextViews.
            _tvRegisterTimeSlot.Text = TimeslotViewModel.TimeSlotRegisterLabelText;
            _tvDeleteTimeSlotRegistration.Text = TimeslotViewModel.TimeSlotRemoveLabelText;
        }

        private void SetGreyOutTexts()
        {
            _tvTimeSlot.SetTextColor(ColorUtils.GetColor(_context, Resource.Color.frost_low));
            _tvAvailableTimeSlotsOrRegisteredParticipant.SetTextColor(ColorUtils.GetColor(_context, Resource.Color.frost_low));
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls harmless. Subscriptions are released only on the
            // managed (disposing) path, and the base class is always disposed.
            if (!_disposed)
            {
                if (disposing)
                {
                    Subscription?.ForEach(x => x?.Dispose());
                    Subscription = null;
                }

                _disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
