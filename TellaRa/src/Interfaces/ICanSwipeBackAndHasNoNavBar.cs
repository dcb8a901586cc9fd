namespace TellaRa.Interfaces;

/// <summary>
/// Interface to use for view pages that does not have a navbar themselves.
/// Instead the navbar functionality is being through a component. ex. TopBarLayout.
/// Example: DateGroupViewPage. The View defines TopBarLayout instead of having a navbar.
/// </summary>
public interface ICanSwipeBackAndHasNoNavBar
{
    /// <summary>
    /// Nullable, so an implementation may return null for this action.
    /// </summary>
    Action? SwipeBackAction { get; }
}
