/*
 * Helpers for text views: measuring whether text fits the view width, shortening text step by step
 * until it fits, toggling strike-through, and checking whether one view's right edge reaches
 * another's left edge.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.Text.RegularExpressions;
using TellaRa.Utils;

namespace TellaRa.Droid.Utils
{
    public static class TextViewUtils
    {
        public static bool IsTruncatedWidth(TextView textView, string text)
        {
            var textBounds = new Rect();
            textView.Paint.GetTextBounds(text, 0, text.Length, textBounds);
            // A view not yet laid out has width 0, so any non-empty text counts as truncated.
            return textBounds.Width() > textView.Width;
        }

        public static void TruncateText(TextView textView, string textToTruncate)
        {
            var count = 1;
            // The @@digit@@ markers become spaces only for measuring and display, while
            // ShortenText keeps working on the raw text.
            var cleanedText = Regex.Replace(textToTruncate, @"@@[0-9]@@", " ", RegexOptions.Multiline).Trim();
            while (TextViewUtils.IsTruncatedWidth(textView, cleanedText))
            {
                var newTextToTruncate = StringUtils.ShortenText(textToTruncate, count++);
                // Stops once shortening changes nothing, so text that can never fit cannot loop
                // forever.
                if (newTextToTruncate == textToTruncate)
                { break; }
                textToTruncate = newTextToTruncate;
                cleanedText = Regex.Replace(textToTruncate, @"@@[0-9]@@", " ", RegexOptions.Multiline).Trim();
            }
            textView.Text = cleanedText;
        }

        public static void StrikeThroughText(TextView textView, bool strikeThrough)
        {
            if (strikeThrough)
            {
                textView.PaintFlags |= PaintFlags.StrikeThruText;
            }
            else
            {
                textView.PaintFlags &= ~PaintFlags.StrikeThruText;
            }
        }

        public static bool IsTextOverlapping(View firstView, View secondView)
        {
            var firstViewLocation = new int[2];
            var secondViewLocation = new int[2];
            // Unspecified measure specs make MeasuredWidth the view's wanted width, not its
            // laid-out width.
            firstView.Measure(0, 0);
            firstView.GetLocationOnScreen(firstViewLocation);
            secondView.GetLocationOnScreen(secondViewLocation);

            var right = firstView.MeasuredWidth + firstViewLocation[0];
            var left = secondViewLocation[0];
            // A zero edge means the view is not placed, so it never counts as overlapping; right
            // 300 and left 280 gives true.
            return right >= left && right != 0 && left != 0;
        }
    }
}
