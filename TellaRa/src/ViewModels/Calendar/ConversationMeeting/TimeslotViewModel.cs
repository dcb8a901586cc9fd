using System;
using System.Collections.Generic;
using System.Linq;
using I18NPortable;
using TellaRa.Mapper;
using TellaRa.Models.Calendar;
using TellaRa.Utils;
using TellaRa.ViewModels.Calendar.Resource;
using static TellaRa.Models.Calendar.Event.EventProfile;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting;

/// <summary>
/// One timeslot of a conversation meeting with its answers. The slot is split into bookable
/// indexes, one per TimeSlotIndexes entry; an answer points at an index by its position.
/// </summary>
public partial class TimeslotViewModel
{
    public TimeslotViewModel(TimeSlot ts, int? numberOfParticipantsPerTimeSlot = null)
    {
        Init(ts);
        Answers = ts.Answers?.ToList() ?? new List<TimeSlotAnswer>();
        PrimaryResource = ts.PrimaryResource == null ? null : AutoMapperConfig.AulaMapper.Map<ResourceViewModel>(ts.PrimaryResource);
        PrimaryResourceText = ts.PrimaryResourceText;
        // A meeting that names no number takes one participant per index.
        NumberOfParticipantsPerTimeSlot = numberOfParticipantsPerTimeSlot ?? 1;
    }

    public TimeslotViewModel(TimeSlotSimpleDto ts)
    {
        Init(ts);
        Answers = ts.Answers?.Select(a => new TimeSlotAnswer(a)).ToList() ?? new List<TimeSlotAnswer>();
        // The simple form only names the resource by id, which is what the resource filters compare.
        PrimaryResource = ts.BelongsToResource.HasValue ? new ResourceViewModel { Id = ts.BelongsToResource.Value } : null;
        NumberOfParticipantsPerTimeSlot = 1;
    }

    private void Init(BaseTimeSlotDto ts)
    {
        Id = ts.Id;
        StartDate = ts.StartDate;
        EndDate = ts.EndDate;
        TimeslotIndexes = ts.TimeSlotIndexes?.Select((index, position) => new TimeSlotIndexViewModel(position, index.StartTime, index.EndTime)).ToList()
                          ?? new List<TimeSlotIndexViewModel>();
    }

    public long? Id { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public List<TimeSlotAnswer> Answers { get; set; }

    public List<TimeSlotIndexViewModel> TimeslotIndexes { get; set; }

    public ResourceViewModel PrimaryResource { get; set; }

    public string PrimaryResourceText { get; set; }

    public int NumberOfParticipantsPerTimeSlot { get; set; }

    /// <summary>
    /// The profile the slot views answer for; set by the respond screen.
    /// </summary>
    public long ConcerningInstitutionProfileId { get; set; }

    /// <summary>
    /// The booked resource's name, else the free text given for the place.
    /// </summary>
    public string MeetingLocation => PrimaryResource?.Name ?? PrimaryResourceText;

    public static string TimeSlotRegisterLabelText => "CALENDAR_TIMESLOT_REGISTER_PERSON".Translate();

    public static string TimeSlotRemoveLabelText => "CALENDAR_TIMESLOT_REMOVE_REGISTRATION".Translate();

    public string TimeslotFullDate => DateUtils.GetFullDateIncludingWeekName(StartDate);

    private IEnumerable<TimeSlotAnswer> AnswersOfIndex(int index) =>
        Answers.Where(a => !a.IsEmptyAnswer && a.SelectedTimeSlotIndex == index);

    /// <summary>
    /// An answer with a concerning profile books the index for that person.
    /// </summary>
    public bool IsTimeslotIndexChosen(int index) => AnswersOfIndex(index).Any(a => a.ConcerningProfile != null);

    /// <summary>
    /// An answer without a concerning profile is a block set by the organiser.
    /// </summary>
    public bool IsTimeSlotBlocked(int index) => AnswersOfIndex(index).Any(a => a.ConcerningProfile == null);

    public EventProfileDetails GetChosenProfileForTimeslotIndex(int index) =>
        AnswersOfIndex(index).FirstOrDefault(a => a.ConcerningProfile != null)?.ConcerningProfile;

    /// <summary>
    /// An administrator gets the index's first answer, blocks included; anyone else only the answer
    /// for the concerning profile. Without one, an empty answer for the index.
    /// </summary>
    public TimeSlotAnswer GetChosenAnsweringProfileForTimeslotIndex(int index, bool pickTimeslotAsAdmin)
    {
        var answer = pickTimeslotAsAdmin
            ? AnswersOfIndex(index).FirstOrDefault()
            : AnswersOfIndex(index).FirstOrDefault(a => a.ConcerningProfile?.InstitutionProfileId == ConcerningInstitutionProfileId);
        return answer ?? TimeSlotAnswer.CreateEmptyAnswer(TimeslotIndexes.FirstOrDefault(x => x.Index == index)
                                                           ?? new TimeSlotIndexViewModel(index, StartDate, EndDate));
    }

    public int GetUniqueConcerningProfilesCount(int index) =>
        AnswersOfIndex(index).Where(a => a.ConcerningProfile != null)
            .Select(a => a.ConcerningProfile.InstitutionProfileId).Distinct().Count();

    /// <summary>
    /// Seats left at the index: the blocked index has none, otherwise the participants per slot
    /// less the answers already given.
    /// </summary>
    public int GetNumberOfAvailableSeats(int index) => IsTimeSlotBlocked(index)
        ? 0
        : Math.Max(0, NumberOfParticipantsPerTimeSlot - AnswersOfIndex(index).Count());

    public bool IsAllowedToPickTimeSlotItem(int index) => GetNumberOfAvailableSeats(index) > 0;

    /// <summary>
    /// Indexes of the slot with at least one free seat.
    /// </summary>
    public int NumberOfAvailableSlots => TimeslotIndexes.Count(x => GetNumberOfAvailableSeats(x.Index) > 0);

    public string NumberOfAvailableSlotsString => string.Format("CALENDAR_TIMESLOT_AVAILABLE_SLOTS".Translate(), NumberOfAvailableSlots, TimeslotIndexes.Count);

    /// <summary>
    /// Free seats of the index out of the seats per slot; empty without an index.
    /// </summary>
    public string GetAvailableSlotTextOfTimeSlot(TimeSlotIndexViewModel index) => index == null
        ? string.Empty
        : string.Format("CALENDAR_TIMESLOT_AVAILABLE_SEATS".Translate(), GetNumberOfAvailableSeats(index.Index), NumberOfParticipantsPerTimeSlot);

    public string GetParticipantNameAndMetaData(EventProfileDetails profile) =>
        string.IsNullOrEmpty(profile?.Metadata) ? profile?.FullName : $"{profile.FullName} ({profile.Metadata})";

    /// <summary>
    /// The booked person's name, the blocked text, or the free seats of the index.
    /// </summary>
    public string GetAvailableTimeSlotsOrRegisteredParticipantText(int index)
    {
        var chosenProfile = GetChosenProfileForTimeslotIndex(index);
        if (chosenProfile != null)
        {
            return GetParticipantNameAndMetaData(chosenProfile);
        }

        return IsTimeSlotBlocked(index)
            ? "CALENDAR_TIMESLOT_CELL_BLOCKED".Translate()
            : GetAvailableSlotTextOfTimeSlot(TimeslotIndexes.FirstOrDefault(x => x.Index == index));
    }

    public void ResetTimeSlotIndexesSelectedState()
    {
        TimeslotIndexes.ForEach(x => x.ObservableSelected.Value = false);
    }

    /// <summary>
    /// One bookable part of the slot; Index is its position in the slot's index list.
    /// </summary>
    public class TimeSlotIndexViewModel
    {
        public TimeSlotIndexViewModel(int index, DateTime startTime, DateTime endTime)
        {
            Index = index;
            StartTime = startTime;
            EndTime = endTime;
        }

        public int Index { get; }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }

        /// <summary>
        /// Whether the user has picked this index on the respond screen.
        /// </summary>
        public Observable<bool> ObservableSelected { get; } = new Observable<bool>(false);

        public string StartEndTimeString => $"{DateUtils.GetTime(StartTime)} - {DateUtils.GetTime(EndTime)}";

        public string StartEndTimeWithPrefixString => $"Kl. {StartEndTimeString}";
    }
}
