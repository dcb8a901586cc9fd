/*
 * Helpers that turn portal role strings and recipients into app models, join names, look up an
 * institution's short name in the active profile and build initials from display names.
 * IsInitialFormat checks whether a string already looks like initials, while UserAbbreviation
 * builds such initials from a full name, and both stay within five characters.
 */
using System.Linq;
using TellaRa.DTOs.AddRecipientToThreadDTOs;
using TellaRa.DTOs.SearchRecipientsDtos;
using TellaRa.Enums;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;

namespace TellaRa.Utils
{
    public static class UserUtils
    {
        /// <summary>
        /// Caps how many name parts give a letter, so an abbreviation is never longer than five
        /// characters.
        /// </summary>
        private const int AbbrivationMaxNumberOfNames = 5;

        public static PortalRole GetInstitutionRole(string role)
        {
            // Matching is exact and case-sensitive, so "Employee", an unknown word or null all
            // fall through to PortalRole.Other.
            switch (role)
            {
                case "employee":
                    return PortalRole.Employee;
                case "guardian":
                    return PortalRole.Guardian;
                case "child":
                    return PortalRole.Child;
                case "otp":
                    return PortalRole.Otp;
                default:
                    return PortalRole.Other;
            }
        }

        public static Person RecipientToPerson(Recipient recipient)
        {
            // Only these four fields are copied; every other Person property keeps its default.
            return new Person
            {
                ProfileId = recipient.ProfileId, AulaEmail = recipient.Email, Role = recipient.Role,
                InstitutionCode = recipient.InstitutionCode
            };
        }

        public static string GetFullNameFromInstitutionProfile(InstitutionProfile profile)
        {
            // A null first or last name becomes empty, leaving a stray space, e.g. null and
            // "Hansen" give " Hansen".
            return $"{profile.FirstName} {profile.LastName}";
        }

        public static string InstitutionAbbreviation(this string institutionCode)
        {
            // A profile with null Institutions yields an empty abbreviation.
            string institutionName = ProfileManager.Instance?.Profile?.Institutions?
                .FirstOrDefault(i => i.InstitutionCode == institutionCode)?.ShortName;
            // No institution with this code, or one without a ShortName, also yields an empty
            // string.
            return institutionName ?? string.Empty;
        }

        public static bool IsInitialFormat(string initialsCandidate)
        {
            const int maxInitials = 5;
            if (string.IsNullOrWhiteSpace(initialsCandidate))
            {
                return false;
            }

            if (initialsCandidate.Length > maxInitials)
            {
                return false;
            }

            // Each character must be an uppercase letter, a digit or '+', e.g. "AB+2" passes while
            // "Ab" fails.
            return initialsCandidate.All(character => char.IsUpper(character) || char.IsDigit(character) || character == '+');
        }

        public static string UserAbbreviation(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return "";
            }

            var groupHintStart = name.IndexOf('(');
            // The hint is cut only when '(' is past index 0, e.g. "Anna Berg (3A)" becomes "Anna
            // Berg"; a name starting with '(' is kept whole.
            if (groupHintStart > 0)
            {
                name = name.Substring(0, groupHintStart).Trim();
            }

            // Splits on spaces only and upper-cases each part's first letter, e.g. "jens peter
            // hansen" gives "JPH".
            return new string(name
                .Split(' ', System.StringSplitOptions.RemoveEmptyEntries)
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .Take(AbbrivationMaxNumberOfNames)
                .Select(p => char.ToUpperInvariant(p[0]))
                .ToArray());
        }
    }
}
