/*
 * Wraps the app's messaging center so that subscribing, unsubscribing and sending a filter-profile
 * change all use one fixed key string, with the sender passed along.
 */
using System;
using TellaRa.Utils.MessagingCenter;

public static class FilterProfileBarForNotificationHandlerMessagingCenter
{
    static string Key = "FilterProfileBarForNotificationHandlerMessagingCenter";

    public static void Subscribe(object sender, Action<object> action)
    {
        MessagingCenter.Subscribe(sender, Key, action);
    }

    public static void Unsubscribe(object sender)
    {
        MessagingCenter.Unsubscribe<object>(sender, Key);
    }

    public static void NotifyFilterProfileChanged(object sender)
    {
        MessagingCenter.Send(sender, Key);
    }
}
