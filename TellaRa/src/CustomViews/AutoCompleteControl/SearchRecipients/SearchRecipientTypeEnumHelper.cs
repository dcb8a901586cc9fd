/*
 * Decides whether a role is covered by a recipient-type flag set, for both portal roles and user
 * relation types, by masking it with the matching AllIn flag group.
 */
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;

namespace TellaRa.CustomViews.AutoCompleteControl.SearchRecipients
{
    public static class SearchRecipientTypeEnumHelper
    {
        /// <summary>
        /// Any shared bit counts as a match, so a type combining several groups matches several
        /// roles. Roles not listed return false.
        /// </summary>
        public static bool CompareRole(PortalRole role, SearchRecipientTypeEnum type)
        {
            switch (role)
            {
                case PortalRole.Child:
                    return (type & SearchRecipientTypeEnum.AllInChild) > 0;
                case PortalRole.Employee:
                    return (type & SearchRecipientTypeEnum.AllInEmployee) > 0;
                case PortalRole.Guardian:
                    return (type & SearchRecipientTypeEnum.AllInGuardian) > 0;
                case PortalRole.Otp:
                    return (type & SearchRecipientTypeEnum.AllInOpt) > 0;
                default:
                    return false;
            }
        }
        public static bool CompareRole(UserRelationType role, SearchRecipientTypeEnum type)
        {
            switch (role)
            {
                case UserRelationType.Child:
                    return (type & SearchRecipientTypeEnum.AllInChild) > 0;
                case UserRelationType.Guardian:
                    return (type & SearchRecipientTypeEnum.AllInGuardian) > 0;
                // Teacher relations are checked against the employee group, and Otp in both
                // overloads against the AllInOpt group.
                case UserRelationType.Teacher:
                    return (type & SearchRecipientTypeEnum.AllInEmployee) > 0;
                case UserRelationType.Otp:
                    return (type & SearchRecipientTypeEnum.AllInOpt) > 0;
                default:
                    return false;
            }
        }
    }
}
