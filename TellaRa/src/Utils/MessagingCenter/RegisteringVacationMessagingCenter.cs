/*
 * Broadcasts changes to vacation registrations on one key. The sender type is object and the
 * argument type is RegisteringVacationChangeArgument, and subscribe, unsubscribe and send share
 * these types so the messaging center matches them. The argument class sits outside the static
 * class and pairs the kind of change with the id of the event it concerns.
 */
using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// A vacation registration (an event) was changed or deleted.
    /// </summary>
    public static class RegisteringVacationMessagingCenter
    {
        private const string RegisteringVacationKey = "RegisteringVacationKey";

        public static void SubscribeRegisteringVacationChanged(object subscriber, Action<object, RegisteringVacationChangeArgument> action)
        {
            MessagingCenter.Subscribe<object, RegisteringVacationChangeArgument>(subscriber, RegisteringVacationKey, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, RegisteringVacationChangeArgument>(subscriber, RegisteringVacationKey);
        }

        public static void NotifyRegisteringVacationChanged(object sender, RegisteringVacationChangeArgument argument)
        {
            MessagingCenter.Send<object, RegisteringVacationChangeArgument>(sender, RegisteringVacationKey, argument);
        }
    }

    public class RegisteringVacationChangeArgument
    {
        /// <summary>
        /// The kind of change comes first and the id second, the reverse of the order in
        /// DocumentChangeArguments.
        /// </summary>
        public RegisteringVacationChangeArgument(RegisteringVacationChangeType type, long eventId)
        {
            Type = type;
            EventId = eventId;
        }

        public RegisteringVacationChangeType Type { get; }
        public long EventId { get; }
    }
}
