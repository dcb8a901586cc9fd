/*
 * Lists the time slots of a conversation meeting as sections, each with a header, and the slot's
 * TimeslotIndexes as rows. All data comes from RespondConversationMeetingViewModel; until it and
 * its Timeslots are set, zero sections are reported. Row clicks either open a participant
 * selection screen for an administrator, whose answer registers a slot for a profile or blocks it,
 * or mark the row as selected for the user. The confirm button registers the row for the user, and
 * delete is forwarded to the owning activity. After a registration,
 * ServiceOperationUtils.CheckIfShouldContinue decides whether the activity reloads its data
 * through FetchDataAndBindToViews.
 */
namespace TellaRa.Droid.Activities.Calendar.MyCalendar
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Views;
    using AndroidX.RecyclerView.Widget;
    using TellaRa.Droid.Activities.Calendar.Event;
    using TellaRa.Droid.CustomViews;
    using TellaRa.Droid.Utils;
    using TellaRa.Enums.Calendar;
    using static TellaRa.Models.Calendar.Event.EventProfile;
    using TellaRa.ViewModels;
    using TellaRa.ViewModels.Calendar.ConversationMeeting;

    public class SingleParticipantTimeSlotAdapter : RecycleViewSectionAdapter
    {
        /// <summary>
        /// One instance is shared by every holder this adapter creates; the confirm and delete work
        /// both go through its Run.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        protected RespondConversationMeetingActivity _context;
        /// <summary>
        /// Rebuilt on each administrator row click from the concerning profiles, one entry per
        /// profile with FullName as its text.
        /// </summary>
        private List<SimplePickerViewModel<EventProfileDetails>> _responsePickerViewModels;
        private SimpleSpinnerAdapter<EventProfileDetails> _responsesAdapter;
        public RespondConversationMeetingViewModel RespondConversationMeetingViewModel { get; set; }

        public SingleParticipantTimeSlotAdapter(RespondConversationMeetingActivity context)
        {
            _context = context;
        }

        /// <summary>
        /// A missing view model, missing Timeslots or a null slot all give 0 rows; otherwise the
        /// count is that slot's TimeslotIndexes.
        /// </summary>
        public override int ItemsInSectionCount(int section)
        {
            if (RespondConversationMeetingViewModel?.ConversationMeetingViewModel.Timeslots == null)
            {
                return 0;
            }

            var timeSlot = RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots.ElementAt(section);
            if (timeSlot == null)
            {
                return 0;
            }

            return timeSlot.TimeslotIndexes.Count;
        }

        /// <summary>
        /// For example, a meeting with 3 time slots gives 3 sections, each with its own header.
        /// </summary>
        public override int SectionCount()
        {
            if (RespondConversationMeetingViewModel?.ConversationMeetingViewModel == null)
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
            View view = LayoutInflater.From(_context).Inflate(Resource.Layout.time_slot_meeting_cell, parent, false);
            var vh = new TimeSlotCellContentViewHolder(view, _context);
            // Removing before adding keeps exactly one subscription of this handler on the holder.
            vh.RowClickAction -= OnRowClickAction;
            vh.RowClickAction += OnRowClickAction;
            // The lambda captures vh, and ConfirmRegisterTimeSlotAsSelf reads its
            // TimeslotViewModel and TimeSlotIndexViewModel when the button is clicked, not when
            // the holder is created.
            vh.OnConfirmButtonClicked = () =>
            {
                _stressClickHelper.Run(async () => await ConfirmRegisterTimeSlotAsSelf(vh));
            };
            vh.OnDeleteAction -= OnDeleteAction;
            vh.OnDeleteAction += OnDeleteAction;
            return vh;
        }

        /// <summary>
        /// Passes the slot id, index and optional profile id straight on to the activity's
        /// OnDeleteClicked.
        /// </summary>
        protected void OnDeleteAction(long timeSlotId, int timeSlotIndex, int? concerningProfileId)
        {
            _stressClickHelper.Run(async () => { await _context.OnDeleteClicked(timeSlotId, timeSlotIndex, concerningProfileId); });
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            return new TimeSlotCellHeaderViewHolder(LayoutInflater.From(_context).Inflate(Resource.Layout.time_slot_header_meeting_cell, parent, false));
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // The section picks the time slot and the row picks the index within it; the whole
            // view model and indexPath are passed on to the holder.
            var timeslotViewModel = RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots[indexPath.Section];
            var timeSlotIndexViewModel = timeslotViewModel.TimeslotIndexes[indexPath.Row];

            (holder as TimeSlotCellContentViewHolder).UpdateData(timeslotViewModel, timeSlotIndexViewModel, RespondConversationMeetingViewModel, indexPath);
        }

        /// <summary>
        /// A null time slot Id is sent as 0 through GetValueOrDefault.
        /// </summary>
        private async Task ConfirmRegisterTimeSlotAsSelf(TimeSlotCellContentViewHolder vh)
        {
            await RespondConversationMeetingViewModel.RegisterTimeslot(vh.TimeslotViewModel.Id.GetValueOrDefault(), vh.TimeSlotIndexViewModel) ;
            // When the check fails, the method stops and the activity does not reload.
            if (!ServiceOperationUtils.CheckIfShouldContinue(_context))
            {
                return;
            }

            await _context.FetchDataAndBindToViews();
        }

        protected void OnRowClickAction(TimeSlotCellContentViewHolder vh, IndexPath indexPath)
        {
            // No click is handled at all while CanPickATimeslot is false.
            if (!RespondConversationMeetingViewModel.CanPickATimeslot)
            {
                return;
            }

            if (RespondConversationMeetingViewModel.PickTimeslotAsAdmin)
            {
                var concerningProfilesIncludingBlocked = RespondConversationMeetingViewModel.GetConcerningProfilesIncludingBlocked;
                // GetConcerningProfilesIncludingBlocked holds groups of profiles in Value;
                // SelectMany flattens them into one picker list.
                _responsePickerViewModels = concerningProfilesIncludingBlocked.SelectMany(x => x.Value).Select(x =>
                {
                    var model = new SimplePickerViewModel<EventProfileDetails>();
                    model.Text = x.FullName;
                    model.Value = x;
                    return model;
                }).ToList();
                // When this flag is false or the view model is null, the administrator branch only
                // rebuilds _responsePickerViewModels.
                if (RespondConversationMeetingViewModel?.ShouldShowNumberParticipantSelectionPage ?? false)
                {
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        var intent = RespondConversationMeetingParticipantSelectionActivity.NewIntent(_context, vh.TimeSlotIndexViewModel, concerningProfilesIncludingBlocked);
                        RespondConversationMeetingParticipantSelectionActivity.ResetOnRespondHandler();
                        // OnResponseSelected is reached through the activity type, so it is
                        // static; ResetOnRespondHandler is called just before this click's handler
                        // is added.
                        RespondConversationMeetingParticipantSelectionActivity.OnResponseSelected += async (type, details) =>
                        {
                            // A chosen profile id of 0 blocks the slot by its Index; any other id
                            // registers the slot for that profile.
                            if (details.InstitutionProfileId == 0)
                            {
                                var registerTimeSlot = await RespondConversationMeetingViewModel.RegisterBlockedTimeslot(vh.TimeslotViewModel.Id.GetValueOrDefault(), vh.TimeSlotIndexViewModel.Index);
                            }
                            else
                            {
                                var registerTimeSlot = await RespondConversationMeetingViewModel.RegisterTimeslot(vh.TimeslotViewModel.Id.GetValueOrDefault(), vh.TimeSlotIndexViewModel, details.InstitutionProfileId);
                            }

                            // As with self registration, the activity reloads only when this check
                            // passes.
                            if (!ServiceOperationUtils.CheckIfShouldContinue(_context))
                            {
                                return;
                            }

                            await _context.FetchDataAndBindToViews();
                        };
                        _context?.StartActivity(intent);
                    });
                }
            }
            else
            {
                // The row is only selected when picking as self is on and the slot allows picking
                // this index.
                if (CanSelectTimeSlotAsSelf(vh))
                {
                    SelectTimeSlotAsSelf(vh);
                }
            }
        }

        private void SelectTimeSlotAsSelf(TimeSlotCellContentViewHolder vh)
        {
            // The reset runs before the flag is set, so it cannot clear this index's new
            // selection.
            RespondConversationMeetingViewModel.ConversationMeetingViewModel.ResetSelectedTimeSlotIndexes();
            vh.TimeSlotIndexViewModel.ObservableSelected.Value = true;
        }

        private bool CanSelectTimeSlotAsSelf(TimeSlotCellContentViewHolder vh)
        {
            return RespondConversationMeetingViewModel.PickTimeslotAsSelf && vh.TimeslotViewModel.IsAllowedToPickTimeSlotItem(vh.TimeSlotIndexViewModel.Index);
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            var timeSlotViewModel = RespondConversationMeetingViewModel.ConversationMeetingViewModel.Timeslots[section];
            var viewHolder = holder as TimeSlotCellHeaderViewHolder;
            (viewHolder as TimeSlotCellHeaderViewHolder).IsChoosingTimeSlotWithMultipleParticipants = RespondConversationMeetingViewModel.ConversationMeetingViewModel.NumberOfParticipantsPerTimeSlot > 1;
            viewHolder.BindData(timeSlotViewModel, RespondConversationMeetingViewModel.ViewAsAdministrator);
        }
    }
}
