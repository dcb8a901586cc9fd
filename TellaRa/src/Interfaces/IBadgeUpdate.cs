/*
 * Implementers set the home-screen badge to a given count or clear it.
 */
namespace TellaRa.Interfaces;

public interface IBadgeUpdate
{
    void UpdateBadgeCountOnHomeScreen(int count);
    void ClearBadgeCountOnHomeScreen();
}
