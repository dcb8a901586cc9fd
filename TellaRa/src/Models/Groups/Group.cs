/*
 * Models a group as returned by the server: identity, access, status, role, type, memberships, and
 * its module and widget configuration. It also serves as a landscape entity for calendar and image
 * views. The dashboard lists are filtered and sorted on every read. Equality compares only Id. The
 * explicit GroupType setter wins over the deserialized Type.
 */
using TellaRa.Enums;
using TellaRa.Enums.Calendar;
using TellaRa.Enums.Groups;
using TellaRa.Interfaces.Calendar;
using TellaRa.Models.Modules;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.Widgets;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;
using TellaRa.ViewModels.Calendar.Birthday;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Models.Groups
{
    public class Group : IEquatable<Group>, ILandscapeEntity
    {
        [JsonIgnore]
        public long EntityId => Id;

        [JsonIgnore]
        public ImageViewModel LandscapeImageViewModel => new ImageViewModel(this);

        /// <summary>
        /// A group never claims a birthday entry, so this always returns false.
        /// </summary>
        public bool BelongToBirthdayEvent(BirthdayViewModel birthday)
        {
            return false;
        }

        /// <summary>
        /// Calendar membership is decided by the event itself from this group's Id.
        /// </summary>
        public bool BelongToEvent(BaseEventViewModel ev)
        {
            return ev.IsBelongToGroupOfGroupDashboard(Id);
        }

        public long Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public object MembershipType { get; set; }

        public string[] MembershipInstitutions { get; set; }

        public string Access { get; set; }

        public bool CurrentUserCanAccessGroupDashBoard { get; set; }

        public string Status { get; set; }

        public GroupRole Role { get; set; }

        public bool DashboardEnabled { get; set; }

        public string InstitutionCode { get; set; }

        public GroupTypeEnum Type { get; set; }

        [JsonIgnore]
        public List<GroupModule>FilteredModuleConfigurations
        {
            // Each read builds a new list. It keeps only modules marked for the dashboard whose
            // module type is in the supported group set, ordered by module id. ValidGroupModules
            // must be non-null.
            get
            {
                return ValidGroupModules
                    .Where(x => x.ShowOnDashboard && ModuleType.SupportedModulesIngroup.Contains(x.Module.Type)).OrderBy(x=>x.Module.Id).ToList();
            }
        }

        [JsonIgnore]
        public List<GroupWidget> FilterWidgetConfigurations
        {
            // Each read builds a new list of widgets that are usable on mobile and shown on the
            // dashboard, ordered by widget id.
            get
            {
                return ValidGroupWidgets
                    .Where(x => x.Widget.CanAccessOnMobile && x.ShowOnDashboard).OrderBy(x=>x.Widget.Id).ToList();
            }
        }

        public List<GroupModule> ValidGroupModules { get; set; }

        public bool AllowMembersToBeShown { get; set; }

        public List<GroupWidget> ValidGroupWidgets { get; set; }

        public List<GroupMembership> Memberships { get; set; }

        public DateTime? EndTime { get; set; }

        private GroupTypeEnum _groupType;

        /// <summary>
        /// Precedence is the explicitly set value, then Type, then Institutional as the fallback
        /// when both are Unknown.
        /// </summary>
        public GroupTypeEnum GroupType
        {
            get
            {
                if (_groupType != GroupTypeEnum.Unknown)
                {
                    return _groupType;
                }

                if (Type != GroupTypeEnum.Unknown)
                {
                    return Type;
                }

                return GroupTypeEnum.Institutional;
            }
            set => _groupType = value;
        }

        /// <summary>
        /// Two groups with the same Id are equal even if their other fields differ. A null argument
        /// is never equal.
        /// </summary>
        public bool Equals(Group other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Id == other.Id;
        }
    }
}
