using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// Sign-in events: a logout is needed (the flag tells whether the device is to be unregistered
    /// from push notifications), the login screen was shown, the first screen after sign-in was
    /// drawn, and the backend demands an app update.
    /// </summary>
    public static class LoginMessagingCenter
    {
        private const string LogoutKey = "LogoutNeededKey";
        private const string LogoutIfPinCodeViewKey = "LogoutNeededIfPinCodeViewKey";
        private const string LoginScreenEncounteredKey = "LoginScreenEncounteredKey";
        private const string ForceUpdateKey = "ForceUpdateKey";

        public static void SubscribeLogout(object subscriber, Action<object, bool> action)
        {
            MessagingCenter.Subscribe<object, bool>(subscriber, LogoutKey, action);
        }

        public static void UnsubscribeLogout(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, bool>(subscriber, LogoutKey);
        }

        public static void NotifyLogoutNeeded(object sender, bool performUnregisterDevice)
        {
            MessagingCenter.Send<object, bool>(sender, LogoutKey, performUnregisterDevice);
        }

        /// <summary>
        /// A logout that also reaches the PIN code screen, which listens only for this one.
        /// </summary>
        public static void SubscribeLogoutIfPinCodeView(object subscriber, Action<object, bool> action)
        {
            MessagingCenter.Subscribe<object, bool>(subscriber, LogoutIfPinCodeViewKey, action);
        }

        public static void UnsubscribeLogoutIfPinCodeView(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, bool>(subscriber, LogoutIfPinCodeViewKey);
        }

        public static void NotifyLogoutNeededIfPinCodeView(object sender, bool performUnregisterDevice)
        {
            MessagingCenter.Send<object, bool>(sender, LogoutIfPinCodeViewKey, performUnregisterDevice);
        }

        public static void SubscribeLoginScreenEncountered(object subscriber, Action<object> action)
        {
            MessagingCenter.Subscribe<object>(subscriber, LoginScreenEncounteredKey, action);
        }

        public static void NotifyLoginScreenEncountered(object sender)
        {
            MessagingCenter.Send<object>(sender, LoginScreenEncounteredKey);
        }

        /// <summary>
        /// The first screen after sign-in was drawn: those waiting on LoginFinishedMessagingCenter
        /// go on.
        /// </summary>
        public static void NotifyLoginAndInitialRenderingFinished(object sender)
        {
            LoginFinishedMessagingCenter.NotifyLoginAndInitialRenderingFinished(sender, true);
        }

        public static void SubscribeForceUpdate(object subscriber, Action<object, bool> action)
        {
            MessagingCenter.Subscribe<object, bool>(subscriber, ForceUpdateKey, action);
        }

        public static void NotifyForceUpdate(object sender, bool forceUpdate)
        {
            MessagingCenter.Send<object, bool>(sender, ForceUpdateKey, forceUpdate);
        }
    }
}
