/*
 * Carries one presence registration's detail, with the status, location, sleep intervals and times
 * that a view shows or edits.
 */
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ProfileModels;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
    public class PresenceRegistrationDetailViewModel
    {
        public int Id { get; set; }
        public InstitutionProfile InstitutionProfile { get; set; }
        public MainGroup MainGroup { get; set; }
        public PresenceStatusEnum Status { get; set; }
        /// <summary>
        /// NewStatus is nullable beside the non-nullable Status, so a detail can hold a current
        /// status with or without a second one.
        /// </summary>
        public PresenceStatusEnum? NewStatus { get; set; }
        public int? LocationId { get; set; }
        public SleepIntervalsViewModel SleepIntervals { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Entry and exit times are kept as strings, and nothing here parses or validates them.
        /// </summary>
        public string EntryTime { get; set; }
        public string ExitTime { get; set; }
        public string ExitWith { get; set; }
    }
}
