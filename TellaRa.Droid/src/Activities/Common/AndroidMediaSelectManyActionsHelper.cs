using Android.Content;
using TellaRa.Enums.Gallery;
using TellaRa.ViewModels.Gallery;

namespace TellaRa.Droid.Activities.Common
{
    public static class AndroidMediaSelectManyActionsHelper
    {
        /// <summary>
        /// Has no default arm, so any value not listed here throws SwitchExpressionException at
        /// runtime; the album and import screens offer download, delete and rotate besides.
        /// </summary>
        public static int GetImageResourceForSelectManyActions(MediaSelectManyAction option)
        {
            return option switch
            {
                MediaSelectManyAction.EditInfo => Resource.Drawable.edit_large_thin_icon,
                MediaSelectManyAction.Share =>  Resource.Drawable.share_large_thin_icon,
                MediaSelectManyAction.Publish =>  Resource.Drawable.publish_large_thin,
                MediaSelectManyAction.AddToAlbum =>  Resource.Drawable.plus_large_thin,
                MediaSelectManyAction.AddTags =>  Resource.Drawable.tag_large_thin_icon,
                MediaSelectManyAction.Download => Resource.Drawable.download_large_thin_icon,
                MediaSelectManyAction.Delete => Resource.Drawable.icon_trash_24x24,
                MediaSelectManyAction.RotateRight => Resource.Drawable.rotate_right_large_thin_icon
            };
        }
    }
}
