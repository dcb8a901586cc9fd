using System;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// The image at a position of a media list changed (e.g. rotated or its thumbnail loaded), so
    /// the list redraws that cell.
    /// </summary>
    public static class GalleryImageChangedMessagingCenter
    {
        private const string ImageChangedKey = "GalleryImageChangedKey";

        public static void SubscribeImageChanged(object subscriber, Action<object, int> action)
        {
            MessagingCenter.Subscribe<object, int>(subscriber, ImageChangedKey, action);
        }

        public static void UnsubscribeImageChanged(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, int>(subscriber, ImageChangedKey);
        }

        public static void NotifyImageChanged(object sender, int position)
        {
            MessagingCenter.Send<object, int>(sender, ImageChangedKey, position);
        }
    }
}
