/*
 * View extension helpers for screen readers. They mark views as important or hidden, choose
 * whether the parent or the child is announced, order traversal by view ids, move accessibility
 * focus and announce content descriptions. Focus moves are posted to the view's message queue, so
 * they run after pending layout work. A compat delegate lets views that implement the label and
 * value interfaces supply their own spoken label and value.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Views.Accessibility;
using AndroidX.Core.View;
using AndroidX.Core.View.Accessibility;

namespace TellaRa.Droid.Utils;

public static class AccessibilityUtils
{
  /// <summary>
  /// Sets both the importance flag and screen-reader focusability, so the view is either a single
  /// focus stop or skipped.
  /// </summary>
  public static void SetImportantForAccessibility(this View view, bool enable)
  {
    view.ImportantForAccessibility = enable
      ? ImportantForAccessibility.Yes
      : ImportantForAccessibility.No;

    ViewCompat.SetScreenReaderFocusable(view, enable);
  }

  /// <summary>
  /// Treats the screen reader as on only when accessibility is enabled and touch exploration is
  /// active; a missing service counts as off.
  /// </summary>
  public static bool IsTalkBackOn(this Context context)
  {
    var am = (AccessibilityManager)context.GetSystemService(Context.AccessibilityService);
    if (am == null)
      return false;

    return am.IsEnabled && am.IsTouchExplorationEnabled;
  }

  public interface IHasAccessibilityLabel
  {
    string AccessibilityLabel { get; }
  }

  /// <summary>
  /// NoHideDescendants hides the view and all of its children from accessibility services.
  /// </summary>
  public static void HideCompletelyFromAccessibility(this View view)
  {
    view.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
    ViewCompat.SetScreenReaderFocusable(view, false);
  }

  /// <summary>
  /// Makes the screen reader skip the container and focus the child instead, so only the child is
  /// announced.
  /// </summary>
  public static void AnnounceOnlyChildForAccessibility(this View parent, View child)
  {
    parent.ImportantForAccessibility = ImportantForAccessibility.No;
    ViewCompat.SetScreenReaderFocusable(parent, false);

    child.ImportantForAccessibility = ImportantForAccessibility.Yes;
    ViewCompat.SetScreenReaderFocusable(child, true);
  }

  /// <summary>
  /// Null on either side is a no-op; the order is set through afterView's Id.
  /// </summary>
  public static void SetTraversalAfter(this View target, View? afterView)
  {
    if (target == null || afterView == null) return;
    target.AccessibilityTraversalAfter = afterView.Id;
  }

  public static void SetTraversalBefore(this View target, View? beforeView)
  {
    if (target == null || beforeView == null) return;
    target.AccessibilityTraversalBefore = beforeView.Id;
  }

  /// <summary>
  /// Skips views that are null or not shown. Focus is cleared and then requested again, so the
  /// screen reader re-focuses even if the view already had focus. With forceAnnounce, a second post
  /// speaks the content description after that focus change has been handled.
  /// </summary>
  public static void RequestAccessibilityFocus(
    this View? view,
    bool forceAnnounce = false,
    bool includeInputFocus = false)
  {
    if (view == null || !view.IsShown) return;

    view.Post(() =>
    {
      if (includeInputFocus)
        view.RequestFocus();

      view.PerformAccessibilityAction(Android.Views.Accessibility.Action.ClearAccessibilityFocus, null);
      view.PerformAccessibilityAction(Android.Views.Accessibility.Action.AccessibilityFocus, null);

      if (forceAnnounce)
      {
        view.Post(new Java.Lang.Runnable(() =>
        {
          var desc = view.ContentDescription;
          if (!string.IsNullOrEmpty(desc))
            view.AnnounceForAccessibility(desc);
        }));
      }
    });
  }

  /// <summary>
  /// Unlike RequestAccessibilityFocus, this does not check IsShown, always requests input focus,
  /// and always announces a non-empty content description.
  /// </summary>
  public static void MoveAccessibilityFocusHere(this View? view)
  {
    if (view == null) return;

    view.Post(new Java.Lang.Runnable(() =>
    {
      view.RequestFocus();
      view.PerformAccessibilityAction(Android.Views.Accessibility.Action.ClearAccessibilityFocus, null);
      view.PerformAccessibilityAction(Android.Views.Accessibility.Action.AccessibilityFocus, null);

      var desc = view.ContentDescription;
      if (!string.IsNullOrEmpty(desc))
      {
        view.AnnounceForAccessibility(desc);
      }
    }));
  }

  public interface IHasAccessibilityValue
  {
    string AccessibilityValue { get; }
  }

  public static void EnableAccessibilityValueAndLabel(this View view)
  {
    ViewCompat.SetAccessibilityDelegate(view, new AccessibilityValueDelegate());
  }

  /// <summary>
  /// Views that implement IHasAccessibilityLabel get their label as the content description.
  /// IHasAccessibilityValue supplies a value that is spoken as the state description on Android 11
  /// (API 30) and later, or as node text on older versions.
  /// </summary>
  public class AccessibilityValueDelegate : AccessibilityDelegateCompat
  {
    public override void OnInitializeAccessibilityNodeInfo(View host, AccessibilityNodeInfoCompat info)
    {
      base.OnInitializeAccessibilityNodeInfo(host, info);

      if (host is IHasAccessibilityLabel labelHost)
      {
        info.ContentDescription = labelHost.AccessibilityLabel;
      }

      if (host is IHasAccessibilityValue valueHost)
      {
        // Use StateDescription if available (Android 11+)
        if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.R)
        {
          info.StateDescription = valueHost.AccessibilityValue;
        }
        else
        {
          info.Text = valueHost.AccessibilityValue;
        }
      }
    }
  }
}
