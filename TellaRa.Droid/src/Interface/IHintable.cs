/*
 * Marks a type that exposes a readable and writable Hint string.
 */
using Android.Views;

namespace TellaRa.Droid.Interface
{
    interface IHintable
    {
        string Hint { set; get; }
    }
}
