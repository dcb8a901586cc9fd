/*
 * Subclasses the swipe library's Attributes without changes, giving this namespace its own
 * Attributes type whose inherited Mode the swipe managers use.
 */
using AndroidX.RecyclerView.Widget;
using Com.Norderel.Swipe;
using static Com.Norderel.Swipe.SwipeLayout;
using Java.Lang;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using View = Android.Views.View;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Interfaces;
using TellaRa.Droid.Utils.RecyclerSwipeLayout.Util;

namespace TellaRa.Droid.Utils.RecyclerSwipeLayout.Util
{
    public class Attributes : Com.Norderel.Swipe.Util.Attributes
    {
    }
}
