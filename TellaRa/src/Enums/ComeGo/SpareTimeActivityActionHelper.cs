/*
 * Gives the translated menu text for editing or deleting a spare time activity, and an empty
 * string for any other action value.
 */
using I18NPortable;

namespace TellaRa.Enums.ComeGo;

public static class SpareTimeActivityActionHelper {
    public static String ToFriendlyString(this SpareTimeActivityAction action) {
        switch (action) {
            case SpareTimeActivityAction.Edit:
                return "EDIT_SPARE_TIME_ACTIVITY_TEXT".Translate();
            case SpareTimeActivityAction.Delete:
                return "DELETE_SPARE_TIME_ACTIVITY_TEXT".Translate();
            default:
                return String.Empty;
        }
    }
}
