using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums.Calendar;
using TellaRa.ViewModels.Calendar.ConversationMeeting;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// Section header of the participant picker: the name of the response group below it.
    /// </summary>
    public class MeetingParticipantSelectHeaderViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _titleTextView;

        public MeetingParticipantSelectHeaderViewHolder(View itemView) : base(itemView)
        {
            _titleTextView = itemView.FindViewById<TextView>(Resource.Id.SectionHeaderLabelView);
        }

        public void BindData(TimeslotResponseType responseType)
        {
            // Every response type other than AlreadyBooked and Blocked, present or added later,
            // gets the not-booked text.
            _titleTextView.Text = responseType switch
            {
                TimeslotResponseType.AlreadyBooked => RespondConversationMeetingViewModel.AlreadyBookedTimeslotTypeText,
                TimeslotResponseType.Blocked => RespondConversationMeetingViewModel.BlockedTimeslotTypeText,
                _ => RespondConversationMeetingViewModel.NotBookedTimeslotTypeText
            };
        }
    }
}
