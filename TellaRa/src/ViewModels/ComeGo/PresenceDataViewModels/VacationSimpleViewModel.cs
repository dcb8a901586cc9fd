/*
 * Shows a calendar event as a vacation entry, with its start and end converted to UTC and no extra
 * info or event state.
 */
using TellaRa.Models.Calendar.Event;
using TellaRa.ViewModels.Calendar;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels;

public class VacationSimpleViewModel : EventViewModel
{
    public VacationSimpleViewModel()
    {
    }

    public VacationSimpleViewModel(EventSimpleDto ev) : base(ev)
    {
        // Start and end are converted with ToUniversalTime after the base constructor runs, so
        // these values replace whatever the base set for them.
        StartDate = ev.StartDateTime.ToUniversalTime();
        EndDate = ev.EndDateTime.ToUniversalTime();
    }
    
    public override string ExtraInfo => string.Empty;
    public override bool ShouldShowEventState => false;
}
