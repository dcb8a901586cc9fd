namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// Tells open screens that a child's presence template was created, updated or deleted, so they
    /// reload the schedule they show.
    /// </summary>
    public class PresenceTemplateMessagingCenter
    {
        private static string PresenceTemplateChangeKey = "PresenceTemplateChangeKey";

        public static void SubscribePresenceTemplateChange(object subscriber, Action<object, PresenceTemplateChangeArguments> action)
        {
            MessagingCenter.Subscribe<object, PresenceTemplateChangeArguments>(subscriber, PresenceTemplateChangeKey, action, null);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, PresenceTemplateChangeArguments>(subscriber, PresenceTemplateChangeKey);
        }

        public static void NotifyPresenceTemplateChanged(object sender, PresenceTemplateChangeArguments args)
        {
            MessagingCenter.Send<object, PresenceTemplateChangeArguments>(sender, PresenceTemplateChangeKey, args);
        }

        public enum PresenceTemplateChangeType
        {
            Created,
            Update,
            Delete
        }

        public class PresenceTemplateChangeArguments
        {
            public PresenceTemplateChangeArguments(PresenceTemplateChangeType type)
            {
                Type = type;
            }

            public PresenceTemplateChangeType Type { get; set; }
        }
    }
}
