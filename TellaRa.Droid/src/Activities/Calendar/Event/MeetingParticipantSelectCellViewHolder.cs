/*
 * Recycler view cell that shows one participant's full name and reports a tap along with the
 * response type it was last bound with.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums.Calendar;
using static TellaRa.Models.Calendar.Event.EventProfile;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    /// <summary>
    /// One participant of a response group; a tap reports the group and the participant.
    /// </summary>
    public class MeetingParticipantSelectCellViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _nameTextView;
        /// <summary>
        /// These hold the last bound values; the click handler reads them at tap time, so a
        /// recycled cell reports its current row.
        /// </summary>
        private TimeslotResponseType _responseType;
        private EventProfileDetails _profileDetails;

        public event Action<TimeslotResponseType, EventProfileDetails> OnItemClick;

        public MeetingParticipantSelectCellViewHolder(View itemView) : base(itemView)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.ProfileNameLabel);
            itemView.Click += (sender, args) => OnItemClick?.Invoke(_responseType, _profileDetails);
        }

        public void BindData(TimeslotResponseType responseType, EventProfileDetails profileDetails)
        {
            _responseType = responseType;
            _profileDetails = profileDetails;
            // A null profile leaves the name empty, and a tap then reports null details.
            _nameTextView.Text = profileDetails?.FullName;
        }
    }
}
