/*
 * Declares an asynchronous click callback for a bottom bar shortcut item. It receives the item
 * view, its data and its index, and returns a bool.
 */
using Android.Animation;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using static Android.Views.ViewTreeObserver;
using TellaRa.Droid.Views.MainPage;
using System.Threading.Tasks;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.Menu
{
    public delegate Task<bool> BottomBarViewItemClicked(AulaBottomBarEditShortcutsItemView itemView, BottomNavigationItemDTO itemData, int indexOf);
}
