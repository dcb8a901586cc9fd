/*
 * Implements the badge interface with empty methods, so badge updates and clears have no effect on
 * Android.
 */
using TellaRa.Interfaces;

namespace TellaRa.Droid.CrossPlatformServices.BadgeUpdateService
{
    public class DroidBadgeUpdateService : IBadgeUpdate
    {
        public void UpdateBadgeCountOnHomeScreen(int count)
        {

        }

        public void ClearBadgeCountOnHomeScreen()
        {
        }
    }
}
