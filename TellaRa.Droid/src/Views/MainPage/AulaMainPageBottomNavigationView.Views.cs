using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Views.MainPage;

public partial class AulaMainPageBottomNavigationView
{
    /// <summary>
    /// Drops the tab views before a rebuild. The views leave on the main thread, queued ahead of
    /// the new ones that CreateTabBarItems adds there.
    /// </summary>
    private void ClearViewsAndData()
    {
        _bottomViews.Clear();
        ThreadingUtils.ExecuteOnMainThread(RemoveAllViews);
    }
}
