/*
 * Shows a subheader row of the multiple-participants time slot list: the constructor finds the
 * title TextView once, and BindData writes the given time slot index's start and end time text
 * into it.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using TellaRa.ViewModels.Calendar.ConversationMeeting;

namespace TellaRa.Droid.Activities.Calendar.Event;

public class ResponseTimeSlotAsEmployeeWithMultipleParticipantsSubHeaderViewHolder : RecyclerView.ViewHolder
{
    private TextView _tvTitle;
    
    public ResponseTimeSlotAsEmployeeWithMultipleParticipantsSubHeaderViewHolder(View itemView) : base(itemView)
    {
        _tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
    }

    public void BindData(TimeslotViewModel.TimeSlotIndexViewModel timeSlotIndex)
    {
        _tvTitle.Text = timeSlotIndex.StartEndTimeWithPrefixString;
    }
}
