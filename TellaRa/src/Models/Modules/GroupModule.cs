/*
 * Ties a module to a group entry, with a dashboard visibility flag.
 */
using TellaRa.Models.ProfileModels;

namespace TellaRa.Models.Modules
{
    public class GroupModule
    {
        public long Id { get; set; }

        public bool ShowOnDashboard { get; set; }

        public ModuleDto Module { get; set; }
    }
}
