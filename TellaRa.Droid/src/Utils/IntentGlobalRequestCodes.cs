/*
 * Holds shared integer constants used as intent request codes; all four values differ, so replies
 * can be told apart.
 */
namespace TellaRa.Droid.Utils
{
    public static class IntentGlobalRequestCodes
    {
        public const int GO_TO_LOGIN_WEBVIEW_CODE = 123;

        public const int GO_TO_PINCODE_LOGIN_SCREEN = 125;

        public const int CODE_REQUEST_NEW_THREAD = 232;

        public const int CODE_REQUEST_GOTO_FOLDER = 223;
    }
}
