/*
 * Enumerates strict and inclusive greater and smaller comparisons, with default integer values 0
 * to 3.
 */
namespace TellaRa.Droid.Views.DateTimePicker
{
    public enum RelatedDatePickerConstraint
    {
        Greater,
        Smaller,
        GreaterThanOrEqual,
        SmallerThanOrEqual
    }
}
