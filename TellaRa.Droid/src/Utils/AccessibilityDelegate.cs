/*
 * Delegate that makes accessibility services report the host view's class as T, built from T's
 * lower-cased namespace plus its type name, for both events and node info. For example, T named
 * Spinner in namespace Ui.Widgets gives ui.widgets.Spinner.
 */
using System;
using Android.Views;
using Android.Views.Accessibility;

namespace TellaRa.Droid.Utils
{
    public class AccessibilityDelegate<T> : View.AccessibilityDelegate
        where T : View
    {
        public override void OnInitializeAccessibilityEvent(View host, AccessibilityEvent e)
        {
            base.OnInitializeAccessibilityEvent(host, e);
            var type = typeof(T);
            e.ClassName = $"{type.Namespace.ToLower()}.{type.Name}";
        }

        public override void OnInitializeAccessibilityNodeInfo(View host, AccessibilityNodeInfo info)
        {
            base.OnInitializeAccessibilityNodeInfo(host, info);
            var type = typeof(T);
            info.ClassName = $"{type.Namespace.ToLower()}.{type.Name}";
        }
    }
}
