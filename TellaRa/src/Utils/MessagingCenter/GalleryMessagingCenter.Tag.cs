/*
 * Carries a tag change for a single medium under the gallery key by extending the shared argument
 * base.
 */
using TellaRa.ViewModels;

namespace TellaRa.Utils.MessagingCenter
{
    public static partial class GalleryMessagingCenter
    {
        /// <summary>
        /// One recipient was tagged on (AddTag) or untagged from (RemoveTag) one medium.
        /// </summary>
        public class GalleryTagChangeArguments : BaseGalleryChangeArguments
        {
            /// <summary>
            /// The base Type is always ChangeTag, so subscribers treat this as a tag message;
            /// whether the tag was added or removed is read from ChangeType instead.
            /// </summary>
            public GalleryTagChangeArguments(GalleryChangeType changeType, long mediaId, ProfileRecipientViewModel recipient)
                : base(GalleryChangeType.ChangeTag)
            {
                ChangeType = changeType;
                MediaId = mediaId;
                Recipient = recipient;
            }

            public GalleryChangeType ChangeType { get; }
            public long MediaId { get; }
            public ProfileRecipientViewModel Recipient { get; }
        }
    }
}
