using System;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Turns the HTML and plain texts of the view models into the styled texts that the text
    /// views show: links handed to the screen, marked and bold parts.
    /// </summary>
    public static class AndroidHtmlUtils
    {
        /// <summary>
        /// The HTML as styled text. With a link handler, each link of the text calls it with its
        /// address instead of opening it.
        /// </summary>
        public static ISpanned FormatHtmlText(this string html, Action<string> onLinkClicked = null)
        {
            var spanned = Utils.CreateSpannedText(html ?? string.Empty);
            if (onLinkClicked == null)
                return spanned;

            var text = new SpannableStringBuilder(spanned);
            foreach (var urlSpan in text.GetSpans<URLSpan>(0, text.Length()))
            {
                var start = text.GetSpanStart(urlSpan);
                var end = text.GetSpanEnd(urlSpan);
                text.RemoveSpan(urlSpan);
                text.SetSpan(new LinkClickedSpan(urlSpan.URL, onLinkClicked), start, end, SpanTypes.ExclusiveExclusive);
            }

            return text;
        }

        /// <summary>
        /// The HTML followed by a bold marked text (a "see more"), on the given background colour.
        /// The clickable space after it keeps a tap at the end of the line on the marked text; its
        /// width grows with the additional size (the font scale).
        /// </summary>
        public static ISpanned FormatHtmlTextWithMarkedText(string html, Action<string> onLinkClicked, string markedText, Color markedTextColor = default, bool isAddClickableSpace = false, float additionalSizeInDp = 0)
        {
            var text = new SpannableStringBuilder(FormatHtmlText(html, onLinkClicked));
            if (string.IsNullOrEmpty(markedText))
                return text;

            text.Append(" ");
            var start = text.Length();
            text.Append(markedText);
            var end = text.Length();
            text.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
            if (markedTextColor.A != 0)
            {
                text.SetSpan(new BackgroundColorSpan(markedTextColor), start, end, SpanTypes.ExclusiveExclusive);
            }

            if (isAddClickableSpace)
            {
                var spaceStart = text.Length();
                text.Append(" ");
                if (additionalSizeInDp > 0)
                {
                    text.SetSpan(new RelativeSizeSpan(additionalSizeInDp), spaceStart, text.Length(), SpanTypes.ExclusiveExclusive);
                }
            }

            return text;
        }

        /// <summary>
        /// The text with each occurrence of the part in the given colour.
        /// </summary>
        public static ISpanned PartialColorText(this string text, string partToColor, Color color)
        {
            var spannable = new SpannableString(text ?? string.Empty);
            foreach (var (start, end) in FindOccurrences(text, partToColor))
            {
                spannable.SetSpan(new ForegroundColorSpan(color), start, end, SpanTypes.ExclusiveExclusive);
            }

            return spannable;
        }

        /// <summary>
        /// Makes every occurrence of the sub strings in the text view's current text bold.
        /// </summary>
        public static void BoldSubStrings(this TextView textView, params string[] subStrings)
        {
            if (textView == null)
                return;

            var text = textView.Text ?? string.Empty;
            var spannable = new SpannableString(textView.TextFormatted ?? new Java.Lang.String(text));
            foreach (var subString in subStrings ?? Array.Empty<string>())
            {
                foreach (var (start, end) in FindOccurrences(text, subString))
                {
                    spannable.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
                }
            }

            textView.TextFormatted = spannable;
        }

        /// <summary>
        /// Shows the HTML in the text view, at the given text size (sp) when one is given.
        /// </summary>
        public static void SetHtmlText(this TextView textView, string source, float textSizeInSp = 0)
        {
            if (textView == null)
                return;

            textView.TextFormatted = FormatHtmlText(source);
            if (textSizeInSp > 0)
            {
                textView.TextSize = textSizeInSp;
            }
        }

        private static System.Collections.Generic.IEnumerable<(int Start, int End)> FindOccurrences(string text, string part)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(part))
                yield break;

            var index = text.IndexOf(part, StringComparison.Ordinal);
            while (index >= 0)
            {
                yield return (index, index + part.Length);
                index = text.IndexOf(part, index + part.Length, StringComparison.Ordinal);
            }
        }

        private class LinkClickedSpan : ClickableSpan
        {
            private readonly string _url;
            private readonly Action<string> _onLinkClicked;

            public LinkClickedSpan(string url, Action<string> onLinkClicked)
            {
                _url = url;
                _onLinkClicked = onLinkClicked;
            }

            public override void OnClick(View widget)
            {
                _onLinkClicked(_url);
            }
        }
    }
}
