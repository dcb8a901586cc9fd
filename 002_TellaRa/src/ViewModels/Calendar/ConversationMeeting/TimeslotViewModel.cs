using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Mapper;
using TellaRa.Models.Calendar;
using TellaRa.ViewModels.Calendar.Resource;

namespace TellaRa.ViewModels.Calendar.ConversationMeeting;

/// <summary>
/// One timeslot of a conversation meeting with its answers. The slot is split into bookable
/// indexes, one per TimeSlotIndexes entry; an answer points at an index by its position.
/// </summary>
public class TimeslotViewModel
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
    }
}
