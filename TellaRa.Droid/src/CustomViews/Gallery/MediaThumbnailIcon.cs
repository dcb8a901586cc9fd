/*
 * An overlay built in code from a centred media-type text and a duration text pinned bottom right,
 * which starts hidden. The setters record the media type and route the duration text through
 * ShowDuration, which shows it only when non-empty; OnImageSet can later hide it for media without
 * a playing time.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.CustomViews.Gallery
{
    /// <summary>
    /// What a media cell shows before and over its picture: the kind of media, and the playing
    /// time of a video or sound.
    /// </summary>
    public class MediaThumbnailIcon : FrameLayout
    {
        private readonly TextView _mediaTypeTextView;
        private readonly TextView _durationTextView;

        public MediaThumbnailIcon(Context context) : this(context, null)
        {
        }

        public MediaThumbnailIcon(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _mediaTypeTextView = new TextView(context) { Gravity = GravityFlags.Center };
            _durationTextView = new TextView(context) { Visibility = ViewStates.Gone };
            AddView(_mediaTypeTextView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, GravityFlags.Center));
            AddView(_durationTextView, new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Bottom | GravityFlags.Right));
        }

        public MediaTypeEnum MediaType { get; private set; }

        public string DurationText => _durationTextView.Text;

        public void SetMedia(AulaEditionMediaFileViewModel file)
        {
            // The duration shows only for a file with a remote view model; the description is that
            // remote file's name, or null without one.
            MediaType = file.MediaTypeEnum;
            ShowDuration(file.RemoteFileViewModel != null ? file.DurationTimeString : string.Empty);
            ContentDescription = file.RemoteFileViewModel?.Name;
        }

        public void SetLocalData(IMediaFileViewModel mediaFile)
        {
            // Makes the whole icon visible again before filling it; a null Duration leaves the
            // duration hidden.
            Visibility = ViewStates.Visible;
            MediaType = mediaFile.MediaTypeEnum;
            ShowDuration(mediaFile.Duration?.ToDurationFormat() ?? string.Empty);
        }

        /// <summary>
        /// Once the picture is drawn only the playing time of a video or sound stays over it.
        /// </summary>
        public void OnImageSet(MediaTypeEnum type)
        {
            MediaType = type;
            // A bit test against the combined flag: if the type shares no bit with
            // MediaWithDuration the duration is hidden; otherwise its visibility stays as it was,
            // since it is never shown here.
            if ((type & MediaTypeEnum.MediaWithDuration) == 0)
            {
                _durationTextView.Visibility = ViewStates.Gone;
            }
        }

        private void ShowDuration(string duration)
        {
            _durationTextView.Text = duration;
            _durationTextView.Visibility = string.IsNullOrEmpty(duration) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
