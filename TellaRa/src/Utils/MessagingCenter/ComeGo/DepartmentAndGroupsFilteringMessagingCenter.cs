namespace TellaRa.Utils.MessagingCenter.ComeGo
{
    /// <summary>
    /// Tells every open staff screen that the chosen department and groups have changed; the sender
    /// is passed on so a screen can skip its own notification.
    /// </summary>
    public class DepartmentAndGroupsFilteringMessagingCenter
    {
        private static string FilterChangeKey = "DepartmentAndGroupsFilterChangeKey";

        public static void SubscribeFilterChange(object subscriber, Action<object> action)
        {
            MessagingCenter.Subscribe<object>(subscriber, FilterChangeKey, action, null);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object>(subscriber, FilterChangeKey);
        }

        public static void NotifyFilterChanged(object sender)
        {
            MessagingCenter.Send<object>(sender, FilterChangeKey);
        }
    }
}
