// Stand-in for Microsoft.Maui.Controls.MessagingCenter: delivers each message sent under a name
// to the subscribers of that name whose sender type matches (and whose source, where one was
// given, is the sender).
namespace Microsoft.Maui.Controls
{
    public static class MessagingCenter
    {
        private record Subscription(object Subscriber, string Message, Type SenderType, Type ArgsType, object Source, Action<object, object> Callback);

        /// <summary>
        /// Subscribers are held by strong references here, so one that is never unsubscribed stays
        /// reachable; MAUI holds them weakly.
        /// </summary>
        private static readonly List<Subscription> Subscriptions = new List<Subscription>();

        // A subscriber of an ended process is gone with it.
        static MessagingCenter() => Android.App.ActivityStack.ProcessEnded += () => { lock (Subscriptions) Subscriptions.Clear(); };

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class =>
            Add(new Subscription(subscriber, message, typeof(TSender), null, source, (s, _) => callback((TSender)s)));

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class =>
            Add(new Subscription(subscriber, message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a)));

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class =>
            Remove(subscriber, message, typeof(TSender), null);

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class =>
            Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        public static void Send<TSender>(TSender sender, string message) where TSender : class =>
            Deliver(sender, message, typeof(TSender), null, null);

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class =>
            Deliver(sender, message, typeof(TSender), typeof(TArgs), args);

        private static void Add(Subscription subscription)
        {
            // Only the subscriber is checked for null here; MAUI also rejects a null callback and
            // a null sender on Send.
            if (subscription.Subscriber == null)
                throw new ArgumentNullException("subscriber");
            lock (Subscriptions)
                Subscriptions.Add(subscription);
        }

        private static void Remove(object subscriber, string message, Type senderType, Type argsType)
        {
            lock (Subscriptions)
                Subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber) && s.Message == message
                    && s.SenderType == senderType && s.ArgsType == argsType);
        }

        private static void Deliver(object sender, string message, Type senderType, Type argsType, object args)
        {
            List<Subscription> targets;
            lock (Subscriptions)
                targets = Subscriptions.Where(s => s.Message == message && s.ArgsType == argsType
                    && s.SenderType.IsAssignableFrom(senderType) && (s.Source == null || ReferenceEquals(s.Source, sender))).ToList();
            foreach (var target in targets)
                target.Callback(sender, args);
        }
    }
}
