/*
 * Lets the user choose which item fills each slot of the bottom navigation bar. On every resume it
 * rebuilds two lists from the main page view model, the original ordering and the saved ordering,
 * each with badges cleared and selection off. It shows the saved ordering in the bar view. Tapping
 * a slot opens a bottom sheet listing the original items; picking one replaces that slot, redraws
 * the bar, stores the new list in secure storage and notifies listeners that the tab bar order
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.DTOs;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.MainPage;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Settings;
using Microsoft.Maui.ApplicationModel;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Menu
{
    [Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, Theme = "@style/AulaDetailsPageMaterialTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, Exported = true)]
    public class SettingsEditShortcutsActivity : AulaBaseAppCompatActivity
    {
        Toolbar _toolbar;
        TextView _toolbarTitle;
        TextView _subtitleTextView;
        TextView _explanationTextView;
        AulaBottomBarEditShortcutsView _bottomNavigation;
        List<BottomNavigationItemDTO> OriginalItems { get; set; }
        List<BottomNavigationItemDTO> NewOrderedItems { get; set; }

        public static Intent NewIntent(Context context) => new Intent(context, typeof(SettingsEditShortcutsActivity));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If the app state is reported as destroyed, setup stops here and no layout is
            // inflated.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            SetContentView(Resource.Layout.settings_edit_shortcuts_activity);
            CreateToolbar();
            CreateViews();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reloading on every resume discards any in-memory NewOrderedItems and starts again
            // from the view model's current data.
            SetItems(TellaRa.ViewModels.AulaMainPage.AulaMainPageViewModel.BottomBarItemsData,
                    TellaRa.ViewModels.AulaMainPage.AulaMainPageViewModel.OriginalBottomBarItemsData);
        }

        void CreateToolbar()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.my_aula_toolbar_background_color_primary_early);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            _toolbarTitle = _toolbar.FindViewById<TextView>(Resource.Id.toolbarTitle);
            _toolbarTitle.Text = EditShortcutsViewModel.Title;
        }

        void CreateViews()
        {
            _subtitleTextView = FindViewById<TextView>(Resource.Id.subtitleText);
            _explanationTextView = FindViewById<TextView>(Resource.Id.explanationText);
            _bottomNavigation = FindViewById<AulaBottomBarEditShortcutsView>(Resource.Id.bottomNavigation);
            _subtitleTextView.Text = EditShortcutsViewModel.Subtitle;
            _explanationTextView.Text = EditShortcutsViewModel.Explanation;
        }

        void SetItems(IEnumerable<TellaRa.ViewModels.AulaMainPage.AbstractMainPageBottomBarData> savedOrderItems, IEnumerable<TellaRa.ViewModels.AulaMainPage.AbstractMainPageBottomBarData> originalOrderItems)
        {
            // Each source item is rebuilt as a new DTO with Badge 0 and IsSelected false, so the
            // bar shows no counts or selection while editing.
            OriginalItems = originalOrderItems.Select(item => new BottomNavigationItemDTO(item as BottomNavigationItemDTO)
            {
                Badge = 0,
                IsSelected = false
            }).ToList();

            // With no saved ordering, editing starts from the original order. For example,
            // originals [A, B, C] and a null saved list give NewOrderedItems [A, B, C].
            NewOrderedItems = (savedOrderItems ?? OriginalItems).Select(item => new BottomNavigationItemDTO(item as BottomNavigationItemDTO)
            {
                Badge = 0,
                IsSelected = false
            }).ToList();

            _bottomNavigation.SetInitialData(this);
            // Runs on every resume; the handler is removed first so only one stays attached.
            _bottomNavigation.OnItemClicked -= OnBottomBarViewItemClicked;
            _bottomNavigation.OnItemClicked += OnBottomBarViewItemClicked;
            // Post queues SetData on the view's UI thread to run after this method returns.
            _bottomNavigation.Post(async () => await _bottomNavigation.SetData(NewOrderedItems));
        }

        async Task<bool> OnBottomBarViewItemClicked(AulaBottomBarEditShortcutsItemView itemView, BottomNavigationItemDTO itemData, int indexOf)
        {
            return await MainThread.InvokeOnMainThreadAsync(() =>
            {
                // The sheet title uses the 1-based slot number, so tapping indexOf 0 shows slot 1.
                // The sheet offers the original items, and the tapped item is passed in as the
                // current one.
                var bottomSheet = new ModalBottomSheet<BottomNavigationItemDTO>(EditShortcutsViewModel.SheetTitle(indexOf + 1), OriginalItems, itemData);
                bottomSheet.Show(SupportFragmentManager, "ModalBottomSheet");

                // A new handler is attached to each newly created sheet, so a choice only affects
                // the slot that opened that sheet.
                bottomSheet.OnItemClicked += (data, positionInSheet) =>
                     {
                         // An entry without a Position closes the sheet and leaves the ordering
                         // and storage untouched.
                         if (!data.Position.HasValue)
                         {
                             bottomSheet.Dismiss();
                             return;
                         }

                         // The chosen item replaces only the tapped slot, and its Position is set
                         // to that slot. For example, picking C for slot 0 of [A, B] gives
                         // [C(Position 0), B].
                         if (data.Position.HasValue)
                         {
                             //INFO:Replacing original position with the new ones
                             NewOrderedItems[indexOf] = new BottomNavigationItemDTO(data)
                             {
                                 Position = indexOf
                             };
                         }

                         ThreadingUtils.ExecuteOnMainThread(async () =>
                         {
                             await _bottomNavigation.SetData(NewOrderedItems);
                         });

                         // The stored value is deleted first, then the whole new list is saved
                         // under the same service name.
                         SecureStorageHelper.Delete(EditShortcutsViewModel.ServiceName);

                         SecureStorageHelper.Save(NewOrderedItems, EditShortcutsViewModel.ServiceName);

                         //INFO: Refresh tab bar
                         TabChangeMessagingCenter.NotifyTabBarOrderDidChange(this);

                         bottomSheet.Dismiss();
                     };

                // The result is true as soon as the sheet is shown; the user's choice is handled
                // later by the sheet's handler.
                return true;
            });
        }
    }
}
