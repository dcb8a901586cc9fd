/*
 * General view and text helpers: HTML to spanned text with version-dependent parsing, density
 * conversions between dp and px, visibility setters and null-tolerant visibility checks, a switch
 * setter that skips its change handler, and drawable sizing in dp.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.IO;
using TellaRa.Utils;
using Application = Android.App.Application;
using System;

namespace TellaRa.Droid.Utils
{
    public static class Utils
    {
        public static ISpanned CreateSpannedText(string html)
        {
            // API 24 and later use the overload that takes flags, with ModeLegacy; older levels
            // use the single-argument overload.
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                return Html.FromHtml(html, FromHtmlOptions.ModeLegacy);
            }
            else
            {
                return Html.FromHtml(html.ToString());
            }
        }

        public static ISpanned CreateTextBold(string text, string textBold)
        {
            text = text ?? string.Empty;
            // Highlighting applies only when textBold has at least three characters: "ab" leaves
            // the text as it is, while "abc" has its matches wrapped with the b tag by
            // HtmlUtils.HighlightedString.
            text = textBold.Length >= 3 ? HtmlUtils.HighlightedString(text, textBold, "b") : text;
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                return Html.FromHtml(text, FromHtmlOptions.ModeLegacy);
            }
            else
            {
                return Html.FromHtml(text.ToString());
            }
        }

        public static void SetBoldText(TextView textView, int textSize = 0)
        {
            textView.Typeface = Typeface.DefaultBold;
            // A textSize of zero or less keeps the current size.
            if (textSize > 0)
            {
                textView.TextSize = textSize;
            }
        }

        public static void SetDisableBackgroundColor(this View view)
        {
            view.SetBackgroundColor(view.Context.Resources.GetColor(Resource.Color.gray_2));
        }

        public static float GetPxFromDp(Context context, float dp)
        {
            // Multiplies by display density, e.g. 16 dp at density 2.0 gives 32 px; GetDpFromPx
            // divides by the same factor.
            return dp * context.Resources.DisplayMetrics.Density;
        }

        public static float GetPxFromDp(this float dp, Context context)
        {
            return dp * context.Resources.DisplayMetrics.Density;
        }

        public static float GetDpFromPx(this float px, Context context)
        {
            return px / context.Resources.DisplayMetrics.Density;
        }

        public static void SetCheckedWithoutInvokingCheckedChangedHandler(
            this Switch aulaSwitch, bool state, EventHandler<CompoundButton.CheckedChangeEventArgs> checkChangedHandler)
        {
            // Detaching the handler before the change and reattaching it afterwards keeps it from
            // firing for this programmatic update; the handler ends up attached even if it was not
            // attached before.
            aulaSwitch.CheckedChange -= checkChangedHandler;
            aulaSwitch.Checked = state;
            aulaSwitch.CheckedChange += checkChangedHandler;
        }

        public static void SetVisibility(this View view, bool isVisible)
        {
            // False gives Gone, which frees the layout space, unlike MakeViewInvisible, which
            // keeps the space.
            view.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public static void MakeViewInvisible(this View view, bool makeInvisible)
        {
            view.Visibility = makeInvisible ? ViewStates.Invisible : ViewStates.Visible;
        }

        public static void SetText(this TextView view, string text)
        {
            if (view != null)
                view.Text = text;
        }

        public static bool IsVisible(this View view)
        {
            // A null view reports false here and in IsGone and IsInvisible, so all three checks
            // can be false at once.
            if (view == null)
                return false;
            return view.Visibility == ViewStates.Visible;
        }

        public static bool IsGone(this View view)
        {
            if (view == null)
                return false;
            return view.Visibility == ViewStates.Gone;
        }

        public static bool IsInvisible(this View view)
        {
            if (view == null)
                return false;
            return view.Visibility == ViewStates.Invisible;
        }

        public static void HideViews(params View[] views)
        {
            if (views != null)
            {
                views.ForEach(view =>
                {
                    view.Visibility = ViewStates.Gone;
                });
            }
        }

        public static void SetSize(this Drawable drawable, Context context, int width, int height)
        {
            // The cast truncates, e.g. 25 dp at density 2.625 is 65.625 px and becomes 65; a null
            // drawable is skipped after the conversion.
            var pixelHeight = (int)GetPxFromDp(context, height);
            var pixelWidth = (int)GetPxFromDp(context, width);

            drawable?.SetBounds(0, 0, pixelWidth, pixelHeight);
        }
    }
}
