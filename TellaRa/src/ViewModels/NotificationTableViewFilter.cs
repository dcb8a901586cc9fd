/*
 * Builds a notification filter from the current delegate, profile and selections at construction
 * time, and compares two filters by value. Children ids are filled only for guardians. Institution
 * codes come from the selected institutions for employees, or from the active children's
 * institutions for guardians. Equals ignores the order of both arrays.
 */
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using System;
using System.Linq;

namespace TellaRa.ViewModels
{
    public class NotificationTableViewFilter : IEquatable<NotificationTableViewFilter>
    {
        /// <summary>
        /// Set only by the constructor; it is empty for users who are not guardians.
        /// </summary>
        public long[] ActiveChildrenIds
        {
            get;
        }

        public string[] ActiveInstitutionCodes { get; set; } = Array.Empty<string>();

        public long? OtherCalendarsOwnerInstProfileId { get; set; }

        public NotificationTableViewFilter()
        {
            OtherCalendarsOwnerInstProfileId = DelegateAccessManager.Instance.CurrentDelegate?.InstitutionProfileId;
            ActiveChildrenIds = ProfileManager.Instance.IsGuardian() ? ProfileManager.Instance.GenerateInstProfileIds(true, true).ToArray() : Array.Empty<long>();

            // The employee check runs first and returns, so a profile that is both employee and
            // guardian takes its codes from the selected institutions while still keeping its
            // children ids.
            if (ProfileManager.Instance.IsEmployee())
            {
                ActiveInstitutionCodes = ProfileManager.Instance.SelectedInstitutions.Select(x => x.InstitutionCode).ToArray();
                return;
            }
            
            if (ProfileManager.Instance.IsGuardian())
            {
                // Keeps only selected children whose profile id is among ActiveChildrenIds, so a
                // guardian with no matching child ends up with an empty array.
                var activeInstitutions = ProfileManager.Instance.SelectedChildren
                                                                                .FindAll(x => ActiveChildrenIds.Contains(x.InstProfileId))
                                                                                .Select(x => x.InstCode).ToArray();
                ActiveInstitutionCodes = activeInstitutions;
                
            }
        }

        public bool Equals(NotificationTableViewFilter other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var AreIntEqual = OtherCalendarsOwnerInstProfileId == other.OtherCalendarsOwnerInstProfileId;

            var AreChildrenEqual = ActiveChildrenIds.Count() == other.ActiveChildrenIds.Count() &&
                   ActiveChildrenIds.All((cId) => other.ActiveChildrenIds.Any((ocId) => ocId == cId));

            var AreInstitutionsEqual = ActiveInstitutionCodes.Count() == other.ActiveInstitutionCodes.Count() && 
                ActiveInstitutionCodes.All(iId => other.ActiveInstitutionCodes.Any(ocId => ocId == iId));
              
            
            return AreIntEqual && AreChildrenEqual && AreInstitutionsEqual;
        }
    }
}
