/*
 * Converts InstitutionRole values to and from the strings held in InstitutionRoleDictionary, to
 * translated labels, and to the broader PortalRole. The dictionary serves both directions:
 * ToInstitutionRoleString searches it by value and ToInstitutionRoleEnum by key, so a role string
 * read in and written back out round-trips whenever it has an entry. ToUIString and ToPortalRole
 * are separate switches and do not consult the dictionary, so adding a role means updating all
 * three places.
 */
using System.Collections.Generic;
using System.Linq;
using I18NPortable;

namespace TellaRa.Enums
{
    public static class InstitutionRoleUtils
    {
        /// <summary>
        /// Most keys are the lowercased enum name, so Leader becomes "leader", built with the
        /// current culture's ToLower. The three multi-word roles use hand-written hyphenated keys
        /// such as "preschool-teacher".
        /// </summary>
        private static Dictionary<string, InstitutionRole> InstitutionRoleDictionary =
            new Dictionary<string, InstitutionRole>()
            {
                { InstitutionRole.Unknown.ToString().ToLower(), InstitutionRole.Unknown },
                { InstitutionRole.Guardian.ToString().ToLower(), InstitutionRole.Guardian},
                { InstitutionRole.Daycare.ToString().ToLower(), InstitutionRole.Daycare},
                { InstitutionRole.Leader.ToString().ToLower(), InstitutionRole.Leader},
                { "preschool-teacher", InstitutionRole.PreschoolTeacher},
                { InstitutionRole.Teacher.ToString().ToLower(), InstitutionRole.Teacher},
                { "early-student", InstitutionRole.EarlyStudent},
                { "middle-late-student", InstitutionRole.MiddleLateStudent},
                { InstitutionRole.Child.ToString().ToLower(), InstitutionRole.Child},
                { InstitutionRole.Other.ToString().ToLower(), InstitutionRole.Other},
            };
        
        
        public static string ToInstitutionRoleString(this InstitutionRole role)
        {
            if (!InstitutionRoleDictionary.ContainsValue(role))
            {
                return null;
            }
            
            // Scans the entries by value; for example, MiddleLateStudent gives
            // "middle-late-student".
            return InstitutionRoleDictionary.FirstOrDefault(x => x.Value == role).Key;
        }

        /// <summary>
        /// Unknown and Child have no case and get an empty string.
        /// </summary>
        public static string ToUIString(this InstitutionRole role)
        {
            switch (role)
            {
                case InstitutionRole.Guardian: return "INSTITUTION_ROLE_GUARDIAN".Translate();
                case InstitutionRole.Daycare: return "INSTITUTION_ROLE_DAYCARE".Translate();
                case InstitutionRole.EarlyStudent: return "INSTITUTION_ROLE_EARLYSTUDENT".Translate();
                case InstitutionRole.Leader: return "INSTITUTION_ROLE_LEADER".Translate();
                case InstitutionRole.MiddleLateStudent: return "INSTITUTION_ROLE_MIDDLELATESTUDENT".Translate();
                case InstitutionRole.PreschoolTeacher: return "INSTITUTION_ROLE_PRESCHOOLTEACHER".Translate();
                case InstitutionRole.Other: return "INSTITUTION_ROLE_OTHER".Translate();
                case InstitutionRole.Teacher: return "INSTITUTION_ROLE_TEACHER".Translate();
            }

            return string.Empty;
        }

        /// <summary>
        /// Daycare is grouped with the student roles and Child as PortalRole.Child. Unknown, Other
        /// and any unlisted value become PortalRole.Other.
        /// </summary>
        public static PortalRole ToPortalRole(this InstitutionRole role)
        {
            switch (role)
            {
                case InstitutionRole.Guardian:
                    return PortalRole.Guardian;
                case InstitutionRole.Daycare:
                case InstitutionRole.EarlyStudent:
                case InstitutionRole.MiddleLateStudent:
                case InstitutionRole.Child:
                    return PortalRole.Child;
                case InstitutionRole.PreschoolTeacher:
                case InstitutionRole.Teacher:
                case InstitutionRole.Leader:  
                    return PortalRole.Employee;
                default:
                    return PortalRole.Other;
            }
        }

        public static InstitutionRole? ToInstitutionRoleEnum(this string value)
        {
            // Null or empty input returns null before the dictionary is touched; this matters
            // because Dictionary.ContainsKey throws ArgumentNullException on null.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            
            // The lookup is case-sensitive, so "Teacher" returns null while "teacher" gives
            // Teacher.
            if (!InstitutionRoleDictionary.ContainsKey(value))
            {
                return null;
            }

            return InstitutionRoleDictionary[value];


        }
    }
}
