/*
 * Carries a start, an end, an all-day flag, the profile ids to check and an optional event id to
 * leave out.
 */
using System;

namespace TellaRa.Models.Calendar.Event;

public class CheckEventConflictInput
{
    public DateTime Start { get; set; }

    public DateTime End { get; set; }

    public bool AllDay { get; set; }

    public long[] InstitutionProfileIds { get; set; }

    public long? ExcludeEventId { get; set; }
}
