/*
 * Supplies the translated texts and the list of modules whose notification badges can be cleared,
 * then clears them after the user confirms. Modules is rebuilt on every read from the current
 * profile's filtered module configurations, keeping only types in the allowed-to-delete set, so
 * each read gives new cells with Selected false. ClearModules shows a confirmation dialog and, on
 * OK, passes the given modules' types to the remote notification service manager, returning its
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.Common;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.RemotePushNotifications;

public class ClearNotificationViewModel
{
    private readonly RemoteNotificationServiceManager _remoteNotificationServiceManager;
    public static string Title => "NOTIFICATION_CLEAR_NOTIFICATION_HEADER".Translate().ToUpper();
    public static string AccessTitle => "NOTIFICATION_CLEAR_NOTIFICATION_HEADER".Translate();

    public static string SubTitle =>
        "NOTIFICATION_CLEAR_NOTIFICATION_SUB_HEADER".Translate();

    public static string ClearBtnName =>
        "NOTIFICATION_CLEAR_BTN".Translate().ToUpper();

    public static string WarningContent => "NOTIFICATION_CLEAR_WARNING_CONTENT".Translate();
    public static string SuccessToastr => "NOTIFICATION_CLEAR_SUCCESS_TOASTR".Translate();

    public ClearNotificationViewModel()
    {
        _remoteNotificationServiceManager = new RemoteNotificationServiceManager();
    }

    /// <summary>
    /// Example: if the profile has three filtered modules and two of their types are in
    /// ModulesAllowedToDeleteNotifications, two cells come back, in the configuration order.
    /// </summary>
    public List<ClearNotificationModuleCellViewModel> Modules
    {
        get
        {
            var moduleConfigurations = ProfileManager.Instance.Profile.PageConfiguration.FilteredModuleConfigurations;
            var modulesWithNotifications = ModuleType.ModulesAllowedToDeleteNotifications;
            return moduleConfigurations.Where(x => modulesWithNotifications.Contains(x.Module.Type))
                .Select(x => new ClearNotificationModuleCellViewModel(x.Module.Type, x.Module.Name)).ToList();
        }
    }

    public async Task<bool> ClearModules(List<ClearNotificationModuleCellViewModel> modules)
    {
        // An empty list returns false before any dialog opens; the texts object read here is built
        // with ShowConfirmBox set true.
        if (!ClearNotificationWarningTexts.ShowConfirmBox || !modules.Any())
            return false;

        var popUpResult = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
            .Show(ClearNotificationWarningTexts);

        if (popUpResult)
        {
            // Selected is not checked here; every passed module's type is sent, so the caller
            // chooses which cells to pass.
            var modulesSelected = modules.Select(x => x.Type).ToList();
            return await _remoteNotificationServiceManager.ClearNotificationBadgesByModule(modulesSelected);
        }

        return false;
    }

    /// <summary>
    /// Builds a new texts object on each read, with generic cancel and yes buttons and the warning
    /// content flagged as HTML.
    /// </summary>
    private ConfirmBoxTexts ClearNotificationWarningTexts
        => new ConfirmBoxTexts(WarningContent)
        {
            ShowConfirmBox = true,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
            OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
            IsHtmlText = true

        };
}
