namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// The soft-keyboard events a screen listens to. A screen lets go of its helper when it is
    /// destroyed; no screen subscribes one yet, so there is no listener to release.
    /// </summary>
    public class AndroidKeyboardEventHelper
    {
        public void Unsubscribe()
        {
        }
    }
}
