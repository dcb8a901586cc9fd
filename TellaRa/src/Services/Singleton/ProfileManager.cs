using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.Institutions;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.ProfileModels;
using TellaRa.Utils;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// Holds the signed-in user's profile as the backend returned it (ProfileServiceManager fills
    /// it after sign-in) and answers the role, selection and id questions the screens ask about it.
    /// Everything here reads the current Profile, so a new profile is seen at once.
    /// </summary>
    public partial class ProfileManager
    {
        private static ProfileManager _instance;
        private static readonly object _lock = new object();

        public static ProfileManager Instance
        {
            get
            {
                lock (_lock)
                {
                    return _instance ??= new ProfileManager();
                }
            }
        }

        /// <summary>
        /// The profile context of the current login; null before sign-in and after a reset.
        /// </summary>
        public Profile Profile { get; set; }

        /// <summary>
        /// Every portal role the login holds (one per profile the backend lists for it). Null when
        /// the request for them failed, which makes the login invalid.
        /// </summary>
        public List<PortalRole> PortalRoles { get; set; }

        /// <summary>
        /// The children's institution profiles with their relations, as the login's profiles list them.
        /// </summary>
        public List<InstitutionProfileChild> AllChildrenInstitutionProfiles { get; set; }

        public bool IsLatestDataPolicyAccepted { get; set; }

        public bool IsContactInfoEditable { get; set; }

        /// <summary>
        /// True when the login has an institution profile it has not been onboarded for.
        /// </summary>
        public bool HasNewInstitutionForMasterDataOnboarding { get; set; }

        /// <summary>
        /// The backend's answer on consent age; used when the profile carries no birthday.
        /// </summary>
        public bool? OverConsentAge { get; set; }

        public bool HasConsents { get; set; }

        public bool IsLoggingOut { get; private set; }

        /// <summary>
        /// The role of the current profile, read from its portal role string; Other when there is
        /// no profile or the string is unknown.
        /// </summary>
        public PortalRole PortalRole => PortalRoleHelpers.ToPortalRoleEnum(Profile?.PortalRole) ?? PortalRole.Other;

        public bool IsEmployee() => Profile != null && PortalRole == PortalRole.Employee;

        public bool IsGuardian() => Profile != null && PortalRole == PortalRole.Guardian;

        public bool IsChild() => Profile != null && PortalRole == PortalRole.Child;

        /// <summary>
        /// A leader at any of the profile's institutions.
        /// </summary>
        public bool IsLeader => GetInstitutions().Any(i => i.InstitutionRole == InstitutionRole.Leader);

        public long? ProfileId => Profile?.InstitutionProfile?.ProfileId;

        public long? InstitutionProfileId => Profile?.InstitutionProfile?.InstitutionProfileId;

        public string UserId => Profile?.UserId;

        public string FullName => Profile?.FullName;

        /// <summary>
        /// The institution profile ids of the profile's institutions and of its children.
        /// </summary>
        public List<long> InstitutionProfileIdList => Profile?.InstitutionProfileIds ?? new List<long>();

        public List<long> ChildrenIdList => GetChildren().Select(c => c.InstProfileId).ToList();

        public List<Institution> GetInstitutions() => Profile?.Institutions ?? new List<Institution>();

        public List<ChildProfile> GetChildren() => Profile?.Children ?? new List<ChildProfile>();

        public List<Institution> SelectedInstitutions => GetInstitutions().Where(i => i.Selected).ToList();

        public List<ChildProfile> SelectedChildren => GetChildren().Where(c => c.Selected).ToList();

        public List<long> SelectedInstitutionProfileIds =>
            SelectedInstitutions.Select(i => i.InstitutionProfileId).ToList();

        public List<long> SelectedChildrenInstitutionProfileIds =>
            SelectedChildren.Select(c => c.InstProfileId).ToList();

        public bool AllInstitutionsAreSelected => GetInstitutions().All(i => i.Selected);

        public bool AllChildrenAreSelected => GetChildren().All(c => c.Selected);

        public bool IsSelectingMultipleInstitutions =>
            (IsGuardian() ? GetInstitutionsFromSelectedChildren() : SelectedInstitutions).Count > 1;

        /// <summary>
        /// Institution codes of the selected institutions and of the selected children's
        /// institutions, each once, in that order.
        /// </summary>
        public IEnumerable<string> GetInstCodeForSelectedInstitutionsAndChildren =>
            SelectedInstitutions.Select(i => i.InstitutionCode)
                .Concat(SelectedChildren.Select(c => c.InstCode))
                .Distinct();

        public List<int> OverviewWidgetIds =>
            Profile?.PageConfiguration?.FilteredOverviewWidgetConfigurations?.Select(w => w.Widget?.Id ?? w.Id).ToList();

        public List<int> CalendarWidgetIds =>
            Profile?.PageConfiguration?.FilteredCalendarWidgetConfigurations?.Select(w => w.Widget?.Id ?? w.Id).ToList();

        /// <summary>
        /// The institution profile ids the user acts with. Guardians give their children's ids
        /// and, unless childrenOnlyForGuardian, their own institution profile ids too; every other
        /// role gives its institutions' profile ids. With onlySelected, only what the top bar has
        /// selected counts.
        /// </summary>
        public List<long> GenerateInstProfileIds(bool onlySelected, bool childrenOnlyForGuardian = false)
        {
            var institutions = onlySelected ? SelectedInstitutions : GetInstitutions();
            var ownIds = institutions.Select(i => i.InstitutionProfileId);

            if (!IsGuardian())
            {
                return ownIds.ToList();
            }

            var children = onlySelected ? SelectedChildren : GetChildren();
            var childIds = children.Select(c => c.InstProfileId);

            return (childrenOnlyForGuardian ? childIds : ownIds.Concat(childIds)).Distinct().ToList();
        }

        /// <summary>
        /// A child's custody or extended access, looked up by the child's institution profile id.
        /// An unknown child has none.
        /// </summary>
        public bool ChildHasCustodyOrExtendedAccess(long childInstProfileId)
        {
            return GetChildren().Any(c => c.InstProfileId == childInstProfileId && c.HasCustodyOrExtendedAccess);
        }

        /// <summary>
        /// The profile id behind one of the user's own institution profile ids (or a child's),
        /// null when the id is not the user's.
        /// </summary>
        public long? GetProfileIdByInstProfileId(long instProfileId)
        {
            if (Profile == null)
            {
                return null;
            }

            if (GetInstitutions().Any(i => i.InstitutionProfileId == instProfileId) ||
                Profile.InstitutionProfile?.InstitutionProfileId == instProfileId)
            {
                return Profile.InstitutionProfile?.ProfileId;
            }

            return GetChildren().FirstOrDefault(c => c.InstProfileId == instProfileId)?.ProfileId;
        }

        public Institution GetInstitutionByCode(string institutionCode) =>
            GetInstitutions().FirstOrDefault(i => i.InstitutionCode == institutionCode);

        /// <summary>
        /// The institutions where a selected child goes, each once.
        /// </summary>
        public List<Institution> GetInstitutionsFromSelectedChildren()
        {
            var childCodes = SelectedChildren.Select(c => c.InstCode).ToList();
            return GetInstitutions().Where(i => childCodes.Contains(i.InstitutionCode)).ToList();
        }

        public List<ChildProfile> GetChildrenByInstitutionCode(string institutionCode) =>
            GetChildren().Where(c => c.InstCode == institutionCode).ToList();

        public List<string> GetChildrenNameById(long childInstProfileId) =>
            GetChildren().Where(c => c.InstProfileId == childInstProfileId).Select(c => c.Name).ToList();

        /// <summary>
        /// The user's own institution profile ids at the given institution.
        /// </summary>
        public List<long> GetOwnInstitutionProfileIdByInstitution(string institutionCode) =>
            GetInstitutions().Where(i => i.InstitutionCode == institutionCode).Select(i => i.InstitutionProfileId).ToList();

        /// <summary>
        /// The ids the user acts with at one institution: guardians give their children there,
        /// everyone else their own institution profile there.
        /// </summary>
        public long[] GetRegardingInstitutionProfileIdsByInstitutionCode(string institutionCode)
        {
            if (IsGuardian())
            {
                return GetChildrenByInstitutionCode(institutionCode).Select(c => c.InstProfileId).ToArray();
            }

            return GetOwnInstitutionProfileIdByInstitution(institutionCode).ToArray();
        }

        /// <summary>
        /// True when the institution is one of the user's or lies under the administrative
        /// authority of one of them.
        /// </summary>
        public bool InstitutionIsInAdminAuthority(string institutionCode)
        {
            return GetInstitutions().Any(i => i.InstitutionCode == institutionCode ||
                                              (i.AdministrativeAuthority?.InstitutionCodes?.Contains(institutionCode) ?? false));
        }

        /// <summary>
        /// True when at least one module of the profile's page configuration is one the app
        /// supports.
        /// </summary>
        public bool HasAnySupportedModules()
        {
            return Profile?.PageConfiguration?.ModuleConfigurations?
                .Any(m => ModuleType.SupportedModules.Contains(m.Module?.Type)) ?? false;
        }

        /// <summary>
        /// A child over the consent age at one of its institutions may consent for itself; the
        /// backend's answer counts, else the birthday.
        /// </summary>
        public bool IsAboveConsentAgeInOneInstitution => OverConsentAge ?? IsOlderThan15();

        public bool IsOlderThan15() => IsAtLeast(15);

        public bool Is18OrOlder() => IsAtLeast(18);

        /// <summary>
        /// Uses the birthday of the institution profile; without one, only the backend's consent
        /// age answer (given at 15) can tell.
        /// </summary>
        private bool IsAtLeast(int years)
        {
            var birthday = Profile?.InstitutionProfile?.Birthday;
            if (birthday.HasValue)
            {
                return DateUtils.CalculateAge(birthday.Value) >= years;
            }

            return years <= 15 && (OverConsentAge ?? false);
        }

        /// <summary>
        /// The profile's institutions with the given code; empty when there is none.
        /// </summary>
        public static List<Institution> GetRelatedInstitutions(string institutionCode)
        {
            return Instance.GetInstitutions().Where(i => i.InstitutionCode == institutionCode).ToList();
        }

        /// <summary>
        /// The user's children among the ones a thread concerns, matched by profile id.
        /// </summary>
        public static List<ChildProfile> GetRelatedChildrenProfiles(IEnumerable<MessageRegardingChildren> regardingChildren)
        {
            var ids = regardingChildren?.Select(c => c.ProfileId).ToList() ?? new List<long>();
            return Instance.GetChildren().Where(c => ids.Contains(c.ProfileId)).ToList();
        }

        /// <summary>
        /// Forgets the profile and what came with it; the next sign-in fetches it again.
        /// </summary>
        public void ResetProfileSingleton()
        {
            lock (_lock)
            {
                _instance = new ProfileManager();
            }
        }
    }
}
