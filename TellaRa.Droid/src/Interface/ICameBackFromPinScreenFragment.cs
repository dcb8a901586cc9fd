/*
 * Callback invoked on a fragment after returning from the PIN screen.
 */
namespace TellaRa.Droid.Interface
{
    public interface ICameBackFromPinScreenFragment
    {
        void OnCameBackFromPinScreenFragment();
    }
}
