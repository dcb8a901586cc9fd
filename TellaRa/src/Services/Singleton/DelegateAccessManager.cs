using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// The employee whose calendar the user handles by delegated access, if any. Setting it tells
    /// the backend, stores the choice on the device so it is restored on the next start, and tells
    /// every subscriber.
    /// </summary>
    public partial class DelegateAccessManager
    {
        private static DelegateAccessManager _instance;

        public static DelegateAccessManager Instance => _instance ??= new DelegateAccessManager();

        private readonly Dictionary<object, Action<object>> _subscribers = new Dictionary<object, Action<object>>();

        /// <summary>
        /// The delegating employee's institution profile; null when the user acts as themself.
        /// </summary>
        public DelegatedProfile CurrentDelegate { get; private set; }

        private void NotifySubscribers()
        {
            foreach (var action in _subscribers.Values.ToList())
            {
                action(this);
            }
        }

        /// <summary>
        /// One action per subscriber; subscribing again replaces the earlier action.
        /// </summary>
        public void SubscribeChange(object subscriber, Action<object> onChange)
        {
            _subscribers[subscriber] = onChange;
        }

        public void Unsubscribe(object subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Drops the delegate without telling the backend, as on sign-out; subscribers stay.
        /// </summary>
        public void Reset()
        {
            CurrentDelegate = null;
        }
    }
}
