using CommonServiceLocator;
using TellaRa.DTOs;
using TellaRa.Mapper;
using TellaRa.Models.RemoteNotifications;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Web;
using TellaRa.ViewModels.RemotePushNotifications;
using I18NPortable;

namespace TellaRa.ServiceManagers;

/// <summary>
/// Notification settings, registered devices and badge clearing of the signed-in profile.
/// </summary>
public class RemoteNotificationServiceManager : GenericServiceManager<RemoteNotificationService>
{
    public RemoteNotificationServiceManager() : base(new RemoteNotificationService()) { }

    /// <summary>
    /// The settings as last fetched; a save maps the screen onto a copy of them, so the values
    /// only the server sets go back unchanged.
    /// </summary>
    private NotificationSettings _lastSettings;

    /// <summary>
    /// Onboarding shows no errors; null means the settings could not be loaded.
    /// </summary>
    public async Task<LoginNotificationSettingsViewModel> GetNotificationSettingsForLogin()
    {
        var response = await Service.GetNotificationSettings();
        await HandleResponseIgnoreError(response);

        if (response?.Data == null)
            return null;

        _lastSettings = response.Data;
        return AutoMapperConfig.AulaMapper.Map<LoginNotificationSettingsViewModel>(response.Data);
    }

    public async Task<bool> UpdateNotificationSettingsForLogin(LoginNotificationSettingsViewModel settings)
    {
        var toSave = AutoMapperConfig.AulaMapper.Map(settings, CopyOfLastSettings());
        var response = await Service.UpdateNotificationSettings(toSave);
        await HandleResponseShowError(response);
        return response?.Success ?? false;
    }

    /// <summary>
    /// Instant and timed email exclude each other, and specific weekdays are on when not every day
    /// is chosen; neither is sent by the server, so both are worked out here.
    /// </summary>
    public async Task<NotificationSettingsViewModel> GetNotificationSettings()
    {
        var response = await Service.GetNotificationSettings();
        await HandleResponseShowError(response);

        if (response?.Data == null)
            return null;

        _lastSettings = response.Data;
        var viewModel = AutoMapperConfig.AulaMapper.Map<NotificationSettingsViewModel>(response.Data);
        viewModel.EmailTimed = !viewModel.EmailInstantly;
        viewModel.SpecificWeekdays = !viewModel.AreAllDaysSelected;
        return viewModel;
    }

    public async Task<bool> UpdateNotificationSettings(NotificationSettingsViewModel settings)
    {
        var toSave = AutoMapperConfig.AulaMapper.Map(settings, CopyOfLastSettings());
        var response = await Service.UpdateNotificationSettings(toSave);
        await HandleResponseShowError(response, new SuccessToastServiceHandler("MOBILE_PROFILE_SAVE_SUCCESS".Translate()));
        return response?.Success ?? false;
    }

    private NotificationSettings CopyOfLastSettings()
    {
        if (_lastSettings == null)
            return new NotificationSettings();

        return new NotificationSettings
        {
            EmailAvailable = _lastSettings.EmailAvailable,
            AppAvailable = _lastSettings.AppAvailable,
            DeviceList = _lastSettings.DeviceList,
            WidgetSettings = _lastSettings.WidgetSettings
        };
    }

    /// <summary>
    /// Registers this device and its push token for the signed-in profile, so pushes reach it.
    /// </summary>
    public async Task<bool> RegisterDevice()
    {
        var device = await ServiceLocator.Current.GetInstance<IConfigureDeviceService>().GetDeviceModel();
        var response = await Service.RegisterDevice(new RegisterDeviceDto(device.Platform, device.DeviceId, device.DeviceDescription,
            device.DeviceAccessGranted, device.CurrentToken));
        await HandleResponseIgnoreError(response);
        return response?.Success ?? false;
    }

    public async Task<DevicesModel> GetDevices()
    {
        var response = await Service.GetDevices();
        await HandleResponseShowError(response);
        return response?.Data;
    }

    public async Task<bool> DeleteAllDevices()
    {
        var response = await Service.DeleteAllDevices();
        await HandleResponseShowError(response);
        return response?.Success ?? false;
    }

    /// <summary>
    /// Clears the badge notifications of the given modules.
    /// </summary>
    public async Task<bool> ClearNotificationBadgesByModule(List<string> modules)
    {
        var response = await Service.ClearNotificationBadgesByModule(modules);
        await HandleResponseShowError(response);
        return response?.Success ?? false;
    }
}
