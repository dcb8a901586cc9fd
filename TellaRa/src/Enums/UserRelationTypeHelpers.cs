/*
 * Gives the translated recipient-search label for a user relation type; Teacher is labelled with
 * the employee text.
 */
using I18NPortable;

namespace TellaRa.Enums
{
    public static class UserRelationTypeHelpers
    {
        public static string ToFriendlyString(this UserRelationType role)
        {
            switch (role)
            {
                case UserRelationType.Child:
                    return "SEARCH_RECIPIENT_CHILDREN".Translate();
                case UserRelationType.Guardian:
                    return "SEARCH_RECIPIENT_GUARDIAN".Translate();
                case UserRelationType.Teacher:
                    return "SEARCH_RECIPIENT_EMPLOYEE".Translate();
                case UserRelationType.Otp:
                    return "SEARCH_RECIPIENT_OTP".Translate();
                default:
                    // Any unlisted type gets the "others" text, converted to upper case with the
                    // current culture; the other branches return the translation unchanged.
                    return "MESSAGE_OTHERS".Translate().ToUpper();
            }
        }
    }
}
