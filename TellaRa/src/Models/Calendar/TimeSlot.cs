/*
 * Three time-slot shapes share a base that holds start, end, id and the list of slot indexes.
 */
using System;
using System.Collections.Generic;
using TellaRa.Models.Resources;

namespace TellaRa.Models.Calendar;

public class BaseTimeSlotDto
{
    public DateTime EndDate { get; set; }

    public DateTime StartDate { get; set; }

    public long Id { get; set; }  // TimeSlotId

    public List<TimeSlotIndex> TimeSlotIndexes { get; set; }
}

/// <summary>
/// Full form, with answers as TimeSlotAnswer objects and the primary resource as an object plus its
/// text.
/// </summary>
public class TimeSlot : BaseTimeSlotDto
{
    public List<TimeSlotAnswer> Answers { get; set; }

    public Resource PrimaryResource { get; set; }

    public string PrimaryResourceText { get; set; }
}

/// <summary>
/// Compact form, where answers carry only ids and the resource is a nullable id.
/// </summary>
public class TimeSlotSimpleDto : BaseTimeSlotDto
{
    public List<TimeSlotAnswerSimpleDto> Answers { get; set; }

    public long? BelongsToResource { get; set; }
}
