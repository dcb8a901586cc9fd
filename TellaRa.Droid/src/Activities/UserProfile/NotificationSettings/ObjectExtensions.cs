using System;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Runs the action on the object and hands the object back, so a new view can be
        /// configured inside the expression that creates it.
        /// </summary>
        public static T Apply<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
