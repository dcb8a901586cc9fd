using System;
using I18NPortable;

namespace TellaRa.Enums
{
    public static class PortalRoleHelpers
    {
        /// <summary>
        /// The backend's role string ("employee", "guardian", ...) as a PortalRole, ignoring case;
        /// null for a string that names no role.
        /// </summary>
        public static PortalRole? ToPortalRoleEnum(this string role)
        {
            return Enum.TryParse(role, true, out PortalRole portalRole) ? portalRole : null;
        }

        /// <summary>
        /// The role as the backend names it, the reverse of ToPortalRoleEnum: "employee", "guardian", ...
        /// </summary>
        public static string ToPortalRoleString(this PortalRole role) => role.ToString().ToLowerInvariant();

        /// <summary>
        /// The role as the sign-in buttons name it; roles without such a name give an empty text.
        /// </summary>
        public static string ToFriendlyString(this PortalRole role)
        {
            switch (role)
            {
                case PortalRole.Employee: return "EMPLOYEE".Translate();
                case PortalRole.Guardian: return "PARENT".Translate();
                case PortalRole.Child: return "CHILD".Translate();
                default: return string.Empty;
            }
        }
    }
}
