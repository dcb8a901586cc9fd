/*
 * Broadcasts an activity list's edit-mode changes through MessagingCenter under one fixed key.
 * Subscribing, unsubscribing and sending all use the same <object, ActivityListChangeArgument>
 * type pair, which must stay identical for messages to reach subscribers.
 */
namespace TellaRa.Utils.MessagingCenter;

public class ActivityListMessagingCenter
{
    private static string ActivityListChangeKey = "ActivityListChangeKey";

    public static void SubscribeActivityListChange(object sender, Action<object, ActivityListChangeArgument> action)
    {
        // The sender argument is passed as the subscriber, and the null source means messages from
        // any sender are delivered.
        MessagingCenter.Subscribe<object, ActivityListChangeArgument>(sender, ActivityListChangeKey, action, null);
    }

    public static void Unsubscribe(object sender)
    {
        MessagingCenter.Unsubscribe<object, ActivityListChangeArgument>(sender, ActivityListChangeKey);
    }

    public static void NotifyActivityListChanged(object sender, ActivityListChangeArgument args)
    {
        MessagingCenter.Send<object, ActivityListChangeArgument>(sender, ActivityListChangeKey, args);
    }
}

public class ActivityListChangeArgument
{
    public ActivityListChangeArgument(bool isInEditMode)
    {
        IsInEditMode = isInEditMode;
    }

    public bool IsInEditMode { get; set; }
}
