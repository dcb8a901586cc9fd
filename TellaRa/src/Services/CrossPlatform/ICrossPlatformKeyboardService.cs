namespace TellaRa.Services.CrossPlatform
{
    public interface ICrossPlatformKeyboardService
    {
        /// <summary>
        /// Hide the keyboard
        /// </summary>
        void HideKeyboard();
    }
}
