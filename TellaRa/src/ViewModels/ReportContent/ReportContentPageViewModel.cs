/*
 * Backs the report-content page: it validates the report text and sends a report for a post, media
 * item or comment identified by Id, choosing the service manager from ReportEnum. AbleToReport is
 * a separate static check that shows a warning and returns false when the current institution
 * profile has communication blocked. ShowWarningWhenGoBack shows a yes/cancel confirmation and
 * returns the dialog's result. Most texts are static properties translated again on each read.
 */
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Models.Common;
using TellaRa.Models.Posts.Api;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.ReportContent;

public class ReportContentPageViewModel : BaseViewModel, IViewModelValidation
{
    public ControlValidationManager ControlValidationManager { get; } = new();

    public ReportContentPageViewModel()
    {
    }

    public static string ReportPostDetailTitle => "REPORT_CONTENT".Translate();
    public static string ReportPostDetailSubTitle => "REPORT_CONTENT_SUBTITLE".Translate();
    public static string ReportPostDetailHelpText => "REPORT_CONTENT_TEXT".Translate();
    public static string YesButtonText => "BUTTON_YES".Translate().ToUpper();
    public static string CancelButtonText => "CANCEL".Translate();

    /// <summary>
    /// Built anew on each read, using the cancel message as its description.
    /// </summary>
    public ConfirmBoxTexts PopUpConfirmTexts => new ConfirmBoxTexts { Title = ConfirmBoxTexts.GenericWarningTitle, ShowConfirmBox = true, Description = CancelMessageText, OKBtnTxt = YesButtonText.ToUpper(), CancelBtnTxt = CancelButtonText.ToUpper() };

    private static ConfirmBoxTexts BlockedCommunicationWaning =>
        new ConfirmBoxTexts
        {
            Title = ConfirmBoxTexts.GenericWarningTitle,
            ShowConfirmBox = true,
            Description = "REPORT_BLOCK_COMMUNICATION_BODY".Translate(),
            OKBtnTxt = "MESSAGE_BUTTON_OK".Translate().ToUpper()
        };

    public async Task<bool> ShowWarningWhenGoBack()
    {
        var crossPlatformDialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
        return await crossPlatformDialogService.Show(PopUpConfirmTexts);
    }
    public static async Task<bool> AbleToReport()
    {
        if (ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock)
        {
            var crossPlatformDialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            await crossPlatformDialogService.Show(BlockedCommunicationWaning);

            // Returns false only after the awaited warning dialog has completed.
            return false;
        }
        return true;
    }

    /// <summary>
    /// A static field, so it is translated once when the type is initialised rather than on each
    /// read like the properties above.
    /// </summary>
    public static string CancelMessageText = "REPORT_CANCEL_MESSAGE".Translate();

    /// <summary>
    /// Checked by ValidatorManager in Report; a text shorter than 10 characters fails validation.
    /// </summary>
    [MinLength(10, ErrorMessageKey = "MESSAGE_ALERT_MINIMUM_CHARACTERS")]
    public string Text { get; set; }
    public long Id { get; set; }
    public string ReportReason { get; set; }
    public ReportEnum ReportEnum { get; set; }

    public async Task<bool> Report()
    {
        var validateResult = await ValidatorManager.Validate(this);
        // On failure the generic validation warning is shown and false is returned without
        // contacting any service.
        if (!validateResult.Success)
        {
            var result = Utils.GetValidationsWarning();
            var crossPlatformDialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            await crossPlatformDialogService.Show(result);

            return false;
        }

        // Each case sends Id with Text as the reason through a new service manager and returns its
        // result; any other ReportEnum value falls through to false.
        switch (ReportEnum)
        {
            case ReportEnum.Post:
                return await new PostServiceManager().ReportPost(new ReportApiParameter(id: Id, reportReason: Text));
            case ReportEnum.Media:
                return await new GalleryServiceManager().ReportMedia(new ReportApiParameter(id: Id, reportReason: Text));
            case ReportEnum.Comments:
                return await new CommentServiceManager().ReportComment(new Models.Comments.Parameter.ReportCommentApiParameters(id: Id, reportReason: Text));
            default:
                break;
        }
        return false;
    }
}
