/*
 * A RecyclerView header holder for the time-slot list. It shows the meeting date and location,
 * plus either one slot's start and end time or the remaining-slot count. The icons are attached
 * once in the constructor. BindData then switches which texts are visible, based on whether a slot
 * index is passed and on IsChoosingTimeSlotWithMultipleParticipants. That property must therefore
 * be set before BindData runs.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Calendar.ConversationMeeting;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    public class TimeSlotCellHeaderViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _tvMeetingDate;
        private readonly TextView _tvRemainingSlot;
        private readonly TextView _tvMeetingLocation;
        private readonly TextView _tvTimeSlot;
        private readonly TextView _tvAvailableSlot;
        public bool IsChoosingTimeSlotWithMultipleParticipants { get; set; }

        public TimeSlotCellHeaderViewHolder(View view) : base(view)
        {
            var context = view.Context;

            _tvMeetingDate = view.FindViewById<TextView>(Resource.Id.meetingDate);
            _tvRemainingSlot = view.FindViewById<TextView>(Resource.Id.remainingSlot);
            _tvMeetingLocation = view.FindViewById<TextView>(Resource.Id.meetingLocation);
            _tvTimeSlot = view.FindViewById<TextView>(Resource.Id.tvTimeSlot);
            _tvAvailableSlot = view.FindViewById<TextView>(Resource.Id.tvAvailableSlot);

            // Pairs each info text view with its icon. Only the clock icon is tinted. Each pair
            // then goes through the shared info-text style helper with the sizes 24, 24 and 8.
            var compoundDrawableMap = new List<Tuple<TextView, Drawable>>
            {
                new (_tvMeetingDate, context.GetDrawable(Resource.Drawable.icon_calendar)),
                new (_tvMeetingLocation, context.GetDrawable(Resource.Drawable.icon_parish_dot)),
                new (_tvTimeSlot, context.GetDrawable(Resource.Drawable.icon_clock).WithTintColor(Resource.Color.sky_63, context))
            };

            compoundDrawableMap.ForEach(x => EventAndLessonStyleUtil.SetStyleOnInfoTextView(x, context, 24, 24, 8));
        }

        public void BindData(TimeslotViewModel timeslotViewModel, bool viewTimeSlotAsAdmin, TimeslotViewModel.TimeSlotIndexViewModel timeSlotIndex = null)
        {
            _tvMeetingDate.Text = timeslotViewModel.TimeslotFullDate;
            _tvMeetingLocation.Text = timeslotViewModel.MeetingLocation;

            // With a slot index, the time row is shown and the remaining count is hidden. Without
            // one, the reverse holds.
            _tvTimeSlot.SetVisibility(timeSlotIndex != null);
            _tvTimeSlot.Text = timeSlotIndex?.StartEndTimeString;

            _tvRemainingSlot.SetVisibility(timeSlotIndex == null);
            // In multiple-participant mode, the remaining-slot text is cleared.
            _tvRemainingSlot.Text = IsChoosingTimeSlotWithMultipleParticipants
                ? string.Empty
                : timeslotViewModel.NumberOfAvailableSlotsString;

            // Shown only to an admin choosing for multiple participants. The text is still set
            // while hidden, and a null slot index is passed through to the view model.
            _tvAvailableSlot.SetVisibility(viewTimeSlotAsAdmin && IsChoosingTimeSlotWithMultipleParticipants);
            _tvAvailableSlot.Text = timeslotViewModel.GetAvailableSlotTextOfTimeSlot(timeSlotIndex);
        }
    }
}
