/*
 * Declares an asynchronous callback for bottom navigation item clicks that passes the clicked
 * item's data.
 */
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Content.Res;

using TellaRa.Droid.DTOs;


namespace TellaRa.Droid.Views.MainPage
{
    /// <summary>
    /// Handlers return a Task of bool, which lets the code that raised the click await an outcome.
    /// </summary>
    public delegate Task<bool> MainPageBottomBarViewItemClicked(BottomNavigationItemDTO itemData);
}
