/*
 * Join maps to "join" and every other GroupActionType value falls through to "leave".
 */
namespace TellaRa.Enums.Groups
{
    public static class GroupActionTypeHelpers
    {
        public static string ToApiString(this GroupActionType type)
        {
            switch (type)
            {
                case GroupActionType.Join:
                    return "join";
            }

            return "leave";
        }
    }
}
