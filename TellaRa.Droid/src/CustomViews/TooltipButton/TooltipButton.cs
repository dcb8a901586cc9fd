/*
 * An info-icon button that opens a web address in the browser when tapped. Setup stores the
 * address that the click handler reads at each tap, so it may be set or changed at any time. While
 * the address is null or empty, a tap does nothing.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.CustomViews.TooltipButton
{
    /// <summary>
    /// The small info button beside a heading: a tap opens the help page that Setup gave it.
    /// </summary>
    public class TooltipButton : ImageButton
    {
        private string _url;

        public TooltipButton(Context context) : this(context, null)
        {
        }

        public TooltipButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetImageResource(Resource.Drawable.tabler_icon_info_circle);
            Click += OnTooltipClick;
        }

        public void Setup(string url)
        {
            _url = url;
        }

        public void SetTooltipButtonTintAndBackgroundColors(int tintColorResource, int backgroundColorResource)
        {
            // Both arguments are colour resource ids, resolved through the view's context; the
            // tint applies to the icon in every state.
            ImageTintList = ColorStateList.ValueOf(new Color(ContextCompat.GetColor(Context, tintColorResource)));
            SetBackgroundColor(new Color(ContextCompat.GetColor(Context, backgroundColorResource)));
        }

        private async void OnTooltipClick(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_url))
            {
                return;
            }

            await Browser.OpenAsync(_url);
        }
    }
}
