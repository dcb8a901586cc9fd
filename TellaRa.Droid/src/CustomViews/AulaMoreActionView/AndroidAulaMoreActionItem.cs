/*
 * Android subclass of AulaMoreActionItem, with a factory that builds a copy-to-clipboard action.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using TellaRa.CustomViews.AulaMoreActionView;
using I18NPortable;

namespace TellaRa.Droid.CustomViews.AulaMoreActionView
{
    public class AndroidAulaMoreActionItem : AulaMoreActionItem
    {
        public AndroidAulaMoreActionItem(string text, Action<AulaMoreActionItem> handler) : base(text, handler)
        {
        }

        /// <summary>
        /// Returns a base AulaMoreActionItem labelled with CopyActionText. Its handler ignores the
        /// item argument and puts the given text on the clipboard through MAUI's Clipboard.
        /// </summary>
        public static AulaMoreActionItem MakeCopyAction(string text)
        {
            return new AulaMoreActionItem(CopyActionText, x => Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync(text));
        }
    }
}
