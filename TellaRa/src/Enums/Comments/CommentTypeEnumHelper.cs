/*
 * Maps a comment's type to a notification area: media to Gallery, posts to Posts and anything else
 * to Unknown.
 */
using TellaRa.Enums.Notifications;

namespace TellaRa.Enums.Comments;

public static class CommentTypeEnumHelper {
    public static NotificationArea ToNotificationAreaEnum(this CommentType commentType) {
        switch (commentType) {
            case CommentType.Media:
                return NotificationArea.Gallery;
            case CommentType.Post:
                return NotificationArea.Posts;
            default:
                return NotificationArea.Unknown;
        }
    }
}
