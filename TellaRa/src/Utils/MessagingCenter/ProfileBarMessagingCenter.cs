/*
 * Signals a changed profile image, without arguments, on one key. Subscribe and Send infer object
 * as the sender type. That matches the explicit object in UnsubscribeProfileImageChanged, so the
 * unsubscribe finds the registration.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// The user's profile picture changed, so the profile bar shows the new one.
    /// </summary>
    public static class ProfileBarMessagingCenter
    {
        private const string ProfileImageChangedKey = "ProfileImageChangedKey";

        public static void SubscribeProfileImageChanged(object subscriber, Action<object> action)
        {
            MessagingCenter.Subscribe(subscriber, ProfileImageChangedKey, action);
        }

        public static void UnsubscribeProfileImageChanged(object subscriber)
        {
            MessagingCenter.Unsubscribe<object>(subscriber, ProfileImageChangedKey);
        }

        public static void NotifyProfileImageChanged(object sender)
        {
            MessagingCenter.Send(sender, ProfileImageChangedKey);
        }
    }
}
