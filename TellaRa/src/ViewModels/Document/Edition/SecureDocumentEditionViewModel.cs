/*
 * Holds the editable state of a secure document (category, title, institution, associated child
 * profiles, explicit and implicit sharing) and turns it into create or update requests. One
 * constructor starts an empty document in the institution chosen in the top bar, and the other
 * fills every field from a SecureDocumentDto. SendCreateOrUpdate validates the attributed
 * properties, then calls the abstract SendCreate or SendUpdate depending on DocumentId. For
 * updates, HandleErrorsAndCalculateSuccess turns the response into dialogs and may resend with a
 * forced update. AssociatedProfiles drive the share-with search and LoadImplicitSharing, and
 * BindCreateDocumentArguments copies the state into request arguments for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Models;
using TellaRa.Models.Document;
using TellaRa.Models.Document.Arguments;
using TellaRa.Models.Institutions;
using TellaRa.Models.Search;
using TellaRa.Services.Singleton;
using TellaRa.Enums.Document;
using TellaRa.Enums;
using TellaRa.Models.Search.RequestModels;
using TellaRa.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Edition;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers;
using TellaRa.Interfaces;
using TellaRa.Utils.ValidationPattern;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Plugins.ProccessingDelegate;
using I18NPortable;
using CommonServiceLocator;

namespace TellaRa.ViewModels.Document.Edition
{
    /// <summary>
    /// Abstract layer for secure document edition page
    /// </summary>
    public abstract class SecureDocumentEditionViewModel : BaseViewModel
    {
        /// <summary>
        /// Both service managers are created in InitServices, which each constructor calls first,
        /// so they are never null once construction ends.
        /// </summary>
        protected DocumentServiceManager DocumentServiceManager;
        protected GroupServiceManager GroupServiceManager;
        private List<RecipientViewModel> _associatedProfilesData;

        /// <summary>
        /// SendCreateOrUpdate treats any non-null result as a successful create and null as
        /// failure.
        /// </summary>
        public abstract Task<int?> SendCreate(IProcessingDelegate processingDelegate);

        /// <summary>
        /// A null result is reported as failure without dialogs. HandleErrorsAndCalculateSuccess
        /// calls this again with forceUpdate true and no processing delegate when the user agrees
        /// to overwrite.
        /// </summary>
        public abstract Task<UpdateInternalDocumentResponseData> SendUpdate(bool? forceUpdate = null, IProcessingDelegate processingDelegate = null);

        /// <summary>
        /// Category of the secure document
        /// </summary>
        public DocumentCategoryViewModel Category { get; set; } = new DocumentCategoryViewModel(DocumentCategoryEnum.Note);

        /// <summary>
        /// Each entry's InstitutionProfileId is read with .Value in BindCreateDocumentArguments and
        /// GetShareWithAutoCompleteData, so every entry must carry an id, as the DTO constructor
        /// guarantees by setting it from the DTO id.
        /// </summary>
        [Required(ErrorMessageKey = "DOCUMENTS_MISSING_ASSOCIATED_CHILDREN")]
        public List<ProfileRecipientViewModel> AssociatedProfiles { get; set; } = new List<ProfileRecipientViewModel>();

        /// <summary>
        /// Mixes profile and group recipients. BindCreateDocumentArguments splits them by runtime
        /// type, and LowerThan300Recipients validates the total count.
        /// </summary>
        public List<IDocumentRecipient> ShareWithRecipients { get; set; } = new List<IDocumentRecipient>();

        /// <summary>
        /// Profiles that reach the document through the associated children, each with a permission
        /// override. LoadImplicitSharing replaces this list, and BindCreateDocumentArguments does
        /// not send it.
        /// </summary>
        public List<IDocumentRecipient> ImplicitSharing { get; set; } = new List<IDocumentRecipient>();

        /// <summary>
        /// Direct access to <see cref="SecureDocumentEditionViewModel"/> default contructor
        /// </summary>
        public SecureDocumentEditionViewModel()
        {
            InitServices();
            // A new document starts in the institution currently selected in the top bar, with the
            // Note category.
            Institution = TopBarUtils.DefaultInstitutionBasedOnTopBar();
            Category = new(DocumentCategoryEnum.Note);
        }

        public SecureDocumentEditionViewModel(SecureDocumentDto secureDocument)
        {
            InitServices();

            // A non-null, non-zero id makes IsEdit true, and any non-null id sends
            // SendCreateOrUpdate down the update path.
            DocumentId = secureDocument.Id;
            // A document without a category falls back to Note.
            Category = secureDocument.CategoryEnum != null ? new DocumentCategoryViewModel(secureDocument.CategoryEnum.Value) : new DocumentCategoryViewModel(DocumentCategoryEnum.Note);
            Title = secureDocument.Title;
            // An empty institution code picks the first institution where the user may handle
            // secure files. Otherwise the code must be among those institutions, because First
            // throws when nothing matches.
            Institution = string.IsNullOrEmpty(secureDocument.InstitutionCode) ? InstitutionsDataSource.First() : InstitutionsDataSource.First(x => x.InstitutionCode == secureDocument.InstitutionCode);


            // Associated profiles are rebuilt as Child recipients with no institution role,
            // keeping the DTO id so later .Value reads succeed.
            AssociatedProfiles = secureDocument.AssociatedInstitutionProfiles
                .Select(aip =>
                {
                    return new ProfileRecipientViewModel(entityName: aip.Name, role: PortalRole.Child, institutionProfileId: aip.Id, instRole: null,metadata: aip.Metadata);
                })
                .ToList();


            // Each explicitly shared profile keeps its own CanEdit right, which
            // BindCreateDocumentArguments sends back.
            ShareWithRecipients = secureDocument.SharedWithInstitutionProfiles.Select(swip =>
            {
                return (IDocumentRecipient)new DocumentSharingProfileRecipientViewModel(
                    name: swip.Name,
                    institutionProfileId: swip.Id,
                    role: swip.Role,
                    metadata: swip.Metadata,
                    canEdit: swip.CanEdit
                );
            }).ToList();

            // The permission override is kept per profile because it hides entries from
            // ImplicitSharingToDisplay and decides IsCurrentUserAvailableInSharing.
            ImplicitSharing = secureDocument.ImplicitSharings.Select(implicitSharingProfile => (IDocumentRecipient)new ProfileRecipientViewModel(implicitSharingProfile.SimpleInstitutionProfileDto, implicitSharingProfile.PermissionOverrideEnum)).ToList();


            // Groups are appended after the profiles, so the list holds shared profiles first and
            // then groups, each group keeping its CanEdit flag.
            ShareWithRecipients.AddRange(secureDocument.SharedWithGroups.Select(swg =>
            {
                return (IDocumentRecipient)new GroupRecipientViewModel(swg.Id, swg.Name, null, null, swg.MembershipCount, null, true)
                {
                    CanEdit = swg.CanEdit
                };
            }).ToList());
            // The stored version is passed back in the create or update arguments.
            Version = secureDocument.Version;
            // Keeping the original creator makes CreatorInstitutionProfileId return it during
            // edits instead of the active institution profile.
            _createdCreatorInstitutionProfileId = secureDocument.Creator.Id;
        }

        private void InitServices()
        {
            DocumentServiceManager = new();
            GroupServiceManager = new();
        }

        /// <summary>
        /// Both a null id and 0 count as a new document, which switches the page title and hides
        /// the institution picker.
        /// </summary>
        public bool IsEdit => DocumentId != null && DocumentId != 0;

        public long? DocumentId { get; set; }
        protected int? Version { get; set; }

        [Required(ErrorMessageKey = "DOCUMENTS_MISSING_TITLE")]
        public string Title { get; set; } = null;

        /// <summary>
        /// Limit to set the number of recipient the creator of a document can invite.
        /// </summary>
        [IsTrue(ErrorMessageKey = "RECIPIENT_INVITE_OVER_LIMIT_DOCUMENT")]
        public bool LowerThan300Recipients => (ShareWithRecipients.Count <= 300);

        /// <summary>
        /// Whether one of the current user's institution profiles has access through the implicit or explicit sharing
        /// </summary>
        public bool IsCurrentUserAvailableInSharing
        {
            get
            {
                // The current user's own institution profile ids, compared against every profile
                // recipient below.
                var currentUserInstitutionProfileIds = ProfileManager.Instance.InstitutionProfileIdList;


                // Only ProfileRecipientViewModel entries count, so groups never grant access here.
                // For example, with the user's profile 42 shared explicitly and no override, the
                // result is true. With 42 present only in implicit sharing with NoAccess, that
                // entry yields false.
                return ImplicitSharing.Concat(ShareWithRecipients).OfType<ProfileRecipientViewModel>().Any(recipient =>
                {
                    if (recipient.InstitutionProfileId.HasValue)
                    {
                        if (currentUserInstitutionProfileIds.Contains(recipient.InstitutionProfileId.Value))
                        {
                            // Any override other than NoAccess counts as access, including entries
                            // whose override was never set.
                            return recipient.PermissionOverride != ImplicitSharingPermissionOverride.NoAccess;
                        }
                    }

                    // Entries without an id, or with an id not belonging to the user, never match.
                    return false;
                });
            }
        }

        /// <summary>
        /// Property used for displaying the implicit sharing table. It filters out all the Profiles for which the Permission Override is set to NoAccess
        /// </summary>
        public List<IDocumentRecipient> ImplicitSharingToDisplay
        {
            get
            {
                // A new list is built on every read, so changes made to it never reach
                // ImplicitSharing.
                return new(
                    ImplicitSharing.OfType<ProfileRecipientViewModel>().Where(x => x.PermissionOverride != ImplicitSharingPermissionOverride.NoAccess)
                    );
            }
        }

        #region Institution
        public InstitutionViewModel Institution { get; set; }


        /// <summary>
        /// Set only when editing an existing document. It stays null for new documents.
        /// </summary>
        private long? _createdCreatorInstitutionProfileId;
        /// <summary>
        /// Gets the original From institution profile id if has one. Otherwise it takes The current
        /// active institution profile id.
        /// </summary>
        public long CreatorInstitutionProfileId => _createdCreatorInstitutionProfileId ?? Institution?.InstitutionProfileId ?? 0;

        #endregion

        /// <summary>
        /// Copies the editable state into request arguments. A new document is sent with Id 0, and
        /// implicit sharing is not included because the server derives it from the associated
        /// children.
        /// </summary>
        protected void BindCreateDocumentArguments(CreateDocumentArguments arguments)
        {
            arguments.CategoryEnum = Category.Value;
            arguments.Title = Title;
            arguments.Id = DocumentId ?? 0;
            // Throws if any associated profile lacks an InstitutionProfileId, since .Value is read
            // directly.
            arguments.RegardingInstitutionProfileIds = AssociatedProfiles.Select(x => x.InstitutionProfileId.Value).ToList();
            // Groups and profiles are separated by runtime type. A recipient that is neither type
            // is silently not sent.
            arguments.SharedWithGroups = ShareWithRecipients.OfType<GroupRecipientViewModel>().Select(x => new CreateDocumentArguments.CreateDocumentShareGroupArguments
            {
                CanEdit = x.CanEdit,
                GroupId = x.GroupId
            }).ToList();
            arguments.SharedWithInstitutionProfiles = ShareWithRecipients.OfType<ProfileRecipientViewModel>().Select(x => new CreateDocumentArguments.CreateDocumentSharedProfileArguments
            {
                CanEdit = x.CanEdit,
                InstitutionProfileId = x.InstitutionProfileId.Value
            }).ToList();
            // For example, an edited document created by profile 15 sends 15. A new one in an
            // institution with profile 27 sends 27, and with no institution it sends 0.
            arguments.CreatorInstitutionProfileId = CreatorInstitutionProfileId;
            arguments.Version = Version;
        }

        /// <summary>
        /// Returns true only when the final response, possibly after a forced resend, reports
        /// success.
        /// </summary>
        public async Task<bool> HandleErrorsAndCalculateSuccess(UpdateInternalDocumentResponseData response)
        {

            // The guardian branch only warns. It never resends, so success still depends on the
            // original response.
            if (response.notShareableGuardianIds != null)
            {
                var warningMessage = "";
                // Only guardians still among the explicit profile recipients are named, and ids
                // not found among them produce no dialog at all.
                var guardianNames = ShareWithRecipients.OfType<ProfileRecipientViewModel>()
                    .Where(x => response.notShareableGuardianIds.Contains(x.InstitutionProfileId ?? 0))
                    .Select(x => x.FullName)
                    .ToList();

                if (guardianNames.Count() > 0)
                {
                    foreach (var name in guardianNames)
                    {
                        // Each name goes on its own indented bullet line, so two guardians A and B
                        // give "\n   • A\n   • B".
                        warningMessage += $"\n   • {name}";
                    }

                    await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show("WARNING_MODAL".Translate(),
                        $"{GuardianNoKidsOnList}\n{warningMessage}\n\n{GuardianNoKidsOnListToSave}", "OK".Translate(), null);
                }
            }
            else if (response.isSucces == false)
            {
                // Yes resends with forceUpdate. No keeps the failed response, so the method
                // returns false.
                var saveAnywayResponse = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show("WARNING_MODAL".Translate(), VerionUpdateWarningText, "YES".Translate(), "NO".Translate());
                if (saveAnywayResponse)
                {
                    // The resent response is not checked again for guardians or a second conflict,
                    // and a null result makes the method return false through the null-conditional
                    // check.
                    response = await SendUpdate(forceUpdate: true);
                }
            }

            return response?.isSucces == true;
        }

        public async Task<bool?> SendCreateOrUpdate(IProcessingDelegate processingDelegate)
        {
            // Validation covers the Required and IsTrue attributes on this class, such as a
            // missing title, missing children or more than 300 recipients.
            var validationResult = await ValidatorManager.Validate(this, true);


            if (!validationResult.Success)
            {
                // The failing rules are turned into a single warning dialog, and nothing is sent.
                var validationWarningConfig = Utils.GetValidationsWarning(validationResult);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(validationWarningConfig);
                return false;
            }

            bool? sendresult = null;
            // Only a null id selects create. Any other value, including 0, goes through the update
            // path.
            if (DocumentId == null)
            {
                // Any returned id counts as success, whatever its value.
                sendresult = await SendCreate(processingDelegate) != null;
            }
            else
            {
                var updateResponse = await SendUpdate(processingDelegate: processingDelegate);
                // A missing update response ends with false and skips the error dialogs.
                if (updateResponse == null)
                {
                    return false;
                }

                sendresult = await HandleErrorsAndCalculateSuccess(updateResponse);
            }

            return sendresult;
        }

        /// <summary>
        /// Always false, so GetDocumentCategoriesDataSource returns an empty list and the category
        /// stays as set in the constructors.
        /// </summary>
        public bool AllowToPickMoreCategories => false;

        public SearchRecipientsAutoCompleteControlSelectionPageViewModel GetSearchRecipientPageViewModel()
        {
            // The search page lists children and sub-group children to associate, using the
            // associated-profile search as its data source.
            var autoCompleteViewModel = SearchRecipientsAutoCompleteControlSelectionPageViewModel.Create(
                            GetAssociatedProfileAutoCompleteData,
                            new SearchRecipientCellDataConfig(SearchRecipientTypeEnum.Children | SearchRecipientTypeEnum.SubGroupChildren));

            // Hooks the selection filter so picked groups are dropped and child role groupings are
            // expanded before the page returns its selection.
            autoCompleteViewModel.FilterSelectedData += AssociatedProfileAndGroupFilterSelectedData;

            return autoCompleteViewModel;
        }

        public virtual async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetAssociatedProfileAutoCompleteData(string text, CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            // The search is limited to the selected institution, so Institution must be set before
            // this runs.
            var parameters = new SearchForAssociateSecureDocumentsParameter(text, [Institution.InstitutionCode]);
            var result = await new SearchServiceManager().SearchForGroupsToAssociateDocument(parameters, ctoken);

            return RecipientViewModel.GroupDataFromResult<ProfileRecipientViewModel, GroupRecipientViewModel>(result, parameters.FilterDelegate);
        }

        /// <summary>
        /// Turns the picked items into the final association list, in three steps: drop groups,
        /// expand child role groupings into individual profiles, and drop the user's own profiles.
        /// </summary>
        private async Task<IEnumerable<IControlWithText>> AssociatedProfileAndGroupFilterSelectedData(IEnumerable<IControlWithText> selectedData)
        {

            // Every GroupRecipientViewModel in the selection is removed before the default filter
            // runs.
            var unwantedRecipients = selectedData.OfType<GroupRecipientViewModel>();
            var filteredData = selectedData.ToList();
            filteredData.RemoveAll(x => unwantedRecipients.Contains(x));

            var finalResult = await SearchRecipientsAutoCompleteControlSelectionPageViewModel.DefaultFilterSelectedDataDelegate(filteredData);

            var recipients = finalResult.ToList();

            var roleGroupings = recipients.OfType<RecipientRoleGroupingViewModel>().ToList();

            // Only Child role groupings are expanded. Groupings for other roles are removed
            // further down without adding their members.
            foreach (var roleGrouping in roleGroupings.Where(rg => rg.PortalRole == PortalRole.Child))
            {
                // The profiles are loaded before FilterOutWrongMemberships prunes them, so the two
                // calls must keep this order.
                await roleGrouping.PrepareProfiles();
                roleGrouping.FilterOutWrongMemberships();

                if (roleGrouping.Profiles != null)
                {
                    // A child is added only if it is not already in the result and not already an
                    // explicitly shared profile with the same id.
                    recipients.AddRange(roleGrouping.Profiles
                        .Where(profile => !recipients.Any(recipient => recipient.Equals(profile)) &&
                                          !ShareWithRecipients.OfType<ProfileRecipientViewModel>().Any(existingShareings => existingShareings.InstitutionProfileId == profile.InstitutionProfileId))
                        );
                }
            }

            // Remove role groupings from the recipients
            recipients.RemoveAll(roleGrouping => roleGroupings.Contains(roleGrouping));

            // The user's own institution profile ids, so users cannot associate themselves.
            var instIds = ProfileManager.Instance.Profile.Institutions.Select(x => x.InstitutionProfileId).ToList();
            // Non-profile items always pass. Profiles pass only with an id that is not one of the
            // user's, so profiles without an id are dropped. Distinct then removes items that
            // compare equal.
            var res = recipients.Where(rec => rec is not ProfileRecipientViewModel profile || (profile.InstitutionProfileId != null && !instIds.Contains(profile.InstitutionProfileId.Value))).Distinct();

            return res;
        }

        public async Task<IEnumerable<IAutoCompleteGroupData<IControlWithText>>> GetShareWithAutoCompleteData(string text, CancellationToken ctoken, SearchRecipientParameters.SearchRecipientDocTypeEnum? docType = null)
        {
            // By default profiles and groups are searched. A caller-supplied docType replaces this
            // default entirely.
            var aType = docType ?? SearchRecipientParameters.SearchRecipientDocTypeEnum.Profile | SearchRecipientParameters.SearchRecipientDocTypeEnum.Group;  //exclude childerern

            // The chosen children are sent along so the search can relate recipients to them.
            // Every associated profile must have an id here.
            var regardingChildrenIds = AssociatedProfiles.Select(x => x.InstitutionProfileId.Value).ToArray();

            var parameters = new SearchRecipientParameters(text, true)
            {
                DocTypes = aType,
                RegardingChildren = regardingChildrenIds,
                InstitutionCodes = [Institution.InstitutionCode]
            };

            var result = await new SearchServiceManager().SearchForRecipientsForSecureDocument(parameters, ctoken);

            // Found profiles are wrapped as document-sharing recipients, so the shared list can
            // hold a per-recipient edit right.
            return RecipientViewModel.GroupDataFromResult<
                DocumentSharingProfileRecipientViewModel,
                GroupRecipientViewModel>(
                    result.Data,
                    parameters.FilterDelegate,
                    generateProfile: (profile) => new DocumentSharingProfileRecipientViewModel(profile));
        }

        /// <summary>
        /// Reloads the implicit sharing for the current associated children. It should run again
        /// whenever AssociatedProfiles change.
        /// </summary>
        public async Task LoadImplicitSharing()
        {
            // With no children, the list is cleared without a service call.
            if (!AssociatedProfiles.Any())
            {
                ImplicitSharing.Clear();
                return;
            }

            // Children without an id are skipped. The document id is passed as well, and it is
            // null for a new document.
            var result = await DocumentServiceManager.GetImplicitSharings(AssociatedProfiles.Where(x => x.InstitutionProfileId != null).Select(x => x.InstitutionProfileId.Value).ToList(), DocumentId);
            // The list is replaced, not merged, so a reload discards earlier entries and their
            // overrides.
            ImplicitSharing = result.ImplicitSharings.Select(implicitSharingProfile => (IDocumentRecipient)new ProfileRecipientViewModel(implicitSharingProfile.SimpleInstitutionProfileDto, implicitSharingProfile.PermissionOverrideEnum)).ToList();
        }

        #region Institution

        /// <summary>
        /// The picker appears only when creating, and only for users with more than one
        /// institution.
        /// </summary>
        public bool ShouldShowInstitutionPicker => ProfileManager.Instance.Profile.Institutions.Count > 1 && !IsEdit;
        /// <summary>
        /// Rebuilt on every read from the institutions with secure-file permission. The DTO
        /// constructor selects its institution from this list.
        /// </summary>
        public List<InstitutionViewModel> InstitutionsDataSource =>
           ProfileManager.Instance.Profile.Institutions.Where(x => x.Permissions.Exists(p => p.PermissionId == PermissionEnum.HANDLE_SECURE_FILES)).Select(y => new InstitutionViewModel(y)).ToList();

        #endregion
        #region DocumentCategory

        /// <summary>
        /// Builds the category picker groups and marks the current category as selected.
        /// </summary>
        public List<SelectionTableDataGroup<DocumentCategoryViewModel>> GetDocumentCategoriesDataSource()
        {
            var documentCategories = new List<SelectionTableDataGroup<DocumentCategoryViewModel>>();

            if (AllowToPickMoreCategories)
            {
                documentCategories.Add(new SelectionTableDataGroup<DocumentCategoryViewModel>("EMPLOYEE".Translate(), SecureDocumentEditionViewModel.DocumentCategoryViewModel.OnlyStaffCategories.Select(category => new DocumentCategoryViewModel(category))));
            }

            // Matches by enum value across all groups and marks the first match selected. With no
            // groups, nothing is marked.
            var viewModel = documentCategories.SelectMany(x => x).FirstOrDefault(x => x.Value == Category?.Value);
            if (viewModel != null)
            {
                viewModel.IsSelected = true;
            }

            return documentCategories;
        }
        #endregion

        #region Page Texts

        /// <summary>
        /// The title switches between the edit and create texts through IsEdit, and both are
        /// upper-cased.
        /// </summary>
        public string PageTitle => IsEdit ? "DOCUMENTS_EDIT_SECURE_NOTE_TITLE".Translate().ToUpper() : "DOCUMENTS_CREATE_SECURE_NOTE_TITLE".Translate().ToUpper();
        public static string SubjectTitleText => "GALLERY_ALBUM_TITLE".Translate();
        public static string SubjectPlaceholderText => "DOCUMENTS_TITLE_PLACEHOLDER".Translate();

        public static string GroupTitleText => "DOCUMENTS_EDITION_RELATED_GROUP_TITLE".Translate();

        public static string AssociatedProfileTitleText => "DOCUMENTS_SHARED_OVERVIEW_TABLE_ASSOCIATION".Translate();

        public static string ShareWithTitleText => "DOCUMENTS_IMPORT_FILE_LABEL_DOCUMENT_SHARED_WITH".Translate();

        public static string DescriptionTitleText => "ACCESS_DESCRIPTION".Translate();

        public static string InstitutionTitleText => "CALENDAR_VACATION_REQUEST_INSTITUTION_HEADER".Translate();

        public static string SearchPlaceholderText => "CALENDAR_CREATE_EVENT_SEARCH_RECIPIENT_PLACEHOLDER".Translate();

        public static string DescriptionPlaceholderText => "CALENDAR_CREATE_EVENT_DESCRIPTION_PLACEHOLDER".Translate();
        /// <summary>
        /// Two translated sentences on separate lines, shown when an update fails and the user may
        /// force an overwrite.
        /// </summary>
        public static string VerionUpdateWarningText => $"{"DOCUMENTS_SECURE_OVERRIDE_TEXT_1".Translate()}\n{"DOCUMENTS_SECURE_OVERRIDE_TEXT_2".Translate()}";
        public static string EditLostWaring => $"{"DOCUMENTS_SECURE_LOST_EDIT_WARING".Translate()}";
        /// <summary>
        /// Shown before the bullet list of guardians in HandleErrorsAndCalculateSuccess, with
        /// GuardianNoKidsOnListToSave after it.
        /// </summary>
        public static string GuardianNoKidsOnList => $"{"DOCUMENTS_SECURE_GUARDIAN_NO_KIDS_ON_LIST".Translate()}";
        public static string GuardianNoKidsOnListToSave => $"{"DOCUMENTS_SECURE_GUARDIAN_NO_KIDS_ON_LIST_TO_SAVE".Translate()}";
        public static string UploadFileBtnText => $"{"UPLOAD_BUTTON_LABEL".Translate()}";
        public static string HelpTextTitle => $"{"HELP_GUIDE_HELP".Translate()}";
        public static string ACCESS_SEARCH_GROUP_HINT => $"{"ACCESS_DOCUMENTS_SEARCH_GROUP_HINT".Translate()}";
        public static string ACCESS_SHARE_PEOPLE_HINT => $"{"ACCESS_DOCUMENTS_SEARCH_PEOPLE_HINT".Translate()}";
        public static string ACCESS_SEARCH_CHILD_HINT => $"{"ACCESS_DOCUMENTS_SEARCH_CHILD_HINT".Translate()}";

        public static string ACCESS_SAVE_BTN_TEXT => $"{"ACCESS_DOCUMENTS_SAVE_BTN".Translate()}";
        /// <summary>
        /// Unlike its neighbours, this text is settable and not translated here.
        /// </summary>
        public static string ACCESS_DESCRIPTION_EDITOR_TEXT { get; set; }
        public static string ACCESS_HELP_BTN => $"{"HELP_GUIDE_HELP_ACCESS".Translate()}";
        public static string ACCESS_HELP_BTN_SHARE => $"{"DOCUMENTS_SHARED_OVERVIEW_TABLE_SHARED_HELP_ACCESS".Translate()}";
        public static string ACCESS_HELP_BTN_ASSOCIATION => $"{"DOCUMENTS_SHARED_OVERVIEW_TABLE_ASSOCIATION_HELP_ACCESS".Translate()}";
        #endregion
        /// <summary>
        /// Wraps a category enum as a selectable item for the category picker.
        /// </summary>
        public class DocumentCategoryViewModel : SelectionControl, IEquatable<DocumentCategoryViewModel>
        {
            /// <summary>
            /// Only These Categories are available for picking.
            /// </summary>
            public static IEnumerable<DocumentCategoryEnum> OnlyStaffCategories =>
            [
                DocumentCategoryEnum.Agenda,
                DocumentCategoryEnum.PlanOfAction,
                DocumentCategoryEnum.Setting,
                DocumentCategoryEnum.ForCableSchedule,
                DocumentCategoryEnum.Observation,
                DocumentCategoryEnum.EducationalNote,
                DocumentCategoryEnum.Summary,
                DocumentCategoryEnum.ScratchScheme,
                DocumentCategoryEnum.OpenTemplate
            ];

            /// <summary>
            /// Starts unselected. IsSelected is set by GetDocumentCategoriesDataSource.
            /// </summary>
            public DocumentCategoryViewModel(DocumentCategoryEnum documentCategoryEnum)
            {
                Value = documentCategoryEnum;
            }
            public override bool IsSelected { get; set; }

            /// <summary>
            /// The display text is derived from the enum value, so changing Value also changes
            /// Text.
            /// </summary>
            public override string Text => Value.ToFriendlyCategoryString();

            public DocumentCategoryEnum Value { get; set; }

            /// <summary>
            /// Equality compares only the category value, so IsSelected does not affect it.
            /// </summary>
            public bool Equals(DocumentCategoryViewModel other)
            {
                return other.Value == Value;
            }
        }
    }
}
