/*
 * Wraps one SecureDocumentDto for the secure document overview and exposes display strings,
 * recipient lists and permission flags, all read from the current DTO on each access. It builds
 * the action list from the permission flags and splits it into swipe actions and a "more" menu
 * around a fixed limit. Toggling the lock shows a confirmation, sends the inverted state to the
 * document service, and on success reloads the DTO so that every derived property follows. A
 * single static DocumentServiceManager serves all instances and the static soft-delete call.
 */
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Models.Common;
using TellaRa.Models.Document;
using TellaRa.Models.Search;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using TellaRa.Models.Institutions;
using TellaRa.Utils;
using CommonServiceLocator;
using I18NPortable;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;

namespace TellaRa.ViewModels.Document.SecureDocument.Overview
{
    public class SecureDocumentSimpleViewModel : BaseViewModel
    {
        public static readonly Observable<AssociationModeEnum> AssociationMode = new Observable<AssociationModeEnum>();
        /// <summary>
        /// Static, so all instances share this one manager, and the static SoftDeleteDocument can
        /// use it without an instance.
        /// </summary>
        private static readonly DocumentServiceManager DocumentServiceManager = new DocumentServiceManager();
        /// <summary>
        /// Has a public setter and is replaced by RefreshData after a lock change; the properties
        /// below read it on each access rather than caching values.
        /// </summary>
        public SecureDocumentDto SecureDocumentDto { get; set; }
        /// <summary>
        /// Maximum number of actions in the swipe row; when there are more, one of these slots
        /// becomes the More entry.
        /// </summary>
        const int NUMBER_OF_SWIPE_ACTIONS = 3;

        public SecureDocumentSimpleViewModel(SecureDocumentDto secureDocumentDto)
        {
            SecureDocumentDto = secureDocumentDto;
        }

        ~SecureDocumentSimpleViewModel()
        {
        }

        public long Id => SecureDocumentDto.Id;
        /// <summary>
        /// Each associated profile is passed through ProfileRecipientViewModel with the Employee
        /// role to get its DisplayName, and the names are joined with ", ". No associations gives
        /// an empty string.
        /// </summary>
        public string AssociationProfileString =>
            string.Join(", ", SecureDocumentDto.AssociatedInstitutionProfiles.Select(ag =>
                new ProfileRecipientViewModel(entityName: ag.Name, role: PortalRole.Employee, metadata: ag.Metadata,
                    alias: ag.Alias).DisplayName));

        public string UpdatedDateString => DateUtils.GetLongDate(SecureDocumentDto.UpdatedAt);
        /// <summary>
        /// A document with no creator gives an empty string instead of a name.
        /// </summary>
        public string CreatedByString => SecureDocumentDto.Creator == null
            ? string.Empty
            : new ProfileRecipientViewModel(entityName: SecureDocumentDto.Creator.Name, role: PortalRole.Employee,
                metadata: SecureDocumentDto.Creator.Metadata, alias: SecureDocumentDto.Creator.Alias).DisplayName;

        /// <summary>
        /// Group names come first, then profile display names, all joined with ", ". Unlike the
        /// association text, profiles here are built without an alias.
        /// </summary>
        public string SharedWithString
        {
            get
            {
                var list = new List<string>();
                list.AddRange(SecureDocumentDto.SharedWithGroups.Select(x => x.Name));
                list.AddRange(SecureDocumentDto.SharedWithInstitutionProfiles.Select(x =>
                    new ProfileRecipientViewModel(entityName: x.Name, role: PortalRole.Employee, metadata: x.Metadata).DisplayName));
                return string.Join(", ", list);
            }
        }

        /// <summary>
        /// Builds a new list on each get, with groups first and then profiles. Each profile carries
        /// its CanEdit right from the DTO, so callers that change the list do not affect the
        /// document.
        /// </summary>
        public List<IDocumentRecipient> Recipients
        {
            get
            {
                var list = new List<IDocumentRecipient>();
                list.AddRange(SecureDocumentDto.SharedWithGroups.Select(gr => new GroupRecipientViewModel(gr)));
                list.AddRange(SecureDocumentDto.SharedWithInstitutionProfiles.Select(x =>
                    new ProfileRecipientViewModel(entityName: x.Name, institutionCode: x.InstitutionCode, institutionName: x.InstitutionName,
                        role: x.Role, profileId: x.ProfileId, institutionProfileId: x.Id, shortName: x.ShortName, alias: x.Alias, metadata: x.Metadata)
                    {
                        CanEdit = x.CanEdit
                    }));
                return list;
            }
        }
        
        public bool IsLocked => SecureDocumentDto.IsLocked;
        public string Title => SecureDocumentDto.Title;

        /// <summary>
        /// Notes show their trimmed description, and rich documents show their template title when
        /// it is set. Every other case gives an empty string, including a rich document with no
        /// template title.
        /// </summary>
        public string Description => SecureDocumentDto.DocumentTypeEnum switch
        {
            DocumentTypeEnum.Note => SecureDocumentDto.Description.Trim(),
            DocumentTypeEnum.Richdocument when !string.IsNullOrEmpty(SecureDocumentDto.TemplateTitle) =>
                SecureDocumentDto.TemplateTitle,
            DocumentTypeEnum.External => string.Empty,
            _ => string.Empty
        };

        /// <summary>
        /// Checks the raw Category string but formats CategoryEnum, so CategoryEnum must have a
        /// value whenever the string is non-empty.
        /// </summary>
        public string Category => !string.IsNullOrEmpty(SecureDocumentDto.Category)
            ? SecureDocumentDto.CategoryEnum.Value.ToFriendlyCategoryString()
            : string.Empty;

        public bool ShowFileType => SecureDocumentDto.DocumentTypeEnum == DocumentTypeEnum.External;
        /// <summary>
        /// The guardian mark is shown only to employees, even when the DTO's flag is set.
        /// </summary>
        public bool IsSharedWithGuardian => ProfileManager.Instance.PortalRole == PortalRole.Employee &&
                                            SecureDocumentDto.IsSharedWithGuardian;
        public bool IsShareable => SecureDocumentDto.IsShareable;

        public List<long> ShareableGuardianIds => SecureDocumentDto.ShareableGuardianIds;

        public List<long> AssociatedInstitutionProfileIds => SecureDocumentDto.AssociatedInstitutionProfiles.Select(x => x.Id).ToList();
            

        #region Intern functions

        public static string ShareWithTitleText => "DOCUMENTS_SHARED_OVERVIEW_MENU_SHARE".Translate() + ":";

        public static string AssociationTitleText => "DOCUMENTS_NEW_LABEL_ASSOCIATION".Translate() + ":";

        public static string GroupTitleText => "DOCUMENTS_SHARED_OVERVIEW_TABLE_GROUP".Translate();

        public string DocumentTypeString => ShowFileType ? "DOCUMENTS_EXTERNAL_FILE_OVERVIEW_TEXT".Translate() : string.Empty;

        public bool HasFile => SecureDocumentDto.HasMedia;

        public static string EditButtonText => "BUTTON_EDIT_SMALL".Translate();

        public static string ShareWithButtonText => "DOCUMENTS_IMPORT_FILE_LABEL_DOCUMENT_SHARED_WITH".Translate();

        public static string ViewRevisionText => "MOBILE_REVISION_TITLE".Translate();

        public static string LockDocumentText => "DOCUMENTS_LOCKED".Translate();

        public static string UnLockDocumentText => "DOCUMENTS_UNLOCK".Translate();
            
        public static string ExportPdfText => "DOCUMENTS_EXPORT_PDF".Translate();

        public static string DeleteText => "DOCUMENTS_SECURE_REMOVE_DOCUMENT".Translate().ToUpperFirstCharacter();

        public static string RemoveAssociationText => "DOCUMENTS_REMOVE_ASSOCIATION".Translate();
        
        public static string MoreText => "DOCUMENTS_SHARED_OVERVIEW_MORE".Translate();
        
        public static string DESCRIPTION_LABEL_TEXT => "DOCUMENT_OVERVIEW_DESCRIPTION_LABEL".Translate();
        
        public static string UPDATED_TITLE_TEXT => "DOCUMENT_OVERVIEW_EDITED_AT_LABEL".Translate();
        
        public static string SHARED_WITH_GUARDIAN_TEXT =>
            "DOCUMENTS_OVERVIEW_SHARED_WITH_GUARDIAN_MARK".Translate();
        
        public static string NEW_TEXT => "NEW".Translate();

        /// <summary>
        /// The translated text is a format string whose first placeholder takes the document title.
        /// </summary>
        public static string DeleteSecureFileMessage(string title) => string.Format("DOCUMENTS_SECURE_DELETE_MESSAGE".Translate(), title);

        public static string RemoveAssociationSecureFileMessage => "DOCUMENTS_SECURE_REMOVE_ASSOCIATION".Translate();

        public static string SECURE_FILE_HAS_BEEN_DELETED => "DOCUMENTS_SECURE_ATTACHMENT_SECURE_FILE_DELETED".Translate();

        public static ConfirmBoxTexts DownloadExternalDocumentText => new ConfirmBoxTexts
        {
            Description = "MOBILE_DOWNLOAD_EXTERNAL_DOCUMENT_WARNING".Translate() + "\n" + "CONFIRM_MESSAGE_REMOVED_STYLE_QUESTION".Translate(),
            OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle,
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        };
        /// <summary>
        /// Picks the lock or unlock warning from the current state and shows it. A cancelled dialog
        /// returns false without contacting the server. Otherwise it sends the opposite lock state,
        /// reloads on success, and returns whether the server call succeeded.
        /// </summary>
        public async Task<bool> UpdateLockStatus()
        {
            ConfirmBoxTexts confirmBoxTexts = null;
            if (!SecureDocumentDto.IsLocked)
                confirmBoxTexts = LockDocumentWarningText;
            else
                confirmBoxTexts = UnLockDocumentWarningText;

            var shouldShowLockWarning = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(confirmBoxTexts);
            
            if (!shouldShowLockWarning)
                return false;

            // The request always asks for the inverse of the state held locally, so the call
            // toggles the lock.
            bool success = await DocumentServiceManager.UpdateDocumentLockedStatus(
                new TellaRa.Services.Web.UpdateDocumentStatusRequestModel { DocumentId = SecureDocumentDto.Id, IsLocked = !SecureDocumentDto.IsLocked });

            // Reloading updates IsLocked, which changes the lock label in GetTextForAction and the
            // warning chosen next time.
            if (success)
                await RefreshData();

            return success;
        }

        public ConfirmBoxTexts LockDocumentWarningText => new ConfirmBoxTexts
        {
            Description = string.Format("DOCUMENTS_LOCKED_CONFIRM_TEXT".Translate(), SecureDocumentDto.Title),
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        };

        public ConfirmBoxTexts UnLockDocumentWarningText => new ConfirmBoxTexts
        {
            Description = string.Format("DOCUMENTS_UNLOCKED_CONFIRM_TEXT".Translate(), SecureDocumentDto.Title),
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        };

        /// <summary>
        /// External documents use a different details endpoint from notes and rich documents. The
        /// DTO is replaced as a whole, not merged.
        /// </summary>
        private async Task RefreshData()
        {
            SecureDocumentDto result = SecureDocumentDto.DocumentTypeEnum != DocumentTypeEnum.External ? await DocumentServiceManager.GetInternalDocumentDetails(SecureDocumentDto.Id) : await DocumentServiceManager.GetExternalDocumentDetails(SecureDocumentDto.Id);
            SecureDocumentDto = result;
        }

        /// <summary>
        /// Static, so a document can be deleted by id without a view model; it passes on the
        /// service's nullable result unchanged.
        /// </summary>
        public static async Task<bool?> SoftDeleteDocument(long id)
        {
            return await DocumentServiceManager.SoftDeleteSecureDocument(id);
        }

        #endregion

        /// <summary>
        /// False when Notifications is null or empty.
        /// </summary>
        public bool HasBadge => Notifications?.Any() ?? false;

        public List<NotificationDocumentViewModel> Notifications { get; internal set; }

        public JournalingStatusEnum JournalingStatus { get; set; }

        #region Actions

        /// <summary>
        /// The order of these checks sets the action order, and that order decides which actions
        /// land in the swipe row and which go to the More menu.
        /// </summary>
        public OverviewSecureDocumentActionEnum[] GetActions()
        {
            var overviewSecureDocumentActionEnums = new List<OverviewSecureDocumentActionEnum>();
            if(AllowToEdit)
                overviewSecureDocumentActionEnums.Add(OverviewSecureDocumentActionEnum.Edit);
            if(AllowToShare)
                overviewSecureDocumentActionEnums.Add(OverviewSecureDocumentActionEnum.Share);
            if(AllowToSeeRevision)
                overviewSecureDocumentActionEnums.Add(OverviewSecureDocumentActionEnum.ViewRevision);
            if(AllowToEditLockStatus)
                overviewSecureDocumentActionEnums.Add(OverviewSecureDocumentActionEnum.UpdateLockStatus);
            if (AllowToExportDocument)
                overviewSecureDocumentActionEnums.Add(OverviewSecureDocumentActionEnum.ExportPdf);
            if (AllowRemoveAssociation)
                overviewSecureDocumentActionEnums.Add(OverviewSecureDocumentActionEnum.RemoveAssociation);
            if (AllowToDelete(SecureDocumentDto.InstitutionCode))
                overviewSecureDocumentActionEnums.Add(OverviewSecureDocumentActionEnum.Delete);

            return overviewSecureDocumentActionEnums.ToArray();
        }

        /// <summary>
        /// With three or fewer actions, all of them are swipe actions. With five actions (Edit,
        /// Share, ViewRevision, UpdateLockStatus, ExportPdf), the first two are kept and More goes
        /// in front, giving More, Edit, Share.
        /// </summary>
        public OverviewSecureDocumentActionEnum[] GetSwipeActions()
        {
            var actions = GetActions().ToList();
            if (actions.Count > NUMBER_OF_SWIPE_ACTIONS)
            {
                // Keeps one slot fewer than the limit, so that adding More still leaves the
                // limit's total.
                actions = actions.Take(NUMBER_OF_SWIPE_ACTIONS - 1).ToList();
                actions.Insert(0, OverviewSecureDocumentActionEnum.More);
            }
            return actions.ToArray();
        }

        /// <summary>
        /// Returns the actions that GetSwipeActions leaves out. For five actions it skips two and
        /// takes 5 - 3 + 1 = 3, giving ViewRevision, UpdateLockStatus and ExportPdf; for four
        /// actions it takes the last two.
        /// </summary>
        public OverviewSecureDocumentActionEnum[] GetMoreActions()
        {
            var actions = GetActions().ToList();
            // At or under the limit, everything fits in the swipe row, so the menu is empty.
            if (actions.Count <= NUMBER_OF_SWIPE_ACTIONS)
                return Array.Empty<OverviewSecureDocumentActionEnum>();
            return actions.Skip((NUMBER_OF_SWIPE_ACTIONS - 1))
                .Take(actions.Count - NUMBER_OF_SWIPE_ACTIONS + 1).ToArray();
        }

        /// <summary>
        /// The property pattern also fails on a null DTO, so no null check is needed. Editing needs
        /// the edit right, a note document, and an employee user.
        /// </summary>
        public bool AllowToEdit => SecureDocumentDto is { CanEdit: true }
           && SecureDocumentDto.DocumentTypeEnum == DocumentTypeEnum.Note
           && ProfileManager.Instance.IsEmployee();

        /// <summary>
        /// Uses the same three conditions as AllowToEdit.
        /// </summary>
        bool AllowToShare => SecureDocumentDto is { CanEdit: true } 
          && SecureDocumentDto.DocumentTypeEnum == DocumentTypeEnum.Note 
          && ProfileManager.Instance.IsEmployee();

        /// <summary>
        /// Removing an association is allowed exactly when sharing is allowed.
        /// </summary>
        public bool AllowRemoveAssociation => AllowToShare;

        public bool AllowToSeeRevision => ProfileManager.Instance.IsEmployee();
        
        public bool AllowToEditLockStatus =>
            SecureDocumentDto.CanEditLockedStatus && ProfileManager.Instance.IsEmployee();

        /// <summary>
        /// Uses the overview page's rule for the document's institution code, so the list and the
        /// page decide deletion the same way.
        /// </summary>
        public bool AllowToDelete(string institutionCode) =>
            SecureDocumentOverviewPageViewModel.ShouldShowDeleteButton(institutionCode);
        
        /// <summary>
        /// Export depends on the export right at the document's own institution, not on the user's
        /// role.
        /// </summary>
        public bool AllowToExportDocument =>
            PermissionUtils.HasRightOnInstitution(PermissionEnum.EXPORT_SECURE_FILES,
                SecureDocumentDto.InstitutionCode);

        /// <summary>
        /// Maps an action to its menu label. Values without a case here, More among them, get an
        /// empty string.
        /// </summary>
        public string GetTextForAction(OverviewSecureDocumentActionEnum @enum)
        {
            switch (@enum)
            {
                case OverviewSecureDocumentActionEnum.Edit:
                    return EditButtonText;
                case OverviewSecureDocumentActionEnum.Share:
                    return ShareWithButtonText;
                case OverviewSecureDocumentActionEnum.UpdateLockStatus:
                    // The label names the opposite of the current state: an unlocked document
                    // offers to lock, and a locked one offers to unlock.
                    return !SecureDocumentDto.IsLocked ? LockDocumentText : UnLockDocumentText;
                case OverviewSecureDocumentActionEnum.ViewRevision:
                    return ViewRevisionText;
                case OverviewSecureDocumentActionEnum.ExportPdf:
                    return ExportPdfText;
                case OverviewSecureDocumentActionEnum.Delete:
                    return DeleteText;
                case OverviewSecureDocumentActionEnum.RemoveAssociation:
                    return RemoveAssociationText;
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
