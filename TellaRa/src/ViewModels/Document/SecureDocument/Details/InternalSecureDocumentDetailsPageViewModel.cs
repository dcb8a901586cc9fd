/*
 * Presents one secure document on a detail page: it turns a SecureDocumentDto into display
 * strings, recipient and attachment view models, and the toolbar and "more" menu actions. User
 * actions such as locking, sharing, removing sharings, generating a PDF and exporting are
 * forwarded to the SecureDocumentSimpleViewModel or the document service manager, and the results
 * are reported back through ViewInterface. PDF generation and export both poll the server with a
 * one-second scheduler kept in RefreshExportJobTaskScheduler. Only one such job is tracked at a
 * time, and a stale poll callback ignores its own result. ViewInterface must be assigned before
 * any handler runs, because the handlers call it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Document;
using TellaRa.Models.Document.Requests;
using TellaRa.Models.Search;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.Utils.TaskScheduler;
using TellaRa.DTOs.Group.ResultModel;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Interfaces;
using TellaRa.Utils.Files;

namespace TellaRa.ViewModels.Document.SecureDocument.Details
{
    public class InternalSecureDocumentDetailsPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Keeps the DTO, wraps the same DTO in a SecureDocumentSimpleViewModel (used later for
        /// actions, locking and the document id), and starts a second scheduler that the finalizer
        /// stops.
        /// </summary>
        public InternalSecureDocumentDetailsPageViewModel(SecureDocumentDto detailsDto)
        {
            DetailsDto = detailsDto;
            
            SecureDocumentSimpleViewModel = new SecureDocumentSimpleViewModel(detailsDto);

            _refreshSecureDocumentDetailTaskScheduler = new AulaTaskScheduler(TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(30));
            _refreshSecureDocumentDetailTaskScheduler.Start();
        }

        public SecureDocumentDto DetailsDto;
        public SecureDocumentSimpleViewModel SecureDocumentSimpleViewModel;
        public InternalSecureDocumentDetailsPageViewInterface ViewInterface;
        
        public string TitleString => DetailsDto?.Title ?? string.Empty;
        
        /// <summary>
        /// Returns an empty string when the document has no category, or when the helper gives no
        /// friendly name for it.
        /// </summary>
        public string CategoryString => DetailsDto.CategoryEnum.HasValue ? (DocumentCategoryEnumHelpers.ToFriendlyCategoryString(DetailsDto.CategoryEnum.Value) ?? string.Empty) : string.Empty;

        public string DocumentTemplateTitle => DetailsDto.DocumentTemplateTitle;
        /// <summary>
        /// Only internal documents carry HTML content, so external documents and internal ones
        /// without content both yield an empty string. The value is the raw HTML, not plain text.
        /// </summary>
        public string DescriptionString => DetailsDto is InternalSecureDocumentDetailsDto internalDetailDto ? internalDetailDto.Content?.Html ?? "" : string.Empty;
        
        /// <summary>
        /// Joins the display names with ", ". With no associated profiles the result is empty, and
        /// AllowToShowAssociatedChildren then hides the section.
        /// </summary>
        public string AssociationProfileString => string.Join(", ", DetailsDto.AssociatedInstitutionProfiles.Select(ag => new ProfileRecipientViewModel(null, ag.Name, metadata: ag.Metadata).DisplayName));
        private string _updatedDateString => DateUtils.GetLongDate(DetailsDto.UpdatedAt);
        private string _updatedByString => DetailsDto.UpdatedBy;
        
        /// <summary>
        /// The translated template receives the long update date as argument {0} and the updater as
        /// {1}.
        /// </summary>
        public string UpdatedByText => string.Format(I18NPortable.Extensions.Translate("DOCUMENT_DETAIL_UPDATED_AT_LABEL"), _updatedDateString, _updatedByString);
        
        public string CreatedByString => new ProfileRecipientViewModel(null, DetailsDto.Creator?.Name, metadata: DetailsDto.Creator?.Metadata).DisplayName;
        public string CreatedDateString => DateUtils.GetLongDate(DetailsDto.CreatedAt);
        
        /// <summary>
        /// Builds a new label view model on every read, so handlers are attached to a fresh
        /// instance each time rather than piling up on one. Recipients are added in a fixed order:
        /// direct profile sharings, then implicit sharings, then groups.
        /// </summary>
        public RecipientLabelViewModel SharedWithInstitutionProfilesDisplayViewModel {
            get {
            var implicitAndDirectSharingRecipients = DetailsDto.SharedWithInstitutionProfiles.Select(swip => new ProfileRecipientViewModel(entityName: swip.Name,
                    institutionName: swip.InstitutionName,
                    role: swip.Role,
                    institutionProfileId: swip.Id,
                    metadata: swip.Metadata)
                {
                    CanEdit = swip.CanEdit
                })
                .ToList<IDocumentRecipient>();

            // For implicit sharings, edit rights come from the permission override: only Write
            // grants CanEdit. IsImplicitSharing lets the label tell these recipients apart from
            // direct ones.
            implicitAndDirectSharingRecipients.AddRange(DetailsDto.ImplicitSharings.Select(swip => new ProfileRecipientViewModel(entityName: swip.SimpleInstitutionProfileDto.Name,
                institutionName: swip.SimpleInstitutionProfileDto.InstitutionName,
                role: swip.SimpleInstitutionProfileDto.Role,
                institutionProfileId: swip.SimpleInstitutionProfileDto.Id,
                    metadata: swip.SimpleInstitutionProfileDto.Metadata)
                {
                    CanEdit = swip.PermissionOverrideEnum == ImplicitSharingPermissionOverride.Write,
                    IsImplicitSharing = true
                }));

            implicitAndDirectSharingRecipients.AddRange(DetailsDto.SharedWithGroups.Select(swg => new GroupRecipientViewModel(swg.Id,
                swg.Name, null, null)
                {
                    IsSelected = true
                }));

            // The constant 5 is passed as the number of recipients shown before the label shortens
            // the list.
            var recipientLabelVm = new RecipientLabelViewModel(implicitAndDirectSharingRecipients, NUMBER_OF_SHOWN_RECIPIENTS, RecipientFilterGrouping.ImplicitAndDirectSharing);
            recipientLabelVm.RecipientsViewPageTitle = I18NPortable.Extensions.Translate("MESSAGE_RECIPIENT_PAGE_TITLE");
            recipientLabelVm.GetOverviewDisplayTextWithoutHtml += (recipients) =>
            {
                return recipientLabelVm.GenerateCommonShortString(recipients);
            };
            recipientLabelVm.GetRecipientDisplayText += GetRecipientDisplayText;          
            return recipientLabelVm;
        }
        }
        
        /// <summary>
        /// Chooses the text by the runtime type of the cell data. Profiles get two spaces and then
        /// the translated can-edit label, or nothing if they cannot edit, so non-editors keep the
        /// trailing spaces. Groups are always labelled with the Employee role, whatever their
        /// members are. Any other type uses its plain ResultText.
        /// </summary>
        private string GetRecipientDisplayText(ISearchRecipientCellData recipientCellData)
        {
            switch (recipientCellData)
            {
                case ProfileRecipientViewModel profileRecipientViewModel:
                    return profileRecipientViewModel.ResultText + "  " + (profileRecipientViewModel.CanEdit ? I18NPortable.Extensions.Translate("DOCUMENTS_SHARE_FOLDER_MODAL_CAN_EDIT") : string.Empty);
                case GroupRecipientViewModel groupCellData:
                    var rolesText = PortalRoleHelpers.ToFriendlyString(PortalRole.Employee);
                    return groupCellData.ResultText + " (" + rolesText + ")";
                default:
                    return recipientCellData.ResultText;
            }
        }

        /// <summary>
        /// Creates new view models on every read. An internal document supplies a list and an
        /// external one a single attachment; any other case gives an empty array. Tag editing is
        /// turned off for media results, so they are read-only on this page.
        /// </summary>
        public AulaFileResultViewModel[] Attachments
        {
            get
            {
                if (DetailsDto is InternalSecureDocumentDetailsDto internalDetailDto && internalDetailDto.Attachments != null)
                {
                    return internalDetailDto.Attachments.Select(att =>
                    {
                        var viewModel = AulaFileResultViewModel.Create(att);
                        if (viewModel is AulaMediaResultViewModel mediaVm)
                        {
                            mediaVm.CurrentUserCanEditTags = false;
                        }
                        return viewModel;
                    }).ToArray();
                }
                else if (DetailsDto is ExternalSecureDocumentDetailsDto externalDetailsDto && externalDetailsDto.Attachment != null)
                {
                    var viewModel = AulaFileResultViewModel.Create(externalDetailsDto.Attachment);
                    if (viewModel is AulaMediaResultViewModel mediaVm)
                    {
                        mediaVm.CurrentUserCanEditTags = false;
                    }
                    return new[] { viewModel };
                }

                return Array.Empty<AulaFileResultViewModel>();
            }
        }

        /// <summary>
        /// Both filtered lists read Attachments again, so each one holds separately created view
        /// models.
        /// </summary>
        public List<AulaFileResultViewModel> AttachmentsWithoutMediaFiles => Attachments.StripMediaFiles().ToList();
        public ObservableCollection<AulaMediaResultViewModel> AttachmentsWithOnlyMediaFiles => new ObservableCollection<AulaMediaResultViewModel>(FileUtils.GetMediaFiles(Attachments).ToList());

        /// <summary>
        /// These static texts are translated on each read, whereas AccessibilityPDFTemplate below
        /// is translated once, when the instance is created.
        /// </summary>
        public static string ShareWithTitleText => I18NPortable.Extensions.Translate("DOCUMENTS_SHARED_OVERVIEW_MENU_SHARE") + ": ";
        public static string CreatedByTitleText => I18NPortable.Extensions.Translate("DOCUMENTS_SHARED_OVERVIEW_TABLE_CREATED") + ": ";
        public static string UpdatedByTitleText => I18NPortable.Extensions.Translate("DOCUMENT_DETAIL_UPDATED_BY");
        public static string DescriptionTitleText => I18NPortable.Extensions.Translate("CALENDAR_LABEL_EVENT_DESCRIPTION");
        public static string AssociationTitleText => I18NPortable.Extensions.Translate("DOCUMENTS_NEW_LABEL_ASSOCIATION") + ":";
        public static string GroupTitleText => I18NPortable.Extensions.Translate("SEARCH_FILTER_GROUPS_LABEL");
        public static string ToolBarEditButtonText => I18NPortable.Extensions.Translate("FOLDERS_EDIT_BUTTON");
        public static string TitleDetailText => I18NPortable.Extensions.Translate("POST_DETAIL_TITLE");
        public static string MoreMenuActionText => I18NPortable.Extensions.Translate("MESSAGE_DROPDOWN_MORE");
        public string AccessibilityPDFTemplate = I18NPortable.Extensions.Translate("ACCESS_ATTACHMENT_PREFIX");

        /// <summary>
        /// Read-only applies when the current profile is a guardian and none of its institution
        /// profile ids is the creator's id.
        /// </summary>
        public bool IsGuardianReadOnlyMode => ProfileManager.Instance.IsGuardian() && !ProfileManager.Instance.InstitutionProfileIdList.Contains(DetailsDto.Creator.Id);
        public bool AllowToShowUpdatedLayout => !string.IsNullOrEmpty(_updatedByString);
        public bool AllowToShowAssociatedChildren => !string.IsNullOrEmpty(AssociationProfileString);
        /// <summary>
        /// Editing needs an explicit CanEdit of true, so a null DTO or a null flag disables it, and
        /// external documents are never editable.
        /// </summary>
        public bool AllowToEdit => DetailsDto?.CanEdit == true && !IsExternalDocument;
        public bool AllowToShowDescription => !IsExternalDocument;
        public bool IsExternalDocument => DetailsDto is ExternalSecureDocumentDetailsDto;
        
        /// <summary>
        /// With 3 slots, a list longer than 3 shows "More" first and then the first two actions.
        /// For example, five actions a0–a4 become [More, a0, a1]. A list of three or fewer is shown
        /// in full with no "More" entry.
        /// </summary>
        public OverviewSecureDocumentActionEnum[] GetShownActions()
        {
            var actions = SecureDocumentSimpleViewModel.GetActions().ToList();
            actions = RemoveActionsNotInDetailPage(actions);
            if (actions.Count > NUMBER_OF_SHOWN_ACTIONS)
            {
                actions = actions.Take(NUMBER_OF_SHOWN_ACTIONS - 1).ToList();
                // Add menu item
                actions.Insert(0, OverviewSecureDocumentActionEnum.More);
            }
            return actions.ToArray();
        }

        /// <summary>
        /// Mirrors GetShownActions so that the two parts together cover every action exactly once.
        /// With five actions a0–a4 it skips 2 and takes 5 - 3 + 1 = 3, which gives a2, a3 and a4.
        /// </summary>
        public OverviewSecureDocumentActionEnum[] GetActionsInMoreMenu()
        {
            var actions = SecureDocumentSimpleViewModel.GetActions().ToList();
            actions = RemoveActionsNotInDetailPage(actions);
            if (actions.Count <= NUMBER_OF_SHOWN_ACTIONS)
            {
                return Array.Empty<OverviewSecureDocumentActionEnum>();
            }
            return actions.Skip(NUMBER_OF_SHOWN_ACTIONS - 1).Take(actions.Count - NUMBER_OF_SHOWN_ACTIONS + 1).ToArray();
        }
        
        /// <summary>
        /// Pairs each overflow action with its display text from the simple view model, for the
        /// dropdown picker.
        /// </summary>
        public SimpleDropdownPickerModel<OverviewSecureDocumentActionEnum>[] GetActionsInMoreMenuForDropdown()
        {
            return GetActionsInMoreMenu().Select(item => new SimpleDropdownPickerModel<OverviewSecureDocumentActionEnum>(item, SecureDocumentSimpleViewModel.GetTextForAction(item))).ToArray();
        }
        

        /// <summary>
        /// Changes the list it is given and returns that same list. List.Remove drops only the
        /// first Edit entry.
        /// </summary>
        private static List<OverviewSecureDocumentActionEnum> RemoveActionsNotInDetailPage(List<OverviewSecureDocumentActionEnum> actions)
        {
            if (actions.Contains(OverviewSecureDocumentActionEnum.Edit))
                actions.Remove(OverviewSecureDocumentActionEnum.Edit); // Edit button is visible by default
            return actions;
        }

        /// <summary>
        /// The lock state is updated first and the page is refreshed afterwards, so the refresh
        /// shows the new state. The loading indicator stops only after both steps are done.
        /// </summary>
        public async void LockDocHandler()
        {
            ViewInterface.StartLoading();
            await SecureDocumentSimpleViewModel.UpdateLockStatus();
            ViewInterface.RefreshPage();
            ViewInterface.StopLoading();
        }

        /// <summary>
        /// Fetches fresh details from the server instead of using DetailsDto, so the editability
        /// check works on current data. If the document is not editable, loading stops and the
        /// method returns without refreshing the page. A non-internal result skips navigation but
        /// still refreshes the page.
        /// </summary>
        public async void ShareHandler()
        {
            ViewInterface.StartLoading();

            var detailDto = await SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(SecureDocumentSimpleViewModel.Id, SecureDocumentSimpleViewModel.SecureDocumentDto.DocumentTypeEnum);
            if (detailDto is InternalSecureDocumentDetailsDto internalDocumentDto)
            {
                var sharingViewModel = new SecureDocumentSharingViewModel(internalDocumentDto);
                if (!await sharingViewModel.CheckIfEditable()){
                    ViewInterface.StopLoading();
                    return;
                }
                ViewInterface.GoToSecureDocumentShareWith(internalDocumentDto);
            }
            
            ViewInterface.RefreshPage();
            ViewInterface.StopLoading();
        }

        /// <summary>
        /// The finally block stops the loading indicator even if the navigation to the
        /// remove-associations view throws.
        /// </summary>
        public async void RemoveSharings()
        {
            ViewInterface.StartLoading();
            try
            {
                await ViewInterface.GoToSecureDocumentRemoveAssociations(SecureDocumentSimpleViewModel);
                ViewInterface.RefreshPage();
            }
            finally
            {
                ViewInterface.StopLoading();
            }
        }

        /// <summary>
        /// Filled in only when PDF generation completes, just before OnPDFTemplateSuccess, so the
        /// view can read both values inside that callback.
        /// </summary>
        public string PDFTemplateUrl;
        public string PDFTemplateName;

        /// <summary>
        /// A request id of 0 or less ends the method silently, with no loading indicator and no
        /// polling. Otherwise any earlier job's poller is replaced, loading starts, and each
        /// one-second tick asks for the job's status.
        /// </summary>
        public async Task StartPDFSecureDocumentTemplateGeneration()
        {
            var documentServiceManager = new DocumentServiceManager();
            var requestId = await documentServiceManager.CreatePDFForSingleDocument(new CreatePDFForSingleDocumentRequest(DetailsDto.Id));

            if(requestId <= 0)
            {
                return;
            }

            // Stops any scheduler already held. Both PDF generation and export store their
            // poller in this same field.
            DisposeRefreshExportJobTaskScheduler();
            var scheduler = new AulaTaskScheduler(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            RefreshExportJobTaskScheduler = scheduler;
            RefreshExportJobTaskScheduler.Start();
            ViewInterface.StartLoading();

            RefreshExportJobTaskScheduler.RepeatEvent += async () =>
            {
                // The await can finish after another job has replaced the scheduler, or after it
                // was disposed and set to null. Comparing against the captured scheduler makes
                // such stale ticks drop their result.
                var responseDto = await documentServiceManager.TrackCreatePDFForSingleDocument(new TrackCreatePDFForSingleDocumentRequest(requestId));

                if (RefreshExportJobTaskScheduler != scheduler)
                {
                    return;
                }

                // A missing response ends polling and stops the loading indicator.
                if (responseDto == null)
                {
                    DisposeRefreshExportJobTaskScheduler();
                    ViewInterface.StopLoading();
                    return;
                }

                // Failed and Completed both stop polling and the loading indicator. Processing
                // does nothing, so the next tick polls again.
                switch (responseDto.Status)
                {
                    case SecureDocumentExportStatus.Failed:
                        DisposeRefreshExportJobTaskScheduler();
                        ViewInterface.StopLoading();
                        break;
                    case SecureDocumentExportStatus.Completed:
                        PDFTemplateUrl = responseDto.FileUrl;
                        PDFTemplateName = responseDto.FileName;
                        DisposeRefreshExportJobTaskScheduler();
                        ViewInterface.OnPDFTemplateSuccess();
                        ViewInterface.StopLoading();
                        break;
                    case SecureDocumentExportStatus.Processing:
                        break;
                }
            };
        }

        /// <summary>
        /// Exports this single document through the multi-document export endpoint. Unlike PDF
        /// generation, a request id of 0 or less is reported as an export failure, and no loading
        /// indicator is started here.
        /// </summary>
        public async Task TrackExportingSecureDocuments()
        {
            var documentServiceManager = new DocumentServiceManager();
            var requestId = await documentServiceManager.CreateExportForMultipleSecureDocuments(new CreateExportForMultipleSecureDocumentsRequest(new long[]{DetailsDto.Id }));

            if(requestId <= 0)
            {
                ViewInterface.OnExportFail();
                return;
            }

            DisposeRefreshExportJobTaskScheduler();
            var scheduler = new AulaTaskScheduler(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            RefreshExportJobTaskScheduler = scheduler;
            RefreshExportJobTaskScheduler.Start();

            // The same stale-tick guard applies: a result whose scheduler is no longer current is
            // ignored.
            RefreshExportJobTaskScheduler.RepeatEvent += async () =>
            {
                var responseDto = await documentServiceManager.TrackExportForMultipleSecureDocuments(new TrackExportForMultipleSecureDocumentsRequest(requestId));

                if (RefreshExportJobTaskScheduler != scheduler)
                {
                    return;
                }

                if (responseDto == null)
                {
                    DisposeRefreshExportJobTaskScheduler();
                    ViewInterface.OnExportFail();
                    return;
                }

                switch (responseDto.Status)
                {
                    case SecureDocumentExportStatus.Failed:
                        DisposeRefreshExportJobTaskScheduler();
                        ViewInterface.OnExportFail();
                        break;
                    case SecureDocumentExportStatus.Completed:
                        DisposeRefreshExportJobTaskScheduler();
                        ViewInterface.OnExportSuccess(responseDto);
                        break;
                    case SecureDocumentExportStatus.Processing:
                        // Progress is multiplied by 100 and truncated. For example, 0.456 becomes
                        // 45.6 and is reported as 45.
                        ViewInterface.OnExportProgressChanged((int)(responseDto.Progress*100));
                        break;
                }
            };
        }

        private const int NUMBER_OF_SHOWN_RECIPIENTS = 5;
        private const int NUMBER_OF_SHOWN_ACTIONS = 3;
        
        /// <summary>
        /// Above 20 the real value is returned unchanged. At or below 20, the current value
        /// advances by a random 1 to 3 and is capped at 20. For example, current 18 with new 5
        /// gives 19, 20 or 21, and 21 is capped to 20, so the displayed progress never passes 20
        /// until the real value does.
        /// </summary>
        public int CalculateFakeSmoothingProgress(int currentProgress, int newProgress)
        {
            if (newProgress > 20)
            {
                return newProgress;
            }

            return Math.Min(currentProgress + new Random().Next(1,4),20);
        }

        /// <summary>
        /// Stops the scheduler and then clears the field. Clearing it is what makes pending ticks
        /// see a mismatch and bail out, and the null check makes repeated calls harmless.
        /// </summary>
        private void DisposeRefreshExportJobTaskScheduler()
        {
            RefreshExportJobTaskScheduler?.Stop();
            RefreshExportJobTaskScheduler = null;
        }

        private void DisposeRefreshDocumentOverviewTaskScheduler()
        {
            _refreshSecureDocumentDetailTaskScheduler?.Stop();
            _refreshSecureDocumentDetailTaskScheduler = null;
        }

        /// <summary>
        /// Public flag that starts as true.
        /// </summary>
        public bool ShouldOnlyAllowToDownloadMedias = true;

        private AulaTaskScheduler _refreshSecureDocumentDetailTaskScheduler;
        /// <summary>
        /// Shared by PDF generation and export, so starting either job replaces the other's poller.
        /// </summary>
        public AulaTaskScheduler RefreshExportJobTaskScheduler;

        /// <summary>
        /// Stops both schedulers when the garbage collector finalizes this object, so when that
        /// happens depends on the GC.
        /// </summary>
        ~InternalSecureDocumentDetailsPageViewModel()
        {
            DisposeRefreshExportJobTaskScheduler();
            DisposeRefreshDocumentOverviewTaskScheduler();
        }
    }
}
