/*
 * Shows the profile's device settings in two parts: a RecyclerView driven by
 * ProfileDeviceSettingsAdapter, and a linear container of start-page choices built from
 * FrontPageSettingViewHolder rows. OnCreate binds the views and wires the adapter to one
 * ProfileDeviceSettingsViewModel. Every OnResume reloads that view model on the main thread,
 * refreshes the list and rebuilds the start-page rows. Choosing a start-page row stores the choice
 * on the shared view model, redraws all rows and saves. The adapter's wipe-all event is handled
 * here, with the spinner shown during the call.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Enums.App;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Device;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.UserProfile.DeviceSettings;

[Activity(Theme = "@style/AulaDetailsPageMaterialTheme",
    ConfigurationChanges = ConfigChanges.Keyboard |
                           ConfigChanges.KeyboardHidden |
                           ConfigChanges.Orientation |
                           ConfigChanges.ScreenLayout |
                           ConfigChanges.ScreenSize, Exported = false)]
public class ProfileDeviceSettingsActivity : AulaBaseAppCompatActivity
{
    /// <summary>
    /// Created once in OnCreate and used by the adapter, the start-page rows and the save step, so
    /// data loaded by LoadData is what all of them read.
    /// </summary>
    private ProfileDeviceSettingsViewModel _devicesViewModel = null;
    private OutOfBoundCatchingLinearLayoutManager _layoutManager;

    private Toolbar _devicesTb;
    private TextView _toolbarTitleTv;
    private RecyclerView _devicesRv;
    private ProfileDeviceSettingsAdapter _devicesAdapter;
    private ProgressBar _spinner;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // When the base class reports the app state as destroyed, nothing is inflated or bound.
        if (State(savedInstanceState) is DeviceUtils.AppState.IsDestroyed)
            return;

        SetContentView(Resource.Layout.activity_profile_device_settings);

        _devicesViewModel = new ProfileDeviceSettingsViewModel();

        BindView();
        SetupViews();
    }

    protected override void OnResume()
    {
        base.OnResume();

        // Runs on each resume, including the first, so data is reloaded whenever the user returns
        // to this screen.
        ThreadingUtils.ExecuteOnMainThread(async () =>
        {
            await LoadData();
            _devicesAdapter.NotifyDataSetChanged();
        });
    }

    /// <summary>
    /// Sets up the toolbar and the settings list with its adapter and listeners.
    /// </summary>
    private void SetupViews()
    {
        _devicesTb.SetBackgroundColor(Resources.GetColor(Resource.Color.aula_white, Theme));
        _toolbarTitleTv.SetTextColor(ColorUtils.GetColor(this, Resource.Color.aula_black));
        _toolbarTitleTv.Text = ProfileDeviceSettingsViewModel.APP_SETTINGS_PAGE_TITLE;

        _devicesAdapter = new ProfileDeviceSettingsAdapter();
        // The adapter reads the same view model instance that LoadData fills, so
        // NotifyDataSetChanged after loading shows the fresh data.
        _devicesAdapter.DevicesViewModel = _devicesViewModel;


        _layoutManager = new OutOfBoundCatchingLinearLayoutManager(this);

        _devicesAdapter.OnWipeAllBtnClicked += WipeAllBtnClick;

        _devicesRv.SetLayoutManager(_layoutManager);
        _devicesRv.SetAdapter(_devicesAdapter);
    }

    private async void WipeAllBtnClick()
    {
        _spinner.Visibility = ViewStates.Visible;
        await _devicesViewModel.WipeAllBtnClickedAsync();

        _spinner.Visibility = ViewStates.Gone;
    }

    #region Binding
    private void BindView()
    {
        _devicesTb = FindViewById<Toolbar>(Resource.Id.devices_toolbar);
        _toolbarTitleTv = _devicesTb.FindViewById<TextView>(Resource.Id.top_toolbar_main_text_appsettings);
        _devicesRv = FindViewById<RecyclerView>(Resource.Id.new_device_list);
        _spinner = FindViewById<ProgressBar>(Resource.Id.generic_progressbar);
    }

    #endregion 
    private async Task LoadData()
    {
        _spinner.Visibility = ViewStates.Visible;
        await _devicesViewModel.LoadData();
        _devicesAdapter.NotifyDataSetChanged();
        ShowFrontPageSettings();
        _spinner.Visibility = ViewStates.Gone;
    }

    /// <summary>
    /// The start page choices of the profile's modules; choosing one saves it at once, and it
    /// applies from the next start of the app.
    /// </summary>
    private void ShowFrontPageSettings()
    {
        FindViewById<TextView>(Resource.Id.frontPageSettingsTitle).Text = ProfileDevicesEditViewModel.TEXT_PAGE_TITLE;
        var container = FindViewById<LinearLayout>(Resource.Id.frontPageSettings);
        // Cleared first because this runs on every resume; without it, each return to the screen
        // would add another copy of every row.
        container.RemoveAllViews();
        // Captured by every row's click action, so a choice in one row redraws all of them.
        var holders = new List<FrontPageSettingViewHolder>();
        foreach (var row in _devicesViewModel.FrontPageSettings)
        {
            var holder = new FrontPageSettingViewHolder(LayoutInflater.Inflate(Resource.Layout.front_page_setting_cell, container, false));
            // Rows are bound in edit mode, so selectable rows show a switch; non-selectable rows
            // get no click handler inside SetData.
            holder.SetData(row, true, async value =>
            {
                _devicesViewModel.SelectedFrontPageSettings = value;
                holders.ForEach(x => x.UpdateData(true));
                await new ProfileDevicesEditViewModel(_devicesViewModel).SaveDevicesViewModel();
            });
            holders.Add(holder);
            container.AddView(holder.ItemView);
        }
    }
}
