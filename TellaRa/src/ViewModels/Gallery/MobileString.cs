/*
 * Gives the gallery screens their texts: each static property passes its own name, taken with
 * nameof, as the key to Translate, so the class stores nothing and every read returns the text for
 * whatever language is current at that moment.
 */
using I18NPortable;

namespace TellaRa.ViewModels.Gallery;

/// <summary>
/// The gallery screens' texts, each translated from the key of the same name when read.
/// </summary>
public static class MobileString
{
    /// <summary>
    /// Because the key comes from nameof, renaming a property changes the key it looks up; each
    /// name must stay identical to its translation key, spelling included.
    /// </summary>
    public static string ACCESSIBILITY_ASCENDING => nameof(ACCESSIBILITY_ASCENDING).Translate();
    public static string ACCESSIBILITY_CLOSE_FILTER_AREA => nameof(ACCESSIBILITY_CLOSE_FILTER_AREA).Translate();
    public static string ACCESSIBILITY_CLOSE_SORT_AREA => nameof(ACCESSIBILITY_CLOSE_SORT_AREA).Translate();
    public static string ACCESSIBILITY_DESCINDING => nameof(ACCESSIBILITY_DESCINDING).Translate();
    public static string ACCESS_ADD_TAGS => nameof(ACCESS_ADD_TAGS).Translate();
    public static string ACCESS_ALBUM => nameof(ACCESS_ALBUM).Translate();
    public static string ACCESS_CHOSEN => nameof(ACCESS_CHOSEN).Translate();
    public static string ACCESS_CLOSE_MORE_MENU => nameof(ACCESS_CLOSE_MORE_MENU).Translate();
    public static string ACCESS_GALLERY_DETAILS_MORE_ACTIONS_HINT => nameof(ACCESS_GALLERY_DETAILS_MORE_ACTIONS_HINT).Translate();
    public static string ACCESS_GALLERY_DETAILS_MORE_ACTIONS_LABEL => nameof(ACCESS_GALLERY_DETAILS_MORE_ACTIONS_LABEL).Translate();
    public static string ACCESS_GALLERY_DETAILS_SHARE_WITH_HINT => nameof(ACCESS_GALLERY_DETAILS_SHARE_WITH_HINT).Translate();
    public static string ACCESS_NOTIFICATION => nameof(ACCESS_NOTIFICATION).Translate();
    public static string ACCESS_NOTIFICATIONS => nameof(ACCESS_NOTIFICATIONS).Translate();
    public static string ACCESS_SELECT_MANY => nameof(ACCESS_SELECT_MANY).Translate();
    public static string DELETE_ALBUM_TITLE => nameof(DELETE_ALBUM_TITLE).Translate();
    public static string EXPORT_MEDIA_TITLE => nameof(EXPORT_MEDIA_TITLE).Translate();
    public static string GALLERY_ALBUM_SHARED_WITH => nameof(GALLERY_ALBUM_SHARED_WITH).Translate();
    public static string GALLERY_ALBUM_TAGS => nameof(GALLERY_ALBUM_TAGS).Translate();
    /// <summary>
    /// The single and multiple delete warnings are separate keys, and the caller picks one by how
    /// many medias are selected.
    /// </summary>
    public static string GALLERY_DELETE_MULTIPLE_MEDIAS_WARNING => nameof(GALLERY_DELETE_MULTIPLE_MEDIAS_WARNING).Translate();
    public static string GALLERY_DELETE_SINGLE_MEDIA_WARNING => nameof(GALLERY_DELETE_SINGLE_MEDIA_WARNING).Translate();
    public static string GALLERY_DOWNLOAD_ENTIRE_ALBUM_CONFIRM_TEXT => nameof(GALLERY_DOWNLOAD_ENTIRE_ALBUM_CONFIRM_TEXT).Translate();
    /// <summary>
    /// GALLERY_MEDIA_CHOSEN and its _SINGULAR sibling are likewise separate keys; this class adds
    /// no plural logic, so choosing by count is left to the caller.
    /// </summary>
    public static string GALLERY_MEDIA_CHOSEN => nameof(GALLERY_MEDIA_CHOSEN).Translate();
    public static string GALLERY_MEDIA_CHOSEN_SINGULAR => nameof(GALLERY_MEDIA_CHOSEN_SINGULAR).Translate();
    public static string GALLERY_NEXT => nameof(GALLERY_NEXT).Translate();
    public static string GALLERY_SHOW_INFO => nameof(GALLERY_SHOW_INFO).Translate();
    /// <summary>
    /// The _HTML suffix is only part of the key; the property returns the translated string as it
    /// is, with no markup handling here.
    /// </summary>
    public static string GALLERY_WARNING_DELETE_ALBUM_HTML => nameof(GALLERY_WARNING_DELETE_ALBUM_HTML).Translate();
    public static string MOBILE_DOWNLOAD_ALBUM_CONTAINS_AUDIO_WARNING => nameof(MOBILE_DOWNLOAD_ALBUM_CONTAINS_AUDIO_WARNING).Translate();
}
