/*
 * Describes one bulk action offered for selected media: the action, its callback, an image, an
 * observable enabled flag, and a title derived from the action.
 */
using TellaRa.Enums.Gallery;
using TellaRa.Utils;
using System;

namespace TellaRa.ViewModels.Gallery
{
    public class MediaActionOptionViewModel
    {
        public MediaSelectManyAction Option { get; set; }
        public Action<MediaSelectManyAction> OnTriggered { get; set; }
        public object ImageResource { get; set; }
        public string Title => MediaSelectManyActionHelper.ToFriendlyString(Option);

        public Observable<bool> Enabled { get; set; } = new Observable<bool>();
    }
}
