/*
 * Hosts the album create and edit form. The NewIntent overload that takes an album stores it in a
 * static field, and OnCreate reads that field once to build the create and import view models,
 * then places one AlbumEditFormFragment into the content container. Back presses go through a
 * BackButtonPressedHandler, which first asks that fragment whether it handled the press itself.
 * Only if it did not is the handler removed and the press passed back to the dispatcher.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Fragment.App;
using TellaRa.Configuration;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Resources;
using TellaRa.Services.Singleton;
using TellaRa.Utils.Files;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Gallery;
using Microsoft.Maui.ApplicationModel;
using TellaRa.Droid.Activities.Common;

namespace TellaRa.Droid.Activities.Album;

[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout, Exported = false, Theme = "@style/AulaFormLightBackgroundAppCompatTheme", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden)]
public class AlbumEditFormActivity : AulaBaseAppCompatActivity
{
    private AulaNaivgationRootFragment _currentFragment;
    private CreateAlbumViewModel _createAlbumViewModel;
    private ImportMediaViewModel _importMediaViewModel;
    private BackButtonPressedHandler _backHandler;
    /// <summary>
    /// Hand-off between NewIntent and OnCreate, since the album is not put in the intent. OnCreate
    /// clears it after reading, so a later launch through the parameterless NewIntent starts with a
    /// new empty album.
    /// </summary>
    private static AlbumViewModel AlbumViewModelStatic;

    public static Intent NewIntent(Context context)
    {
        return new Intent(context, typeof(AlbumEditFormActivity));
    }

    public static Intent NewIntent(Context context, AlbumViewModel albumViewModel)
    {
        var intent = new Intent(context, typeof(AlbumEditFormActivity));
        AlbumViewModelStatic = albumViewModel;
        return intent;
    }

    protected override void OnDestroy()
    {
        _backHandler?.Remove();
        
        base.OnDestroy();
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // Stops setup early when State reports the app as destroyed, so no view models, fragment
        // or back handler are created.
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
        {
            return;
        }

        SetContentView(Resource.Layout.activity_album_edit_add);

        _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
        OnBackPressedDispatcher.AddCallback(_backHandler);
        
        if(AlbumViewModelStatic != null)
        {
            _createAlbumViewModel = new CreateAlbumViewModel(AlbumViewModelStatic);
            _importMediaViewModel = new ImportMediaViewModel()
            {
                Album = AlbumViewModelStatic
            };
            AlbumViewModelStatic = null;
        }
        else
        {
            _createAlbumViewModel = new CreateAlbumViewModel();
            _importMediaViewModel = new ImportMediaViewModel {Album = new AlbumViewModel()};
        }

        _currentFragment = new AlbumEditFormFragment(_createAlbumViewModel, _importMediaViewModel);
        SupportFragmentManager.BeginTransaction().Replace(Resource.Id.ll_content, _currentFragment).Commit();
    }

    /// <summary>
    /// The callback is removed before OnBackPressed is called so that the dispatcher falls through
    /// to the default back behaviour. While it is still registered, that call would run this method
    /// again.
    /// </summary>
    public async void OnBackButtonPressed()
    {
        if (_currentFragment != null && await _currentFragment.CanPopFragment())
        {
            return;
        }

        _backHandler?.Remove();
        OnBackPressedDispatcher.OnBackPressed();
    }
}
