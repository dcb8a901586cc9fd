/*
 * Accessibility texts looked up by key through I18NPortable's Translate extension.
 * Expression-bodied properties translate on every read, so they follow the locale current at
 * access time. The two Generate methods join a runtime value with a translated key.
 */
using I18NPortable;

namespace TellaRa.Locales;

public static class AccessibilityGenericTexts
{
    public static string TOUCH_TO_CHOOSE_RECIPIENT => "ACCESS_TOUCH_TO_PICK_RECIPIENT".Translate();
    public static string TOUCH_ITEM_TO_GO_TO_DETAILS => "ACCESS_TOUCH_ITEM_TO_GO_TO_DETAILS".Translate();
    public static string TOUCH_TO_DOWNLOAD => "ACCESS_TOUCH_ITEM_TO_DOWNLOAD".Translate();
    public static string CREATE_BUTTON => "MESSAGE_AUTOREPLY_BUTTON_CREATE".Translate();
    public static string CLOSE => "ACCESS_CLOSE_BUTTON".Translate();
    public static string MORE => "ACCESS_MORE_BTN".Translate();
    /// <summary>
    /// A field, not a property: translated once at class initialization, and later reads return
    /// that same string.
    /// </summary>
    public static string MORE_MENU_BUTTON = "ACCESS_GALLERY_DETAILS_MORE_ACTIONS_LABEL".Translate();

    public static string TOUCH_TO_DISMISS => "ACCESS_TOUCH_TO_DIMISS".Translate();

    /// <summary>
    /// Uses the same keys as AccessChosen and AccessNotChosen below, so each pair returns identical
    /// text.
    /// </summary>
    public static string AccessSelectedText => "ACCESS_CHOSEN".Translate();
    public static string AccessDeSelectedText => "ACCESS_NOT_CHOSEN".Translate();
    public static string AccessMediaSelectedText => "ACCESS_MEDIA_SELECTED".Translate();
    public static string AccessMediaDeSelectedText => "ACCESS_MEDIA_DESELECTED".Translate();
    public static string AccessDeleteImageText => "ACCESS_DELETE_MEDIA_LABEL".Translate();

    public static string AccessChosen => "ACCESS_CHOSEN".Translate();
    public static string AccessNotChosen => "ACCESS_NOT_CHOSEN".Translate();

    /// <summary>
    /// Only exactly "1" takes the singular key: "1" yields "1 " plus the ACCESS_NOTIFICATION text,
    /// while "3" or "01" yields the ACCESS_NOTIFICATIONS form.
    /// </summary>
    public static string GenerateNotificationText(string badgeText)
    {
        // Null or empty badge means no text at all.
        if (string.IsNullOrEmpty(badgeText))
            return string.Empty;

        if (badgeText == "1")
            return $"{badgeText} " + "ACCESS_NOTIFICATION".Translate();

        return $"{badgeText} " + "ACCESS_NOTIFICATIONS".Translate();
    }

    /// <summary>
    /// A null obj concatenates as empty, leaving the label and a trailing space.
    /// </summary>
    public static string GenerateShowText(string obj) => "ACCESS_SHOWING_LABEL".Translate() + " " + obj;

    public static string BACK => "PREVIOUS_STEP".Translate();

    public static string MARKED => "ACCESS_MARKED".Translate();

    public static string DELETE_RECIPIENT => "ACCESS_DELETE_RECIPIENT".Translate();

    public static string BUTTON => "ACCESS_BUTTON".Translate();
    public static string ACCESS_CHOSEN_POSTFIX => "ACCESS_CHOSEN_POSTFIX".Translate();

    public static string ACCESS_SORTED_ASCENDING => "ACCESS_SORTED_ASCENDING".Translate();
    public static string ACCESS_SORTED_DESCENDING => "ACCESS_SORTED_DESCENDING".Translate();

}
