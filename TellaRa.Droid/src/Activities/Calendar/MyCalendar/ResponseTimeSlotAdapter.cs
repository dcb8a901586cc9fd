/*
 * Drives the meeting response screen's time slot list as a sectioned RecyclerView: each entry of
 * Timeslots is a section with a header, and each of its TimeslotIndexes is a content row. A row
 * click is ignored unless a slot can be picked. Otherwise it either builds the admin's list of
 * concerning profiles, optionally opening a participant selection screen, or toggles the confirm
 * button for self-picking, then collapses other visible rows. Confirming registers the slot, as
 * blocked for profile id 0, and reloads the activity's data. The admin profile list is built on
 * row click and read later by the response and OK handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Android.Content;
using TellaRa.ViewModels;
using TellaRa.Models.Calendar.Event;
using TellaRa.Enums.Calendar;
using static TellaRa.Models.Calendar.Event.EventProfile;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Activities.Calendar.Event;
using TellaRa.ViewModels.Calendar.ConversationMeeting;
using TellaRa.Droid.CustomViews;

namespace TellaRa.Droid.Activities.Calendar.MyCalendar;

public class ResponseTimeSlotAdapter : RecycleViewSectionAdapter
{
    protected RespondConversationMeetingActivity _context = null;

    private List<SimplePickerViewModel<EventProfileDetails>> _responsePickerViewModels;

    private SimpleSpinnerAdapter<EventProfileDetails> _responsesAdapter;

    private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

    /// <summary>
    /// Must be set before rows are created or bound, since those paths dereference it without a
    /// null check.
    /// </summary>
    public RespondConversationMeetingViewModel RespondConversationMeetingViewModel { get; set; }

    public ResponseTimeSlotAdapter(RespondConversationMeetingActivity context)
    {
        _context = context;
    }

    private void HideOtherSection(IndexPath indexPath)
    {
        // FindViewHolderForAdapterPosition returns null for positions with no attached holder, so
        // only rows currently on screen are collapsed; section headers fail the type test and are
        // skipped.
        var itemCount = _context._rcvTimeSlot.GetAdapter().ItemCount;
        for (var row = 0; row < itemCount; row++)
        {
            if (_context._rcvTimeSlot.FindViewHolderForAdapterPosition(row) is TimeSlotCellContentViewHolder holder)
            {
                // A holder is kept open only when both its section and its row match the clicked
                // IndexPath.
                if (holder.IndexPath.Row != indexPath.Row || holder.IndexPath.Section != indexPath.Section)
                {
                    holder.ChooseUserResponseLayout.Visibility = ViewStates.Gone;
                    holder.ConfirmButton.SetVisibility(false);
                }
            }
        }
    }

    public override int ItemsInSectionCount(int section)
    {
        if (RespondConversationMeetingViewModel?.ConversationMeetingViewModel.Timeslots == null)
        {
            return 0;
        }

        var timeslot =
           RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots.ElementAt(section);
        // A null time slot entry yields an empty section rather than a failure.
        if(timeslot == null)
        {
            return 0;
        }

        return timeslot.TimeslotIndexes.Count;
    }

    public override int SectionCount()
    {
        if(RespondConversationMeetingViewModel?.ConversationMeetingViewModel == null)
        {
            return 0;
        }

        if (RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots == null)
        {
            return 0;
        }

        return RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots.Count;
    }

    protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
    {
        var cellView = LayoutInflater.From(_context).Inflate(Resource.Layout.row_cell_response_timeslot, parent, false);
        var vh = new TimeSlotCellContentViewHolder(cellView, _context, RespondConversationMeetingViewModel.AllowToUpdate);
        vh.RowClickAction -= OnRowClickAction;
        vh.RowClickAction += OnRowClickAction;
        // The OK button is disabled while the registration and reload are awaited and is enabled
        // again afterwards.
        vh.OkClickAction = delegate
        {
            _stressClickHelper.Run(async () =>
            {
                vh.ButtonOk.Enabled = false;

                await OnOkClick(vh);

                vh.ButtonOk.Enabled = true;
            });
        };
        vh.OnDeleteAction -= OnDeleteAction;
        vh.OnDeleteAction += OnDeleteAction;
        vh.ResponseClickAction = OnResponseClick;

        return vh;
    }

    protected void OnDeleteAction(long timeSlotId, int timeSlotIndex, int? concerningProfileId)
    {
        _stressClickHelper.Run(async () =>
        {
            await _context.OnDeleteClicked(timeSlotId, timeSlotIndex, concerningProfileId);
        });
    }

    protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
    {
        var sectionView = LayoutInflater.From(_context).Inflate(Resource.Layout.header_row_cell_timeslot, parent, false);
        var vh = new TimeSlotCellHeaderViewHolder(sectionView);

        return vh;
    }

    protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
    {
        var timeSlotViewModel =
            RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots.ElementAt(indexPath.Section);
        // The row number indexes the section's TimeslotIndexes directly, since content rows map
        // one-to-one to indexes.
        var timeSlotIndex = timeSlotViewModel.TimeslotIndexes.ElementAt(indexPath.Row);

        (holder as TimeSlotCellContentViewHolder).BindData(timeSlotViewModel, timeSlotIndex, indexPath, RespondConversationMeetingViewModel.PickTimeslotAsAdmin);
    }

    private void OnResponseClick(int position)
    {
        // Keeps a single selection: for example, with 3 entries and position 1 the flags end as
        // false, true, false, and then the spinner adapter redraws if it exists.
        _responsePickerViewModels.ElementAt(position).IsSelected = true;

        for (var i = 0; i < _responsePickerViewModels.Count; i++)
        {
            if (i != position)
            {
                _responsePickerViewModels.ElementAt(i).IsSelected = false;
            }
        }

        _responsesAdapter?.RefreshData();
    }

    private async Task OnOkClick(TimeSlotCellContentViewHolder vh)
    {
        // Stays null when picking for oneself; null never equals 0, so that case always goes to
        // RegisterTimeslot without a profile.
        long? profileId = null;

        if (RespondConversationMeetingViewModel.PickTimeslotAsAdmin)
        {
            // The spinner's selected item id is used as the position in _responsePickerViewModels,
            // which requires item ids to equal positions.
            var selectedPosition = (int)vh.SpNotResponseList.SelectedItemId;
            var selectedChild = _responsePickerViewModels.ElementAt(selectedPosition);
            profileId = selectedChild.Value.InstitutionProfileId;
        }

        bool success;
        // Profile id 0 marks the blocked entry, which is registered through
        // RegisterBlockedTimeslot with only the slot id and index.
        if (profileId == 0)
        {
            success = await RespondConversationMeetingViewModel.RegisterBlockedTimeslot(vh.TimeslotViewModel.Id.GetValueOrDefault(), vh.TimeSlotIndexViewModel.Index);
        }
        else
        {
            success = await RespondConversationMeetingViewModel.RegisterTimeslot(vh.TimeslotViewModel.Id.GetValueOrDefault(), vh.TimeSlotIndexViewModel, profileId);
        }

        // Data is reloaded only when CheckIfShouldContinue accepts the activity; otherwise the
        // handler stops after registering.
        if (!ServiceOperationUtils.CheckIfShouldContinue(_context))
        {
            return;
        }

        await _context.LoadData();
    }

    protected void OnRowClickAction(TimeSlotCellContentViewHolder vh, IndexPath indexPath)
    {
        // When picking is not allowed the click does nothing, which also leaves other rows
        // expanded.
        if (!RespondConversationMeetingViewModel.CanPickATimeslot)
        {
            return;
        }

        if (RespondConversationMeetingViewModel.PickTimeslotAsAdmin)
        {
            var concerningProfilesIncludingBlocked = RespondConversationMeetingViewModel.GetConcerningProfilesIncludingBlocked;

            // Flattens the grouped profiles into one picker entry per profile, labelled by full
            // name, replacing any list from an earlier click.
            _responsePickerViewModels = concerningProfilesIncludingBlocked.SelectMany(x => x.Value).Select(x => new SimplePickerViewModel<EventProfileDetails>
            {
                Text = x.FullName,
                Value = x
            }).ToList();

            if (RespondConversationMeetingViewModel?.ShouldShowNumberParticipantSelectionPage == true)
            {
                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    // OnResponseSelected is static, so ResetOnRespondHandler is called before
                    // attaching the handler for this row's time slot and index.
                    var intent = RespondConversationMeetingParticipantSelectionActivity.NewIntent(_context, vh.TimeSlotIndexViewModel, concerningProfilesIncludingBlocked);
                    RespondConversationMeetingParticipantSelectionActivity.ResetOnRespondHandler();
                    RespondConversationMeetingParticipantSelectionActivity.OnResponseSelected += async (type, details) =>
                    {
                        // Uses the same routing as OnOkClick: profile id 0 registers a blocked
                        // slot, and any other id registers that profile.
                        if (details.InstitutionProfileId == 0)
                        {
                            await RespondConversationMeetingViewModel.RegisterBlockedTimeslot(vh.TimeslotViewModel.Id.GetValueOrDefault(), vh.TimeSlotIndexViewModel.Index);
                        }
                        else
                        {
                            await RespondConversationMeetingViewModel.RegisterTimeslot(vh.TimeslotViewModel.Id.GetValueOrDefault(), vh.TimeSlotIndexViewModel, details.InstitutionProfileId);
                        }

                        if (!ServiceOperationUtils.CheckIfShouldContinue(_context))
                        {
                            return;
                        }

                        await _context.LoadData();
                    };

                    _context?.StartActivity(intent);
                });
            }
        }
        else if (RespondConversationMeetingViewModel.PickTimeslotAsSelf
            && vh.TimeslotViewModel.IsAllowedToPickTimeSlotItem(vh.TimeSlotIndexViewModel.Index))
        {
            // Self-picking only toggles the confirm button, and only for indexes the time slot
            // allows to be picked.
            vh.ConfirmButton.SetVisibility(!vh.ConfirmButton.IsVisible());
        }

        // Runs for every allowed click, so only the clicked row can keep its response controls or
        // confirm button visible.
        HideOtherSection(indexPath);
    }

    protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
    {
        // The header receives the inverse of ShowMeetingLocationInOverview as its flag.
        var timeSlotViewModel = RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots.ElementAt(section);
        (holder as TimeSlotCellHeaderViewHolder).BindData(timeSlotViewModel, !RespondConversationMeetingViewModel.ShowMeetingLocationInOverview);
    }
}
