/*
 * Edits who one or more secure documents are shared with, then sends the result to the document
 * service. The static factory picks one of two constructors. With several selected documents, the
 * summary models are kept and recipients start empty. With a single document, its full details are
 * fetched first so its existing profile and group sharings prefill ShareWithRecipients.
 * UpdateShareWith checks the recipient limit before turning recipients into group and profile
 * arguments. The recipient search page calls back into this instance, so searches are scoped by
 * AssociatedProfileIds and picking a group asks for confirmation.
 */
using TellaRa.Configuration;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Enums.Search;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.Document;
using TellaRa.Models.Document.Arguments;
using TellaRa.Models.Institutions;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Resx;
using TellaRa.ServiceManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels.Document.Edition;
using TellaRa.ViewModels.Document.SecureDocument.Edition;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using CommonServiceLocator;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static TellaRa.Models.Document.Arguments.UpdateSharingArguments;
using static TellaRa.Models.Search.RequestModels.SearchRecipientParameters;
using static TellaRa.ViewModels.Document.Edition.SecureDocumentEditionViewModel;

namespace TellaRa.ViewModels.Document.SecureDocument.Sharing;

public class SecureDocumentSharingViewModel : BaseViewModel
{
    /// <summary>
    /// Upper bound on recipients per document, used by LowerThan300Recipients and by its error
    /// message.
    /// </summary>
    private const int MAXIMUM_RECIPIENTS = 300;
    protected DocumentServiceManager DocumentServiceManager;
    protected GroupServiceManager GroupServiceManager;
    private SecureDocumentSimpleViewModel[] _sharingMultipleDocuments;
    
    private SecureDocumentDto _sharingSingleDocument;
    
    /// <summary>
    /// With several documents the worst case counts: the document with the most recipients plus the
    /// new ones must stay within the limit, e.g. 290 existing plus 15 added gives 305 and fails.
    /// With a single document, ShareWithRecipients already includes its existing recipients, so
    /// only its count is checked.
    /// </summary>
    [IsTrue(ErrorMessageGeneratorProperty = nameof(LowerThan300RecipientsErrorMessage))]
    public bool LowerThan300Recipients =>
        _sharingMultipleDocuments != null
            ? _sharingMultipleDocuments.Max(x => x.Recipients.Count) + ShareWithRecipients.Count <= MAXIMUM_RECIPIENTS
            : ShareWithRecipients.Count <= MAXIMUM_RECIPIENTS;
    
    /// <summary>
    /// Text shown when the limit check fails; for several documents it lists, one per line after a
    /// dash, each title whose own recipients plus the new ones exceed the limit.
    /// </summary>
    public string LowerThan300RecipientsErrorMessage
    {
        get
        {
            if (_sharingMultipleDocuments != null)
            {
                return AppResources.RECIPIENT_INVITE_OVER_LIMIT_SHARING_MULTIPLE_DOCUMENT + "\n" +
                       string.Join("\n", _sharingMultipleDocuments
                           .Where(x => x.Recipients.Count + ShareWithRecipients.Count > MAXIMUM_RECIPIENTS)
                           .Select(x => "- " + x.Title));
            }
            
            if (_sharingSingleDocument != null)
            {
                return string.Format(AppResources.RECIPIENT_INVITE_OVER_LIMIT_SHARING_SINGLE_DOCUMENT, _sharingSingleDocument.Title);
            }

            // Reached only when neither constructor path stored a document, so there is no title
            // to report.
            return string.Empty;
        }
    }
    /// <summary>
    /// Profile ids the documents are associated with; sent as RegardingChildren when searching for
    /// recipients.
    /// </summary>
    private List<long> AssociatedProfileIds { get; set; } = new();

    /// <summary>
    /// May mix profiles and groups; GetUpdateSharingArguments sends only entries of type
    /// GroupRecipientViewModel or ProfileRecipientViewModel.
    /// </summary>
    public List<IDocumentRecipient> ShareWithRecipients { get; set; } = new List<IDocumentRecipient>();

    public SecureDocumentSharingViewModel() : base()
    {
    }

    /// <summary>
    /// Returns null when nothing was selected. With exactly one document, full details are loaded
    /// so its current sharings can be listed and its title used in the single-document message.
    /// </summary>
    public static async Task<SecureDocumentSharingViewModel> CreateSharingViewModel(SecureDocumentSelectingResultModel secureDocuments)
    {
        if (!secureDocuments.Documents.Any())
        {
            return null;
        }
        
        if (secureDocuments.Documents.Count > 1)
        {
            return new SecureDocumentSharingViewModel(secureDocuments);
        }

        var secureDocumentSimpleViewModel = secureDocuments.Documents[0];
        var dto = await SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(
            secureDocumentSimpleViewModel.Id,
            secureDocumentSimpleViewModel.SecureDocumentDto.DocumentTypeEnum);
        return new SecureDocumentSharingViewModel(dto);
    }
    
    /// <summary>
    /// Each document's current recipients are only counted against the limit, not listed, so
    /// ShareWithRecipients starts empty here.
    /// </summary>
    protected SecureDocumentSharingViewModel(SecureDocumentSelectingResultModel secureDocuments) : this()
    {
        DocumentsIds = secureDocuments.Documents.Select(x => x.Id).ToArray();
        InitServices();
        
        // The category is looked up in the chooser list rather than constructed, so it stays null
        // when the user lacks HANDLE_SECURE_FILES and the list is empty.
        Category = GetDocumentCategoriesDataSource().SelectMany(x => x).FirstOrDefault(x => x.Value == DocumentCategoryEnum.OpenTemplate);
        // Union of associated profile ids across all selected documents, with duplicates removed.
        AssociatedProfileIds = secureDocuments.Documents.SelectMany(x => x.AssociatedInstitutionProfileIds).Distinct().ToList();
        // Setting this field switches LowerThan300Recipients and its message to the
        // multiple-document rules.
        _sharingMultipleDocuments = secureDocuments.Documents.ToArray();
    }
    
    /// <summary>
    /// Existing profile and group sharings become recipients with their edit flags kept, so the
    /// list starts as the document's current sharing.
    /// </summary>
    public SecureDocumentSharingViewModel(SecureDocumentDto secureDocument) : this()
    {
        DocumentsIds = new[] { secureDocument.Id };
        Category = new DocumentCategoryViewModel(secureDocument.CategoryEnum.Value);
        InitServices();
        var enumerable = secureDocument.SharedWithInstitutionProfiles.Select(swip =>
            new DocumentSharingProfileRecipientViewModel(swip.Name, swip.Id, swip.Role, swip.Metadata, swip.CanEdit));
        ShareWithRecipients = enumerable.Cast<IDocumentRecipient>().ToList();
        AssociatedProfileIds = secureDocument.AssociatedInstitutionProfiles.Select(x => x.Id).ToList();
        // Groups are appended after profiles; from each sharing only the id, name, membership
        // count and edit flag are carried over.
        ShareWithRecipients.AddRange(secureDocument.SharedWithGroups.Select(swg => new GroupRecipientViewModel(
                swg.Id, swg.Name, null, null, swg.MembershipCount, null, true) { CanEdit = swg.CanEdit }).ToList());
        // Used for the title in the over-limit message; it also marks the single-document case
        // there.
        _sharingSingleDocument = secureDocument;
    }

    /// <summary>
    /// Shows a warning and returns false when the recipient count is above
    /// Conf.NUMBER_OF_MAXIMUM_EDITABLE_RECIPIENTS, otherwise returns true without a dialog.
    /// </summary>
    public async Task<bool> CheckIfEditable()
    {
        if (ShareWithRecipients.Count > Conf.NUMBER_OF_MAXIMUM_EDITABLE_RECIPIENTS)
        {
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts()
            {
                Description = AppResources.DOCUMENTS_300_RECIPIENTS_WARNING
            });
            return false;
        }

        return true;
    }
    public long[] DocumentsIds { get; set; }
    public DocumentCategoryViewModel Category { get; set; }
    /// <summary>
    /// Also decides whether GetDocumentCategoriesDataSource offers any categories at all.
    /// </summary>
    public bool AllowToChooseCategory => PermissionUtils.HasRightsOn(PermissionEnum.HANDLE_SECURE_FILES);

    public async Task<bool> UpdateShareWith()
    {
        // Validation covers the IsTrue rule on LowerThan300Recipients; on failure the warnings are
        // shown and nothing is sent to the service.
        var validationResult = await ValidatorManager.Validate(this, true);
        if (!validationResult.Success)
        {
            ConfirmBoxTexts confirmBoxTexts = this.Utils.GetValidationsWarning(validationResult);
            await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxTexts);
            return false;
        }

        return await DocumentServiceManager.UpdateSharings(GetUpdateSharingArguments());
    }

    /// <summary>
    /// Splits recipients by type into group entries and institution profile entries, each with its
    /// edit flag, and targets every id in DocumentsIds.
    /// </summary>
    private UpdateSharingArguments GetUpdateSharingArguments()
    {
        var listGroups = ShareWithRecipients.OfType<GroupRecipientViewModel>().Select(x => new UpdateSharingArgumentsGroup()
        {
            CanEdit = x.CanEdit,
            GroupId = x.GroupId
        }).ToList();
            
        var listRoles = ShareWithRecipients.OfType<ProfileRecipientViewModel>().Select(x =>
            new UpdateSharingArgumentsInstProfile()
            {
                CanEdit = x.CanEdit,
                InstitutionProfileId = x.InstitutionProfileId.Value
            }).ToList();

        return new UpdateSharingArguments(listGroups, listRoles, DocumentsIds);
    }

    private void InitServices()
    {
        DocumentServiceManager = new DocumentServiceManager();
        GroupServiceManager = new GroupServiceManager();
    }
    
    /// <summary>
    /// Builds fresh items on each call: one employee group of categories, or an empty list without
    /// the right.
    /// </summary>
    public List<SelectionTableDataGroup<DocumentCategoryViewModel>> GetDocumentCategoriesDataSource()
    {
        var result = new List<SelectionTableDataGroup<DocumentCategoryViewModel>>();
        if (AllowToChooseCategory)
        {
            result.Add(new SelectionTableDataGroup<DocumentCategoryViewModel>(AppResources.EMPLOYEE, new List<DocumentCategoryViewModel>()
            {
                new(DocumentCategoryEnum.Agenda),
                new(DocumentCategoryEnum.PlanOfAction),
                new(DocumentCategoryEnum.Setting),
                new(DocumentCategoryEnum.ForCableSchedule),
                new(DocumentCategoryEnum.Observation),
                new(DocumentCategoryEnum.EducationalNote),
                new(DocumentCategoryEnum.Summary),
                new(DocumentCategoryEnum.ScratchScheme),
                new(DocumentCategoryEnum.OpenTemplate)
            }));
        }

        // The entry matching the current Category is marked selected; a null Category matches
        // nothing.
        var selectedItem = result.SelectMany(x => x).FirstOrDefault(x => x.Value == Category?.Value);
        if (selectedItem != null)
        {
            selectedItem.IsSelected = true;
        }

        return result;
    }

    /// <summary>
    /// Employees may also search guardians, while others get only employees and sub-group
    /// employees. The page uses this instance for search data, click checks and filtering of the
    /// selection.
    /// </summary>
    public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetShareWithAutoCompletePageViewModel()
    {
        SearchRecipientTypeEnum types;
        if (ProfileManager.Instance.IsEmployee())
        {
            types = SearchRecipientTypeEnum.Employee | SearchRecipientTypeEnum.Guardian | SearchRecipientTypeEnum.SubGroupEmployee;
        }
        else
        {
            types = SearchRecipientTypeEnum.Employee | SearchRecipientTypeEnum.SubGroupEmployee;
        }

        var pageViewModel = SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(
            GetShareWithAutoCompleteData, types, false, false, null);
        pageViewModel.OnCellClickBeginning = OnRecipientClicked;
        pageViewModel.FilterSelectedData = DocumentFilterSelectedData;
        return pageViewModel;
    }

    private async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetShareWithAutoCompleteData(string text,
        System.Threading.CancellationToken ctoken, SearchRecipientDocTypeEnum? docType = null)
    {
        // Searches profiles and groups unless a doc type is given, is not limited to the user's
        // institution, and is restricted by the associated profile ids.
        var parameters = new SearchRecipientParameters(text, true)
        {
            ScopeEmployeesToInstitution = false,
            DocTypes = docType ?? SearchRecipientDocTypeEnum.Profile | SearchRecipientDocTypeEnum.Group,
            RegardingChildren = AssociatedProfileIds.ToArray()
        };
        var result = await new SearchServiceManager().SearchForRecipientsForSecureDocument(parameters, ctoken);
        // Hits are grouped into profile and group view models, and profiles are built as
        // document-sharing recipients.
        return RecipientViewModel.GroupDataFromResult<DocumentSharingProfileRecipientViewModel, GroupRecipientViewModel>(result.Data, 
            parameters.FilterDelegate, profile => new DocumentSharingProfileRecipientViewModel(profile));
    }

    /// <summary>
    /// After the default filter, employee and guardian role groupings are expanded into their
    /// individual profiles and then removed, so only concrete recipients remain.
    /// </summary>
    private async Task<IEnumerable<IControlWithText>> DocumentFilterSelectedData(IEnumerable<IControlWithText> selectedData)
    {
        var recipients = (await SearchRecipientsAutoCompleteControlSelectionPageViewModel.DefaultFilterSelectedDataDelegate(selectedData)).ToList();

        var roleGroupings = recipients.OfType<RecipientRoleGroupingViewModel>()
            .Where(rg => rg.PortalRole is PortalRole.Employee or PortalRole.Guardian).ToList();
        foreach (var roleGrouping in roleGroupings.Where(rg => rg.PortalRole is PortalRole.Employee or PortalRole.Guardian))
        {
            await roleGrouping.PrepareProfiles(false);
            roleGrouping.FilterOutWrongMemberships();
            if (roleGrouping.Profiles != null)
            {
                recipients.AddRange(roleGrouping.Profiles);
            }
        }
            
        recipients.RemoveAll(roleGrouping => roleGroupings.Contains(roleGrouping));

        // Distinct drops duplicates that arise when an expanded profile was also picked directly
        // or appears in two groupings.
        return recipients.Distinct();
    }

    /// <summary>
    /// Non-group recipients are accepted after the default click handling. Picking a group shows a
    /// warning naming it, and the dialog's result decides whether the pick goes through.
    /// </summary>
    private async Task<bool> OnRecipientClicked(IControlWithText recipient)
    {
        var template = AppResources.DOCUMENTS_PICKING_GROUP_ONLY_STAFF_WARNING;
        await SearchRecipientsAutoCompleteControlSelectionPageViewModel.OnRecipientClickBeginning(recipient);
        
        if (recipient is not GroupRecipientViewModel groupRecipient)
            return true;

        return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts()
        {
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
            Description = string.Format(template, groupRecipient.DisplayName)
        });
    }
}
