/*
 * TextView helpers: measuring whether text overflows the view width and shortening it until it
 * fits, toggling strike-through, attaching a resized top-aligned icon at the start, and setting
 * text together with a matching accessibility description.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Utils;
using System.Text.RegularExpressions;

namespace TellaRa.Droid.Utils
{
    public static class TextViewExtension
    {
        private const int DefaultTargetDimensionInDp = 24;
        private const int DefaultDrawableRightPadding = 8;

        /// <summary>
        /// Determines if the given text is truncated based on the width of the TextView.
        /// </summary>
        /// <param name="textView">The TextView to check for truncation.</param>
        /// <param name="text">The text to evaluate.</param>
        /// <returns>True if the text is truncated, otherwise false.</returns>
        public static bool IsTruncatedWidth(this TextView textView, string text)
        {
            // Compares the measured text bounds with the view's current Width, which is zero
            // before layout, so at that point any text with visible width counts as truncated.
            var textBounds = new Rect();
            textView.Paint.GetTextBounds(text, 0, text.Length, textBounds);
            return textBounds.Width() > textView.Width;
        }

        public static void TruncateText(this TextView textView, string textToTruncate)
        {
            var characterDeleteCounter = 1;
            // Markers made of @@, a digit and @@ become a space for measuring and display, e.g.
            // "Hi @@1@@ there" becomes "Hi   there"; shortening still works on the raw text that
            // keeps the markers.
            var fixedText = Regex.Replace(textToTruncate, "@@[0-9]@@", " ", RegexOptions.Multiline).Trim();

            while (IsTruncatedWidth(textView, fixedText))
            {
                var newText = StringUtils.ShortenText(textToTruncate, characterDeleteCounter++);
                // Stops when StringUtils.ShortenText returns its input unchanged, so the loop
                // cannot spin once nothing more can be removed; each later pass shortens the
                // previous result with a larger counter.
                if (newText == textToTruncate)
                {
                    break;
                }
                textToTruncate = newText;
                fixedText = Regex.Replace(textToTruncate, "@@[0-9]@@", " ", RegexOptions.Multiline).Trim();
            }

            textView.Text = fixedText;
        }

        public static void StrikeThroughText(this TextView textView, bool strikeThrough)
        {
            if (strikeThrough)
            {
                textView.PaintFlags |= PaintFlags.StrikeThruText;
            }
            else
            {
                // Clearing only the strike-through bit keeps the other paint flags intact.
                textView.PaintFlags &= ~PaintFlags.StrikeThruText;
            }
        }

        public static void SetStyleOnInfoTextView(Tuple<TextView, Drawable> tuple, Context context, int targetWidthInDp = DefaultTargetDimensionInDp, int targetHeightInDp = DefaultTargetDimensionInDp, int paddingRight = DefaultDrawableRightPadding)
        {
            var (textView, drawable) = tuple;
            if (drawable == null)
            {
                return;
            }

            var newDrawable = new AlignTopWrapperDrawable(
                drawable
                    .ResizeDrawable(context, targetWidthInDp, targetHeightInDp)
                    .SetPadding(context, right: paddingRight)
            );

            // The icon goes in the left slot, and the other three compound drawables are cleared.
            textView.SetCompoundDrawablesWithIntrinsicBounds(newDrawable, null, null, null);
        }

        public static void SetTextWithContentDescription(this TextView textView, string text)
        {
            if (textView == null)
                return;

            textView.Text = text;
            textView.ContentDescription = text?.ToLowerInvariant();
        }
    }
}
