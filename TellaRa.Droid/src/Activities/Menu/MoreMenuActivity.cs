using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.AulaMainPage;

namespace TellaRa.Droid.Activities.Menu
{
    /// <summary>
    /// The "more" menu of the main page: the profile bar over every module of the bottom bar. A
    /// tapped module is handed back to the bottom bar and the menu closes.
    /// </summary>
    [Activity(Theme = "@style/AulaDarkColorMainAppCompatTheme", Exported = false)]
    public class MoreMenuActivity : AbstractProfileBar
    {
        // An intent carries no callback, so the bottom bar's is kept here for the next menu.
        private static Action<BottomNavigationItemDTO> _onItemSelected;

        public static Intent NewIntent(Context context, Action<BottomNavigationItemDTO> onItemSelected)
        {
            _onItemSelected = onItemSelected;
            return new Intent(context, typeof(MoreMenuActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            SetContentView(Resource.Layout.more_menu_activity);
            InitToolbar();

            var items = AulaMainPageViewModel.OriginalBottomBarItemsData.OfType<BottomNavigationItemDTO>().ToList();
            var adapter = new MoreMenuAdapter(this, items);
            adapter.OnItemClickedDelegate += (_, item) =>
            {
                _onItemSelected?.Invoke(item);
                Finish();
            };
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            recyclerView.SetAdapter(adapter);
        }
    }
}
