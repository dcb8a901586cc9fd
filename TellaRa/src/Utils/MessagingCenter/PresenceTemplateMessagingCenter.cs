/*
 * Announces changes to presence templates on one key, with object as the sender type and
 * PresenceTemplateChangeArguments as the argument type. Subscribers must register and unregister
 * with those same types. The arguments carry only the kind of change and no template id, so a
 * subscriber learns that a template changed but not which one.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// A presence template (planned drop-off and pick-up) was created, changed or deleted.
    /// </summary>
    public static class PresenceTemplateMessagingCenter
    {
        private const string PresenceTemplateKey = "PresenceTemplateKey";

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

            public PresenceTemplateChangeType Type { get; }
        }

        public static void SubscribePresenceTemplateChange(object subscriber, Action<object, PresenceTemplateChangeArguments> action)
        {
            MessagingCenter.Subscribe<object, PresenceTemplateChangeArguments>(subscriber, PresenceTemplateKey, action);
        }

        /// <summary>
        /// Removes only the registration made with these same types under this key.
        /// </summary>
        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, PresenceTemplateChangeArguments>(subscriber, PresenceTemplateKey);
        }

        public static void NotifyPresenceTemplateChanged(object sender, PresenceTemplateChangeArguments arguments)
        {
            MessagingCenter.Send<object, PresenceTemplateChangeArguments>(sender, PresenceTemplateKey, arguments);
        }
    }
}
