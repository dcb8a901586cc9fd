/*
 * Supplies translated accessibility labels for each option of the multi-create button. Each label
 * is translated on every read, so it follows the current language, and the close label comes from
 * the shared generic texts.
 */
using TellaRa.Locales;
using I18NPortable;

namespace TellaRa.ViewModels.Overview
{
    public class MultiCreateBtnViewModel
    {
        public static string AccessCreatePostLabel => "ACCESS_CREATE_POST".Translate();
        public static string AccessCreateEventLabel => "ACCESS_CREATE_EVENT".Translate();
        public static string AccessCreateMessageLabel => "ACCESS_CREATE_MESSAGE".Translate();
        public static string AccessCreateAlbumLabel => "ACCESS_CREATE_ALBUM".Translate();
        public static string AccessCreateCommunicationEventLabel => "ACCESS_CREATE_COMMUNICATION_EVENT".Translate();
        public static string AccessCreateSecureNoteLabel => "ACCESS_CREATE_SECURE_NOTE".Translate();
        public static string AccessCloseLabel => AccessibilityGenericTexts.CLOSE;
        public static string AccessCreatePageLabel => "ACCESS_CREATE_PAGE".Translate();
    }
}
