/*
 * Editor feature contract: a drawable resource id and a click action.
 */
using Android.Graphics;
using Android.Text;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CustomViews.Editor
{
    public interface IAndroidAulaEditorFeature
    {
        int DrawableId { get; }
        void OnClick();
    }
}
