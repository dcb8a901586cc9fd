/*
 * Sends every gallery change on one key with BaseGalleryChangeArguments as the declared argument
 * type, so one subscription receives creates, updates, deletes and tag changes alike. A subscriber
 * reads Type and then casts to the concrete class. For ChangeTag there are two classes, one for a
 * single medium and one for many media, so the subscriber must test the runtime type and cannot
 * rely on Type alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Utils.MessagingCenter
{
    /// <summary>
    /// Gallery changes: media or albums created or updated, media deleted, tags changed, so
    /// gallery lists and open media refresh.
    /// </summary>
    public static partial class GalleryMessagingCenter
    {
        private const string GalleryChangeKey = "GalleryChangeKey";

        public enum GalleryChangeType
        {
            Create,
            Update,
            Delete,
            AddTag,
            RemoveTag,
            ChangeTag
        }

        /// <summary>
        /// The constructor is protected, so only the nested subclasses can be sent; each one fixes
        /// Type or takes it from its caller.
        /// </summary>
        public abstract class BaseGalleryChangeArguments
        {
            protected BaseGalleryChangeArguments(GalleryChangeType type)
            {
                Type = type;
            }

            public GalleryChangeType Type { get; }
        }

        /// <summary>
        /// Ids of the albums or media created or updated.
        /// </summary>
        public class GalleryCreateChangeArguments : BaseGalleryChangeArguments
        {
            public GalleryCreateChangeArguments(GalleryChangeType type, IEnumerable<long> ids) : base(type)
            {
                // ToArray copies the ids, so later changes to the source sequence don't reach
                // subscribers; a null sequence gives an empty array, never null.
                Ids = ids?.ToArray() ?? Array.Empty<long>();
            }

            public long[] Ids { get; }
        }

        public class GalleryDeleteChangeArguments : BaseGalleryChangeArguments
        {
            public GalleryDeleteChangeArguments(IEnumerable<long> mediaIds) : base(GalleryChangeType.Delete)
            {
                MediaIds = mediaIds?.ToArray() ?? Array.Empty<long>();
            }

            public long[] MediaIds { get; }
        }

        /// <summary>
        /// The tags of these media changed.
        /// </summary>
        public class GalleryTagChangeMultipleMediasArguments : BaseGalleryChangeArguments
        {
            public GalleryTagChangeMultipleMediasArguments(IEnumerable<long> mediaIds) : base(GalleryChangeType.ChangeTag)
            {
                MediaIds = mediaIds?.ToArray() ?? Array.Empty<long>();
            }

            public long[] MediaIds { get; }
        }

        public static void SubscribeGalleryUpdate(object subscriber, Action<object, BaseGalleryChangeArguments> action)
        {
            MessagingCenter.Subscribe<object, BaseGalleryChangeArguments>(subscriber, GalleryChangeKey, action);
        }

        public static void Unsubscribe(object subscriber)
        {
            MessagingCenter.Unsubscribe<object, BaseGalleryChangeArguments>(subscriber, GalleryChangeKey);
        }

        public static void NotifyGalleryListChanged(object sender, BaseGalleryChangeArguments arguments)
        {
            // The base class is the argument type even when a subclass is passed; sending with the
            // subclass as the type would miss subscribers registered for the base.
            MessagingCenter.Send<object, BaseGalleryChangeArguments>(sender, GalleryChangeKey, arguments);
        }
    }
}
