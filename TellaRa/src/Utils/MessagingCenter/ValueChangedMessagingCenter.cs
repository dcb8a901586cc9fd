/*
 * Wraps MAUI MessagingCenter so every value-change message uses one shared key and a (string, T)
 * payload, letting a subscriber only receive sends made with the same T.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
    public class ValueChangedMessagingCenter
    {
        /// <summary>
        /// nameof gives the fixed text "ValueChangedKey", which all three methods use as the
        /// message key.
        /// </summary>
        private static string ValueChangedKey = nameof(ValueChangedKey);
        public static void SubscribeValueChange<T>(object sender, Action<object, (string, T)> action)
        {
            // Here sender is the subscriber; the null source accepts messages from any sender.
            Microsoft.Maui.Controls.MessagingCenter.Subscribe<object, (string, T)>(sender, ValueChangedKey, action, null);
        }

        public static void Unsubscribe<T>(object sender)
        {
            Microsoft.Maui.Controls.MessagingCenter.Unsubscribe<object, (string, T)>(sender, ValueChangedKey);
        }

        public static void NotifyValueChange<T>(object sender, (string, T) arguments)
        {
            Microsoft.Maui.Controls.MessagingCenter.Send<object, (string, T)>(sender, ValueChangedKey, arguments);
        }
    }
}
