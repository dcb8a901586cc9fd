/*
 * Exposes translated texts for the forced app update screen, including an extra note for Android,
 * and looks each text up again on every read.
 */
using TellaRa.Utils;
using I18NPortable;

namespace TellaRa.ViewModels
{
    public class ForceUpdateViewModel
    {
        public static string UpdateText => "FORCED_UPDATE_TEXT".Translate();
        public static string ButtonText => "UPDATE_APP_TEXT".Translate();

        public static string AdditionalUpdateTextForAndroid => "FORCED_UPDATE_TEXT_EXTRA_INFO_ANDROID".Translate();
    }
}
