/*
 * Lays out the response time slot list when several participants can share one time slot. Each
 * time slot is a section, and each of its indexes gets a subheader row followed by one row per
 * participant place. Row kinds come from TimeSlotsItemsForPickingAsAdmin on the view model: an
 * entry with a TimeSlotIndex is a subheader, and one without is a participant row. Participant
 * rows reuse the inherited row-click and delete handlers.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Calendar.MyCalendar;
using TellaRa.ViewModels;
using System.Linq;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using System.Collections.Generic;

namespace TellaRa.Droid.Activities.Calendar.Event;

public sealed class ResponseTimeSlotAsEmployeeWithMultipleParticipantsAdapter : SingleParticipantTimeSlotAdapter
{
    private enum TimeSlot
    {
        SubHeader,
        Item
    }

    private readonly int _numberOfParticipantsPerTimeSlot;

    public ResponseTimeSlotAsEmployeeWithMultipleParticipantsAdapter(RespondConversationMeetingActivity context,
        RespondConversationMeetingViewModel respondConversationMeetingViewModel) : base(context)
    {
        RespondConversationMeetingViewModel = respondConversationMeetingViewModel;
        // A missing per-slot participant count falls back to 1, so each index then yields one
        // subheader and one participant row.
        _numberOfParticipantsPerTimeSlot = respondConversationMeetingViewModel.ConversationMeetingViewModel.NumberOfParticipantsPerTimeSlot.GetValueOrDefault(1);
    }

    public override int SectionCount()
    {
        return RespondConversationMeetingViewModel?.ConversationMeetingViewModel?.Timeslots?.Count ?? 0;
    }

    public override int ItemsInSectionCount(int section)
    {
        if (RespondConversationMeetingViewModel == null)
        {
            return 0;
        }

        var timeSlot = RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots[section];
        // Each index gives one subheader plus one row per participant place; for example, 3
        // indexes with 2 participants each give 3 + 3 × 2 = 9 rows.
        return timeSlot.TimeslotIndexes.Count + (timeSlot.TimeslotIndexes.Count * _numberOfParticipantsPerTimeSlot);
    }

    public override int GetItemViewTypeForCell(IndexPath position)
    {
        var timeSlot = RespondConversationMeetingViewModel.TimeSlotsItemsForPickingAsAdmin[position.Section][position.Row];
        // Entries carrying a TimeSlotIndex map to SubHeader (0), which OnCreateViewHolderForCell
        // checks as viewType 0; all other entries map to Item.
        return timeSlot.TimeSlotIndex == null
            ? (int)TimeSlot.Item
            : (int)TimeSlot.SubHeader;
    }

    protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
    {
        var inflater = LayoutInflater.From(_context);

        if (viewType == 0)
        {
            var headerView = inflater.Inflate(Resource.Layout.cell_multiple_timeslot_subheader, parent, false);
            var headerViewHolder = new ResponseTimeSlotAsEmployeeWithMultipleParticipantsSubHeaderViewHolder(headerView);
            return headerViewHolder;
        }

        var cellView = inflater.Inflate(Resource.Layout.row_cell_response_timeslot, parent, false);
        var vh = new TimeSlotCellContentViewHolder(cellView, _context);

        // Removing each handler before adding it keeps it attached only once to this holder.
        vh.RowClickAction -= OnRowClickAction;
        vh.RowClickAction += OnRowClickAction;
        vh.OnDeleteAction -= OnDeleteAction;
        vh.OnDeleteAction += OnDeleteAction;

        return vh;
    }

    protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
    {
        var sectionItems = RespondConversationMeetingViewModel.TimeSlotsItemsForPickingAsAdmin[indexPath.Section];
        var currentItem = sectionItems[indexPath.Row];

        switch (holder)
        {
            case ResponseTimeSlotAsEmployeeWithMultipleParticipantsSubHeaderViewHolder headerViewHolder:
                headerViewHolder.BindData(currentItem.TimeSlotIndex);
                break;

            case TimeSlotCellContentViewHolder timeSlotViewHolder:
                // Finds the subheader entry in the same section whose index matches the answer's
                // selected index, so the participant row binds against its parent time slot index;
                // if none matches, the holder is left as it was.
                var holdingItem = sectionItems.Select(item => item.TimeSlotIndex).FirstOrDefault(index => index?.Index == currentItem.TimeSlotAnswer.SelectedTimeSlotIndex);
                if (holdingItem != null)
                {
                    timeSlotViewHolder.UpdateMultipleParticipantsData(
                        RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots[indexPath.Section],
                        holdingItem,
                        RespondConversationMeetingViewModel,
                        currentItem.TimeSlotAnswer,
                        indexPath);
                }
                break;
        }
    }
}
