/*
 * Plays a video from a URL, taken either from a file result's calculated content or given
 * directly, and attaches standard playback controls.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using TellaRa.Models.Common.Api.Files.Result;

namespace TellaRa.Droid.CustomViews.Gallery
{
    public class AulaVideoView : VideoView
    {
        private readonly Context _context;

        public AulaVideoView(Context context) : base(context)
        {
            _context = context;
        }

        public AulaVideoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _context = context;
        }

        public AulaVideoView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            _context = context;
        }

        public async void SetData(AulaFileResultDto aulaFileResult)
        {
            // When the result is null the URL is null and the string overload does nothing.
            var fileUrl = aulaFileResult?.CalculatedFileContent.Url;


            SetData(fileUrl);
        }

        public void SetData(string fileUrl)
        {

            // Each call with a non-empty URL creates and attaches a new MediaController, replacing
            // any controller set earlier. The view then requests focus, so the controller can
            // respond to key events.
            if (!string.IsNullOrEmpty(fileUrl))
            {
                SetVideoPath(fileUrl);

                var mediaController = new MediaController(_context);
                mediaController.SetMediaPlayer(this);
                SetMediaController(mediaController);
                RequestFocus();
            }

        }

        ~AulaVideoView()
        {
        }
    }
}
