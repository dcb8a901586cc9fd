/*
 * Hosts a MediaImportFragment for the ImportMediaViewModel received through Data and takes over
 * back navigation. Back presses go to a registered callback that first asks the view model and
 * then the fragment whether to stay. The system's back handling runs only when neither of them
 * keeps the screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Gallery;
using System;
using Activity = AndroidX.AppCompat.App.AppCompatActivity;

using TellaRa.ViewModels.Gallery;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Activities.Gallery.Adapters;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Activities.Common
{
    [Android.App.Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden, Theme = "@style/AulaFormLightBackgroundAppCompatTheme", WindowSoftInputMode = SoftInput.StateAlwaysHidden | SoftInput.AdjustResize, Exported = false)]
    public class ImportMediaContainerActivity : AulaBaseAppCompatActivity<ImportMediaViewModel>
    {
        AulaNaivgationRootFragment _currentFragment;
        ImportMediaViewModel _importMediaViewModel;
        BackButtonPressedHandler _backHandler;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.activity_list_media_container);

            _backHandler = new BackButtonPressedHandler(this.OnBackButtonPressed);
            // The handler is registered with the dispatcher here and removed again in OnDestroy.
            OnBackPressedDispatcher.AddCallback(_backHandler);

            // When Data is null, the field stays null and the fragment is created with null.
            if (Data != null)
            {
                _importMediaViewModel = Data;
            }

            _currentFragment = new MediaImportFragment(_importMediaViewModel);

            SupportFragmentManager
              .BeginTransaction()
              .Replace(Resource.Id.fmListMediaContainerFragmentContainer, _currentFragment)
              .Commit();
        }

        protected override void OnDestroy()
        {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        public async void OnBackButtonPressed()
        {
            if (_currentFragment != null)
            {
                // Here popFragment becomes true when the view model refuses to go back. For
                // example, ShouldGoBack returning false gives true, and the back press is
                // swallowed below.
                var popFragment = !await _importMediaViewModel.ShouldGoBack();

                if (!popFragment)
                {
                    // The fragment is asked only when the view model allows going back; a true
                    // result means the fragment handled the press itself.
                    popFragment = await _currentFragment.CanPopFragment();
                }

                if (popFragment)
                {
                    return;
                }
            }

            // This callback is removed before the press is re-dispatched, so the dispatcher does
            // not call it again; the next callback or the default action runs instead.
            _backHandler?.Remove();
            OnBackPressedDispatcher.OnBackPressed();
        }
    }
}
