/*
 * Holds one vacation period with its dates, remark and child ids. The event constructor converts
 * the event's start and end to UTC and marks the entry active. The hash combines StartDate,
 * EndDate and Remark only, so ChildIds, CanEditStartDate and VacationActive do not change it.
 */
using System;
using TellaRa.Models.Calendar.Event;
using System.Collections.Generic;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

public class VacationEntryViewModel : BaseViewModel
{
    public VacationEntryViewModel()
    {
    }

    public VacationEntryViewModel(EventDetailsDto ev)
    {
        StartDate = ev.StartDateTime.ToUniversalTime();
        EndDate = ev.EndDateTime.ToUniversalTime();
        // A null description becomes an empty remark.
        Remark = ev.Description == null ? "" : ev.Description.ToString();
        VacationActive = new List<bool> { true };
        CanEditStartDate = ev.CanEditStartDate;
    }

    public bool? CanEditStartDate { get; set; } = true;

    public List<long> ChildIds { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public string Remark { get; set; }

    public List<bool> VacationActive { get; set; }

    public override int GetHashCode()
    {
        return Utils.GenerateHashCode(StartDate, EndDate, Remark);
    }
}
