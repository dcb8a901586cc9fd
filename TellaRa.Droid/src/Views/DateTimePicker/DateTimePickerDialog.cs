/*
 * Declares a parameterless void callback, so handlers receive no date or time value through it.
 */
namespace TellaRa.Droid.Views.DateTimePicker
{
    public delegate void OnSetDateTimeDialogDelegate();
}
