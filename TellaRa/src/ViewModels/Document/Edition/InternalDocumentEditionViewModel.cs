/*
 * Builds the create or update request for an internal secure document from this form's state, and
 * sends it to the document service. SendCreate and SendUpdate both hide the keyboard and call
 * GenerateArguments, which binds the base fields, turns edited implicit sharings into permission
 * overrides, uploads files and normalises the content. If any override is NoAccess, the user must
 * confirm before sending. The class also sets up the share-with recipient picker. Its click hook
 * warns before a group is picked, and its filter drops groups and expands employee and guardian
 * role groupings into individual profiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Exceptions.API;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Document;
using TellaRa.Models.Document.Arguments;
using TellaRa.Models.Institutions;
using TellaRa.Models.Messages.AttachMessagesToSecureDocument;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.ViewModels.Files.AulaFileResult;
using I18NPortable;
using static TellaRa.Configuration.Conf;
using ServiceLocator = CommonServiceLocator.ServiceLocator;

namespace TellaRa.ViewModels.Document.Edition;

public class InternalDocumentEditionViewModel : SecureDocumentEditionViewModel, IViewModelValidation
{
    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    public InternalDocumentEditionViewModel() { }

    /// <summary>
    /// Wraps each DTO attachment in a result view model and takes the HTML body; Content stays null
    /// when the DTO has no content.
    /// </summary>
    public InternalDocumentEditionViewModel(InternalSecureDocumentDetailsDto internalSecureDocumentDetailsDto)
        : base(internalSecureDocumentDetailsDto)
    {
        Attachments = internalSecureDocumentDetailsDto.Attachments.Select(att => AulaFileResultViewModel.Create(att)).ToList();
        Content = internalSecureDocumentDetailsDto.Content?.Html;
    }

    public MessageInfo MessageAttachment { get; set; }

    /// <summary>
    /// When true, Content is sent as is; when false, plain text without HTML gets its newlines
    /// converted by HtmlUtils.FormatNewLine.
    /// </summary>
    public bool KeepingHtml { get; set; }

    public List<IMetaDataFileViewModel> FilesToBeUploaded { get; set; }

    public List<AulaFileResultViewModel> Attachments { get; set; }

    public string Content { get; set; }

    /// <summary>
    /// True when the institution profile has no communication block, or when neither pending
    /// uploads nor existing attachments hold media; a null list counts as holding no media.
    /// Example: block on and one AulaMediaResultViewModel attachment gives false, and validation
    /// shows the warning key.
    /// </summary>
    [IsTrue(ErrorMessageKey = "DOCUMENTS_BLOCKED_COMS_MEDIAFILE_WARNING")]
    public bool IsNotCommunicationBlockForFiles =>
        !ProfileManager.Instance.Profile.InstitutionProfile.CommunicationBlock
        || (!(FilesToBeUploaded?.Any(x => x is IMediaFileViewModel) ?? false)
        && !(Attachments?.Any(x => x is AulaMediaResultViewModel) ?? false));

    /// <summary>
    /// Returns the service's result, or null when the user declines the warning or a
    /// PushAttachmentException occurs. processingDelegate is used here without a null check, so it
    /// must be supplied.
    /// </summary>
    public override async Task<int?> SendCreate(IProcessingDelegate processingDelegate)
    {
        ServiceLocator.Current.GetInstance<ICrossPlatformKeyboardService>().HideKeyboard();

        try
        {
            CreateInternalDocumentArguments arguments = await GenerateArguments(processingDelegate);

            // The warning comes after GenerateArguments, so files have already been uploaded even
            // if the user declines and nothing is sent.
            if (arguments.ImplicitSharingOverrides.Any(x => x.PermissionOverrideEnum == ImplicitSharingPermissionOverride.NoAccess))
            {
                if (!await ShowRemoveImplicitSharingsWarning())
                {
                    return null;
                }
            }

            // Signals the delegate only once the user has confirmed, just before the service call.
            processingDelegate.StartUploadingEntity();

            return await DocumentServiceManager.CreateInternalSecureDocument(arguments);
        }
        catch (PushAttachmentException)
        {
            // A failed attachment push reaches the caller as null, the same result as a declined
            // warning.
            return null;
        }
    }

    public override async Task<UpdateInternalDocumentResponseData> SendUpdate(
        bool? forceUpdate = default,
        IProcessingDelegate processingDelegate = default)
    {
        ServiceLocator.Current.GetInstance<ICrossPlatformKeyboardService>().HideKeyboard();

        try
        {
            CreateInternalDocumentArguments arguments = await GenerateArguments(processingDelegate);

            if (arguments.ImplicitSharingOverrides.Any(x => x.PermissionOverrideEnum == ImplicitSharingPermissionOverride.NoAccess))
            {
                if (!await ShowRemoveImplicitSharingsWarning())
                {
                    return null;
                }
            }

            // Set after the confirmation step; a default call passes null through to the service.
            arguments.ForceUpdate = forceUpdate;
            // Unlike SendCreate, a null delegate is allowed here.
            processingDelegate?.StartUploadingEntity();

            return await DocumentServiceManager.UpdateInternalSecureDocument(arguments);
        }
        catch (PushAttachmentException)
        {
            return null;
        }
    }

    /// <summary>
    /// Shared by create and update: fills base fields, then the thread, overrides, attachment ids
    /// and content. File upload happens here, before the caller's confirmation.
    /// </summary>
    private async Task<CreateInternalDocumentArguments> GenerateArguments(IProcessingDelegate processingDelegate)
    {
        CreateInternalDocumentArguments arguments = new CreateInternalDocumentArguments();
        BindCreateDocumentArguments(arguments);

        // Cast throws if any implicit sharing is not a ProfileRecipientViewModel.
        List<ProfileRecipientViewModel> shareWithRecipients = ImplicitSharing.Cast<ProfileRecipientViewModel>().ToList();

        // Null when no message thread is attached.
        arguments.AttachedThread = MessageAttachment?.Request;
        // Only edited recipients produce overrides; an explicit NoAccess is kept, otherwise
        // CanEdit picks Write or Read. InstitutionProfileId is assumed non-null for every
        // implicit sharing.
        arguments.ImplicitSharingOverrides = shareWithRecipients
            .Where(institutionProfile => institutionProfile.HasBeenEdited)
            .Select(institutionProfile => new ImplicitSharingOverride
            {
                InstitutionProfileId = institutionProfile.InstitutionProfileId!.Value,
                PermissionOverrideEnum = institutionProfile.PermissionOverride != ImplicitSharingPermissionOverride.NoAccess
                    ? (institutionProfile.CanEdit ? ImplicitSharingPermissionOverride.Write : ImplicitSharingPermissionOverride.Read)
                    : institutionProfile.PermissionOverride
            })
            .ToList();

        // Uploads with the user's institution profile id at the document's institution. First
        // throws if the profile has no institution with that code. The result becomes the
        // attachment id list.
        arguments.AttachmentIds = await Utils.UploadFilesV2(FilesToBeUploaded, Attachments, ProfileManager.Instance.Profile.Institutions.First(x => x.InstitutionCode == Institution.InstitutionCode).InstitutionProfileId, Institution.InstitutionCode, processingDelegate: processingDelegate);

        // Example: Content "a\nb" with KeepingHtml false contains no HTML, so it is passed through
        // FormatNewLine; HTML content or KeepingHtml true is sent unchanged.
        if (!KeepingHtml && !HtmlUtils.IsContainingHtml(Content))
        {
            arguments.Content = HtmlUtils.FormatNewLine(Content);
        }
        else
        {
            arguments.Content = Content;
        }

        return arguments;
    }

    /// <summary>
    /// Besides the base fields, Content and both file lists feed the hash, so changing any of them
    /// changes it.
    /// </summary>
    public override int GetHashCode() => Utils.GenerateHashCode(Category, Title, Content, AssociatedProfiles, ShareWithRecipients, FilesToBeUploaded, Attachments);

    public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetShareWithAutoCompletePageViewModel()
    {
        SearchRecipientTypeEnum searchRecipientTypeEnum;

        // Employees may also share with guardians; everyone else is limited to employees and
        // subgroup employees.
        if (ProfileManager.Instance.IsEmployee())
        {
            searchRecipientTypeEnum = SearchRecipientTypeEnum.Employee
                                    | SearchRecipientTypeEnum.Guardian
                                    | SearchRecipientTypeEnum.SubGroupEmployee;
        }
        else
        {
            searchRecipientTypeEnum = SearchRecipientTypeEnum.Employee | SearchRecipientTypeEnum.SubGroupEmployee;
        }

        var sharedWithRecipientsAutoCompletePageViewModel = SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(
                GetShareWithAutoCompleteData,
                searchRecipientTypeEnum,
                false,
                false)
            as SearchRecipientsAutoCompleteControlSelectionPageViewModel;

        // sets the behavior to run before the selection callback.
        sharedWithRecipientsAutoCompletePageViewModel.OnCellClickBeginning = OnRecipientClicked;

        // Replaces the picker's default filtering with the document-specific one below, which
        // still calls the default internally.
        sharedWithRecipientsAutoCompletePageViewModel.FilterSelectedData = DocumentFilterSelectedData;

        return sharedWithRecipientsAutoCompletePageViewModel;
    }

    /// <summary>
    /// Example: a selection holding a group, an employee role grouping and one profile. The group
    /// is dropped, and the default filter runs. The grouping is expanded into its profiles,
    /// skipping any already listed or already shared. Finally the grouping itself is removed.
    /// </summary>
    private async Task<IEnumerable<IControlWithText>> DocumentFilterSelectedData(
        IEnumerable<IControlWithText> selectedData)
    {
        IEnumerable<GroupRecipientViewModel> unwantedRecipients = selectedData.OfType<GroupRecipientViewModel>();

        var selectedDataList = selectedData.ToList();
        // Groups are removed before the default filter runs, so they never reach the result.
        selectedDataList.RemoveAll(x => unwantedRecipients.Contains(x));
        IEnumerable<IControlWithText> controlWithTextEnumerable = await SearchRecipientsAutoCompleteControlSelectionPageViewModel.DefaultFilterSelectedDataDelegate(selectedDataList);
        var recipients = controlWithTextEnumerable.ToList();

        var roleGroupings = recipients.OfType<RecipientRoleGroupingViewModel>().Where(rg => rg.PortalRole == PortalRole.Employee || rg.PortalRole == PortalRole.Guardian).ToList();

        foreach (RecipientRoleGroupingViewModel roleGrouping in roleGroupings.Where(rg => rg.PortalRole == PortalRole.Employee || rg.PortalRole == PortalRole.Guardian))
        {
            // Profiles must be loaded and filtered before they can be read below; Profiles may
            // still be null afterwards.
            await roleGrouping.PrepareProfiles(false);
            roleGrouping.FilterOutWrongMemberships();

            if (roleGrouping.Profiles != null)
            {
                // Sharings are matched by InstitutionProfileId, while duplicates within the list
                // are matched by Equals.
                recipients.AddRange(
                    roleGrouping.Profiles.Where(profile =>
                        !recipients.Any(recipient => recipient.Equals(profile))
                        && !ShareWithRecipients.OfType<ProfileRecipientViewModel>().Any(existingShareings =>
                            existingShareings.InstitutionProfileId == profile.InstitutionProfileId)));
            }
        }

        // Only the expanded profiles stay; the groupings themselves are never returned.
        recipients.RemoveAll(roleGrouping => roleGroupings.Contains(roleGrouping));

        // Distinct removes duplicates that entered before the expansion, such as through the
        // default filter.
        return recipients.Distinct();
    }

    /// <summary>
    /// Returns false after an informational dialog when the share-with count is above the
    /// configured NUMBER_OF_MAXIMUM_EDITABLE_RECIPIENTS; equal to the limit still counts as
    /// editable.
    /// </summary>
    public async Task<bool> CheckIfEditable()
    {
        if (ShareWithRecipients.Count > NUMBER_OF_MAXIMUM_EDITABLE_RECIPIENTS)
        {
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "DOCUMENTS_300_RECIPIENTS_WARNING".Translate()
            });

            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs the picker's default click behaviour first. Non-group recipients are then accepted
    /// outright, while a group needs the user to confirm a warning that names it.
    /// </summary>
    private async Task<bool> OnRecipientClicked(IControlWithText recipient)
    {
        string template = "DOCUMENTS_PICKING_GROUP_ONLY_STAFF_WARNING".Translate();
        await SearchRecipientsAutoCompleteControlSelectionPageViewModel.OnRecipientClickBeginning(recipient);

        if (!(recipient is GroupRecipientViewModel groupRecipient))
        {
            return true;
        }

        return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
        {
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
            Description = string.Format(template, groupRecipient.DisplayName)
        });
    }

    /// <summary>
    /// Yes/Cancel dialog whose result decides whether a send that revokes implicit sharing goes
    /// ahead.
    /// </summary>
    private static async Task<bool> ShowRemoveImplicitSharingsWarning() => await ServiceLocator.Current
        .GetInstance<ICrossPlatformDialogService>()
        .Show(new ConfirmBoxTexts("DOCUMENTS_REMOVE_IMPLICIT_SHARINGS_WARNING".Translate())
        {
            OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        });
}
