using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Webkit;

namespace TellaRa.Droid.CustomViews.AulaTextWebView
{
    /// <summary>
    /// Shows rich text (a message, a post, a description) as HTML, in the view's own font size,
    /// text colour and background, with or without the default page padding.
    /// </summary>
    public class AulaTextWebView : WebView
    {
        private string _content = string.Empty;
        private int _fontSize = 14;
        private Color _textColor = Color.Black;
        private bool _removeDefaultPadding;

        public AulaTextWebView(Context context) : base(context)
        {
        }

        public AulaTextWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Color InnerBackgroundColor { get; private set; } = Color.White;

        /// <summary>
        /// Lets views drawn over the text (an overlay of the cell) take part; the text itself does
        /// not change.
        /// </summary>
        public bool AllowOverlay { get; set; }

        /// <summary>
        /// Takes the touches itself instead of passing them to the row around it.
        /// </summary>
        public bool InterceptClicks { get; set; } = true;

        public bool RemoveDefaultPadding
        {
            get => _removeDefaultPadding;
            set
            {
                _removeDefaultPadding = value;
                Render();
            }
        }

        public string Content => _content;

        public void SetContent(string html)
        {
            _content = html ?? string.Empty;
            Render();
        }

        public void SetFontSize(int fontSize)
        {
            _fontSize = fontSize;
            Render();
        }

        public void SetTextColor(Color color)
        {
            _textColor = color;
            Render();
        }

        public void SetWebBackgroundColor(Color color)
        {
            InnerBackgroundColor = color;
            SetBackgroundColor(color);
            Render();
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev) => InterceptClicks && base.OnInterceptTouchEvent(ev);

        /// <summary>
        /// The page that the view loads: the content in a body styled with the view's settings.
        /// </summary>
        public string BuildHtml()
        {
            var padding = _removeDefaultPadding ? "margin:0;padding:0;" : string.Empty;
            return "<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"></head>"
                + $"<body style=\"{padding}font-size:{_fontSize.ToString(CultureInfo.InvariantCulture)}px;color:{ToCss(_textColor)};background-color:{ToCss(InnerBackgroundColor)};word-wrap:break-word;\">"
                + _content
                + "</body></html>";
        }

        private void Render()
        {
            LoadDataWithBaseURL(null, BuildHtml(), "text/html", "utf-8", null);
        }

        private static string ToCss(Color color) => $"rgba({color.R},{color.G},{color.B},{(color.A / 255f).ToString("0.##", CultureInfo.InvariantCulture)})";
    }
}
