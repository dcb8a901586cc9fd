/*
 * Holds boolean presence switches and an array of department configurations, with no logic, so
 * callers read and set each value directly.
 */
using TellaRa.Models.ComeGo.PresenceConfiguration;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
    public class PresenceConfigurationViewModel
    {
        public bool SpareTimeActivity { get; set; }
        public bool SelfDecider { get; set; }
        public bool SendHome { get; set; }
        public bool PickUp { get; set; }
        public bool GoHomeWith { get; set; }
        public bool DropOffTime { get; set; }
        
        /// <summary>
        /// Departments is null unless a caller assigns it.
        /// </summary>
        public PresenceConfigurationDepartment[] Departments { get; set; }
    }
}
