/*
 * Passes every call straight on to Microsoft.Maui.Controls.MessagingCenter, so the feature classes
 * in this namespace call this type instead of MAUI. Delivery matches on the message string and on
 * the generic sender and argument types, so a Send and its Subscribe must use the same type
 * arguments.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// The app's messaging center: the *MessagingCenter classes beside it send and subscribe
    /// through it, and it hands each message on to MAUI's MessagingCenter.
    /// </summary>
    public static class MessagingCenter
    {
        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            Microsoft.Maui.Controls.MessagingCenter.Send(sender, message, args);
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            Microsoft.Maui.Controls.MessagingCenter.Send(sender, message);
        }

        /// <summary>
        /// Leaving source at its default of null accepts the message from any sender of type
        /// TSender; a given source limits delivery to that one sender.
        /// </summary>
        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        {
            Microsoft.Maui.Controls.MessagingCenter.Subscribe(subscriber, message, callback, source);
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        {
            Microsoft.Maui.Controls.MessagingCenter.Subscribe(subscriber, message, callback, source);
        }

        /// <summary>
        /// The type arguments must be the same as in the Subscribe, or the registration is not
        /// found and stays in place.
        /// </summary>
        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        {
            Microsoft.Maui.Controls.MessagingCenter.Unsubscribe<TSender, TArgs>(subscriber, message);
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            Microsoft.Maui.Controls.MessagingCenter.Unsubscribe<TSender>(subscriber, message);
        }
    }
}
