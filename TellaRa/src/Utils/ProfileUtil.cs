/*
 * Builds the bracketed suffix strings shown after person names, and reads the stored portal role.
 * The two guardian overloads turn recipients or stubbed children into parallel lists of first
 * names and group names. They pass these lists to GenerateGuardianRelationString, which joins the
 * pairs into one bracketed list. Employee titles combine an optional short name with the role text
 * from InstitutionRoleUtils. Each builder returns an empty string when it has nothing to show;
 * otherwise its output starts with a space, so it can be appended directly to a name.
 */
using TellaRa.Enums;
using System.Collections.Generic;
using TellaRa.Models.Groups;
using System.Text;
using System.Linq;
using TellaRa.Models.MessageThreads.Messages;
using TellaRa.ServiceManagers;

namespace TellaRa.Utils
{
    public static class ProfileUtil
    {
        public static string GenerateChildNameAndGroupString(string mainGroupName = null)
        {
            if (string.IsNullOrEmpty(mainGroupName))
            {
                return "";
            }
                
            return " (" + mainGroupName + ")";
        }

        public static string GenerateGuardianNameAndRelationString(List<RecipientRelation> relation)
        {
            string nameAndRelationString = "";
            if (relation != null && relation.Count > 0)
            {
                nameAndRelationString += GenerateGuardianRelationString(relation.Select(x => x.FirstName).ToList(),
                                                                        relation.Select(x => x.MainGroupName).ToList());
            }

            return nameAndRelationString;
        }

        /// <summary>
        /// The first name is the display name up to its first space, e.g. "A B C" gives "A"; a name
        /// without spaces is kept whole. DisplayName must not be null.
        /// </summary>
        public static string GenerateGuardianNameAndRelationString(List<MessagesStubbedChild> relation)
        {
            string nameAndRelationString = "";
            if (relation != null && relation.Count > 0)
            {
                nameAndRelationString += GenerateGuardianRelationString(relation.Select(x =>
                                                                        {
                                                                            int spaceIndex = x.DisplayName.IndexOf(" ", System.StringComparison.CurrentCulture);
                                                                            return spaceIndex == -1 ? x.DisplayName : x.DisplayName.Substring(0, spaceIndex);
                                                                        }).ToList(),
                                                                        relation.Select(x => x.Class).ToList());
            }

            return nameAndRelationString;
        }

        /// <summary>
        /// Entries are paired by index, e.g. names [A, B] with groups ["3x", ""] give " (A 3x, B)".
        /// A missing or empty group name is skipped. A null name list gives " ()"; a non-empty name
        /// list needs a non-null group list.
        /// </summary>
        private static string GenerateGuardianRelationString(List<string> firstNameList, List<string> mainGroupNameList)
        {
            string nameAndRelationString = " (";
            for (int i = 0; i < firstNameList?.Count; i++)
            {
                nameAndRelationString += firstNameList[i];
                if (i < mainGroupNameList.Count && !string.IsNullOrEmpty(mainGroupNameList[i]))
                {
                    nameAndRelationString += " " + mainGroupNameList[i];
                }

                // The comma goes only between entries, never after the last one.
                nameAndRelationString += i + 1 < firstNameList.Count ? ", " : "";
            }

            nameAndRelationString += ")";
            return nameAndRelationString;
        }

        public static string GenerateEmployeeTitleString(InstitutionRole? instRole, string shortName = null)
        {
            StringBuilder employeeTitleString = new StringBuilder();
            if (!string.IsNullOrEmpty(shortName))
            {
                employeeTitleString.Append(" - " + shortName);
            }

            // A null role falls back to the enum's default value before conversion, and an empty
            // UI string adds no brackets.
            string role = InstitutionRoleUtils.ToUIString(instRole ?? default);
            if (!string.IsNullOrEmpty(role))
            {
                employeeTitleString.Append(" (");
                employeeTitleString.Append(role);
                employeeTitleString.Append(")");
            }

            return employeeTitleString.ToString();
        }

        public static PortalRole GetCurrentPortalRole()
        {
            // When no role is stored, the current role is Guardian.
            return SecureStorageManager.GetPortalRole() ?? PortalRole.Guardian;
        }
    }
}
