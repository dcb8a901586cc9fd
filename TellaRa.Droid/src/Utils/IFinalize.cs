/*
 * Fluent builder: SetText and SetHint return the builder for chaining, and Build<T> produces a
 * View.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;

namespace TellaRa.Droid.Utils
{
    public interface IFinalize
    {
        IFinalize SetText(string text = "");

        IFinalize SetHint(string hint = "");

        T Build<T>() where T : View;
    }
}
