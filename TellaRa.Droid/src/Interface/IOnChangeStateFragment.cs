
/*
 * Fragment hooks: a state-change check and an orientation-change callback.
 */
namespace TellaRa.Droid.Interface
{
    public interface IOnChangeStateFragment
    {
        bool StateShouldBeChange();
        void OnOrientationChanged();
    }
}
