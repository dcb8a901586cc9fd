/*
 * Defines a fluent chain where SetContentDescription yields IIsImportant, whose accessibility call
 * then yields IFinalize, fixing the call order.
 */
using Android.Views;

namespace TellaRa.Droid.Utils
{
    public interface IIsImportant
    {
        IFinalize IsImportantForAccessibility(ImportantForAccessibility isImportant = ImportantForAccessibility.Yes);
    }

    public interface ISetContentDescription
    {
        IIsImportant SetContentDescription(string desc);
    }
}
