/*
 * Backs a paged list of secure documents that is either a plain overview or a selecting screen,
 * depending on the SecureDocumentSelectingArguments given at construction. RefreshData resets to
 * page zero and rebuilds the filter options from the response, while LoadMoreData appends the next
 * 50-item page. Both take the same wait-queue lock, build their request through
 * GenerateGetSecureDocumentArguments from the current Filters, Sorts and Page, and announce a
 * notification-list update when done. The selecting mode picks both the request argument type and
 * whether the shareable or the general document endpoint is called. An export runs as a server
 * job, polled by a scheduler that reports to the presenter set through SetPresenter.
 */
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Enums.Notifications;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Models.Document;
using TellaRa.Models.Document.Arguments;
using TellaRa.Models.Document.Requests;
using TellaRa.Models.Document.Results;
using TellaRa.Models.Institutions;
using TellaRa.Models.Notification.Api;
using TellaRa.Models.Web;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.Utils.TaskScheduler;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using TellaRa.ViewModels.Document.SecureDocument.Overview.Presenters;
using TellaRa.ViewModels.Notification;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using CommonServiceLocator;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace TellaRa.ViewModels.Document.SecureDocument.Overview;

public class SecureDocumentOverviewPageViewModel : BaseViewModel
{
    /// <summary>
    /// Static, so every instance of the page shares one service manager.
    /// </summary>
    private static readonly DocumentServiceManager DocumentServiceManager = new DocumentServiceManager();
    /// <summary>
    /// Never null after construction, because a default instance is created when the caller passes
    /// none.
    /// </summary>
    private readonly SecureDocumentSelectingArguments _selectingConfigArguments;
    /// <summary>
    /// True only when the constructor received selecting arguments, which makes AllowToCreate false
    /// regardless of permissions.
    /// </summary>
    private readonly bool _hideCreateButtonInAnyCase;
    private ISecureDocumentOverviewPresenter _presenter;
    /// <summary>
    /// Static cache shared by all instances: it stays null until the first RefreshData fetches it,
    /// and IsSelectedAmountDocumentsExceedMaxDocumentsPerExport treats null as over the limit.
    /// </summary>
    private static int? MaxDocumentsPerExport { get; set; }

    private static string ErrorDialogTitle => "MODAL_BASIC_ERROR_TITLE".Translate().ToUpper();

    private static string CloseButtonText => "ACCESS_CLOSE_BUTTON".Translate().ToUpper();
    private static string CannotShareWithLockedDocumentsText => "DOCUMENTS_CANNOT_SHARE_WTH_LOCKED_DOCUMENTS".Translate();

    public static string FileDownloadSuccessText => "SUCCESS_TOAST_FILE_DOWNLOADED".Translate();
    public static string FileDownloadFailedText => "SUCCESS_TOAST_FILE_DOWNLOAD_FAILED".Translate();

    public bool ShouldShowHeader;

    public AulaTaskScheduler RefreshExportJobTaskScheduler { get; set; }
    public AulaTaskScheduler RefreshDocumentOverviewTaskScheduler { get; set; }

    /// <summary>
    /// Holds the TotalCount of the latest response, or 0 when that response is null, and feeds the
    /// selected-files label.
    /// </summary>
    private int TotalCountDocuments { get; set; }
    public static bool AllowToExportDocuments => PermissionUtils.HasRightsOn(PermissionEnum.EXPORT_SECURE_FILES, true);
    public static bool AllowToShareDocuments => SharingSecureDocumentPermissionManager.Instance.CanShareSecureDocuments();
    /// <summary>
    /// True when the user may export, share, or both.
    /// </summary>
    public static bool ShouldShowMoreOptions => AllowToExportDocuments || AllowToShareDocuments;
    public static bool ShouldShowOverviewDescription => ProfileManager.Instance.IsGuardian() || ProfileManager.Instance.IsEmployee();

    public static bool ShouldShowDeleteButton(string institutionCode) => DeleteSecureDocumentPermissionManager
        .Instance.CanDeleteSecureDocuments(institutionCode);
    
    /// <summary>
    /// Shared by RefreshData and LoadMoreData; a call the queue does not let through returns at
    /// once without loading anything or calling Release.
    /// </summary>
    private readonly SingleThreadWaitQueueLock _singleThreadQueue = new SingleThreadWaitQueueLock();
    public Observable<bool> IsSelectAllObservable { get; } = new Observable<bool>(false);
    public RangeObservableCollection<SecureDocumentSimpleViewModel> Documents { get; set; } = new RangeObservableCollection<SecureDocumentSimpleViewModel>();

    public DocumentOverviewFilterViewModel Filters { get; set; } = new DocumentOverviewFilterViewModel();
    public DocumentOverviewSortingViewModel Sorts { get; set; } = new DocumentOverviewSortingViewModel();

    /// <summary>
    /// With no arguments the page acts as the plain overview, with a default argument object and
    /// the create button allowed. Any passed arguments switch it to selecting and hide the create
    /// button.
    /// </summary>
    public SecureDocumentOverviewPageViewModel(SecureDocumentSelectingArguments selectingArguments = null)
    {
        if (selectingArguments == null)
        {
            _selectingConfigArguments = new SecureDocumentSelectingArguments();
        }
        else
        {
            _selectingConfigArguments = selectingArguments;
            _hideCreateButtonInAnyCase = true;
        }
        // Built with five-minute and thirty-second spans and started at once; RefreshData marks
        // its last action on every reset.
        RefreshDocumentOverviewTaskScheduler = new AulaTaskScheduler(TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(30));
        RefreshDocumentOverviewTaskScheduler.Start();
    }

    /// <summary>
    /// Picks the endpoint by document type: External goes to the external-details call, and every
    /// other value goes to the internal one.
    /// </summary>
    public static async Task<SecureDocumentDto> GetDocumentDetailsDto(long documentId, DocumentTypeEnum documentTypeEnum)
    {
       SecureDocumentDto documentDto;
       if (documentTypeEnum == DocumentTypeEnum.External)
       {
           documentDto = await DocumentServiceManager.GetExternalDocumentDetails(documentId);
       }
       else
       {
           documentDto = await DocumentServiceManager.GetInternalDocumentDetails(documentId);
       }

       return documentDto;
    }

    public int Page { get; set; }
    public bool ShouldLoadMore { get; set; }

    /// <summary>
    /// Despite the name, this is true as soon as at least one selected institution carries the
    /// JOURNALING_TO_ESDH permission, since both levels use Any.
    /// </summary>
    private static bool AllSelectedInstitutionsAllowedToJournalize => ProfileManager.Instance.SelectedInstitutions
        .Any(institution => institution.Permissions
            .Any(permission => permission.PermissionId == PermissionEnum.JOURNALING_TO_ESDH));

    /// <summary>
    /// The status filters offered: the publishing states only when every selected institution may
    /// journalize.
    /// </summary>
    private static IEnumerable<DocumentFilterEnum> DocumentFilters => AllSelectedInstitutionsAllowedToJournalize
        ? Enum.GetValues<DocumentFilterEnum>()
        : [DocumentFilterEnum.All, DocumentFilterEnum.Unread, DocumentFilterEnum.Locked];
    
    /// <summary>
    /// Reloads the first page and replaces the list. It also rebuilds the status filters and, when
    /// documents arrive, the institution-profile and category options, keeping the user's current
    /// choice marked as selected.
    /// </summary>
    public async Task RefreshData()
    {
        if (!await _singleThreadQueue.CanContinueAndAwaitLock())
        {
            return;
        }

        try
        {
            // Fills the static export limit on the first refresh, so later export checks have a
            // value to compare against.
            await GetMaxDocumentsPerRequestIfNeeded();
            RefreshDocumentOverviewTaskScheduler.MarkLastActionAtPresent();
            // Page resets to 0 so the request starts at index 0, and ShouldLoadMore is re-armed
            // until an empty page proves otherwise.
            Page = 0;
            ShouldLoadMore = true;
            // The request is built before PossibleFilters is rebuilt below, so it uses whatever
            // status filter was selected in the previous list.
            GetSecureDocumentsResult result = await LoadData();
            TotalCountDocuments = result?.TotalCount ?? 0;
            Documents.Clear();
            // Select-all is cleared on every refresh except in SecureDocumentOverview mode.
            if (_selectingConfigArguments is { SelectingMode: not SecureDocumentSelectingMode.SecureDocumentOverview })
            {
                IsSelectAllObservable.Value = false;
            }
            DocumentFilter selectingFilter = Filters.ChoosingFilter;
            // The SecureDocumentOverview mode gets no status filters at all. Other modes get the
            // set from DocumentFilters, with the entry equal to ChoosingFilter marked selected.
            Filters.PossibleFilters = _selectingConfigArguments.SelectingMode != SecureDocumentSelectingMode
                .SecureDocumentOverview
                ? DocumentFilters.Select(filter => new DocumentFilter(filter)
                { 
                    IsSelected = selectingFilter?.Filter == filter
                }).ToList() : new List<DocumentFilter>();

            // Profile and category options are rebuilt only from a non-empty response. On an empty
            // or null response the previous options remain.
            if (result?.Documents is { Count: > 0 })
            {
                DocumentFilterRegardingProfile selectingInstFilter = Filters.ChoosingInstProfile;

                DocumentFilterCategory selectingCategory = Filters.ChoosingCategory;
                
                Filters.PossibleInstProfiles = result
                    .Filters.RegardingInstitutionProfiles
                    .Select(rif =>
                    {
                        DocumentFilterRegardingProfile model = new DocumentFilterRegardingProfile(rif);
                        model.IsSelected = rif.Id == selectingInstFilter?.Id;
                        return model;
                    })
                    .ToList();

                // Guardians are offered no category filter; everyone else gets the categories
                // named in the response.
                Filters.PossibleCategories = ProfileManager.Instance.IsGuardian()
                    ? new List<DocumentFilterCategory>()
                    : result
                        .Filters.DocumentCategoriesEnum
                        .Select(category => new DocumentFilterCategory(category)
                        {
                            IsSelected = selectingCategory?.Category == category
                        })
                        .ToList();
               

                // Passing false clears Documents before adding, so the list holds exactly the
                // first page.
                PrepareDocuments(false, result.Documents);
            }
            else
            {
                // An empty first page stops further LoadMoreData paging from being requested.
                ShouldLoadMore = false;
            }
        }
        finally
        {
            // Runs even when loading throws, so listeners are told to update and the lock is
            // always released.
            NotificationMessagingCenter.NotifyNotificationListChanged(this, new NotificationMessagingCenter.NotificationChangeArguments(NotificationMessagingCenter.NotificationChangeType.Update, NotificationType.Irrelevant));
            _singleThreadQueue.Release();
        }
    }

    /// <summary>
    /// Wraps each DTO in a list view model, optionally clearing Documents first. It returns only
    /// the newly added items so the caller can locate them in Documents.
    /// </summary>
    private IEnumerable<SecureDocumentSimpleViewModel> PrepareDocuments(bool addMore, List<SecureDocumentDto> filteredDocuments)
    {
        if (!addMore)
        {
            Documents.Clear();
        }

        List<SecureDocumentSimpleViewModel> newDocuments = filteredDocuments
            .Select(d => new SecureDocumentSimpleViewModel(d))
            .ToList();

        
        Documents.AddRange(newDocuments);

        return newDocuments;
    }

    private async Task GetMaxDocumentsPerRequestIfNeeded()
    {
        // The service is called only while the cache is null; once it holds a value, later
        // refreshes skip the call.
        MaxDocumentsPerExport ??= await DocumentServiceManager.GetMaxDocumentsPerExport();
    }

    /// <summary>
    /// Returns false only when the selection fits within the cached limit. Above the limit it shows
    /// a warning dialog and returns true.
    /// </summary>
    public static async Task<bool> IsSelectedAmountDocumentsExceedMaxDocumentsPerExport(SecureDocumentSelectingResultModel result)
    {
        // With no limit known yet, the selection is reported as exceeding it, and no dialog is
        // shown.
        if (!MaxDocumentsPerExport.HasValue)
        {
            return true;
        }
        
        int selectedDocumentsCount = result.Documents.Count;
       
        // The limit is inclusive: with a limit of 100, a selection of exactly 100 passes.
        if (selectedDocumentsCount <= MaxDocumentsPerExport)
        {
            return false;
        }
        
        ICrossPlatformDialogService confirmBoxService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
        // The dialog reports the limit and how many to drop: with a limit of 100 and 130 selected,
        // the arguments are 100 and 30.
        await confirmBoxService.Show(new ConfirmBoxTexts(
            GetSelectedAmountDocumentsExceedMaxDocumentsPerExportWarningText(MaxDocumentsPerExport.Value, selectedDocumentsCount - MaxDocumentsPerExport.Value)));
        
        return true;
    }

    

    /// <summary>
    /// The translated text is a format string, with the limit as {0} and the surplus count as {1}.
    /// </summary>
    private static string GetSelectedAmountDocumentsExceedMaxDocumentsPerExportWarningText(int maxNumber, int shouldBeRemovedNumber)
    {
        return string.Format("SELECTED_DOCUMENTS_EXCEED_MAX_AMOUNT_PER_EXPORT_WARNING_TEXT".Translate(), maxNumber, shouldBeRemovedNumber);
    }

    /// <summary>
    /// Shows a dialog with only a description set, taken from ExportDialogError.
    /// </summary>
    public static async Task ShowExportErrorDialog()
    {
        ICrossPlatformDialogService confirmBoxService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
        await confirmBoxService.Show(new ConfirmBoxTexts
        {
            Description = ExportDialogError
        });
    }

    public static async Task<bool> ValidateSharingSecureDocuments(SecureDocumentSelectingResultModel result)
    {
        // Lazy query, evaluated once by Any and again when the titles are joined.
        IEnumerable<SecureDocumentSimpleViewModel> lockedDocuments = result.Documents.Where(document => document.IsLocked);
        if (lockedDocuments.Any())
        {
            ICrossPlatformDialogService confirmBoxService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            // The dialog lists every locked document's title, separated by ", ", inside the
            // translated message; returning false tells the caller to stop the share.
            await confirmBoxService.Show(new ConfirmBoxTexts
            {
                Title = ErrorDialogTitle,
                CancelBtnTxt = CloseButtonText,
                Description = string.Format(CannotShareWithLockedDocumentsText, 
                    string.Join(", ", lockedDocuments.Select(document => document.Title)))
            });
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// The SecureDocumentOverview mode reads from the shareable-documents endpoint; every other
    /// mode uses the general one, with arguments from GenerateGetSecureDocumentArguments.
    /// </summary>
    private async Task<GetSecureDocumentsResult> LoadData()
    {
        GetSecureDocumentsArguments arguments = GenerateGetSecureDocumentArguments();

        return _selectingConfigArguments.SelectingMode is SecureDocumentSelectingMode.SecureDocumentOverview
            ? await DocumentServiceManager.GetShareableSecureDocuments(arguments)
            : await DocumentServiceManager.GetSecureDocuments(arguments);
    }

    /// <summary>
    /// Appends the next page and returns the result of GetListIndexesFromOriginalList for the new
    /// items. It returns an empty list when the lock is not granted or the page is empty.
    /// </summary>
    public async Task<List<int>> LoadMoreData()
    {
        if (!await _singleThreadQueue.CanContinueAndAwaitLock())
        {
            return new List<int>();
        }
        try
        {
            // Page is advanced before the request, because GenerateGetSecureDocumentArguments
            // derives the start index from it.
            Page++;
            GetSecureDocumentsResult result = await LoadData();
            // A null response counts as zero documents; the finally block still releases the lock.
            TotalCountDocuments = result?.TotalCount ?? 0;
           
            if (result?.Documents is { Count: > 0 })
            {
                IEnumerable<SecureDocumentSimpleViewModel> documents = PrepareDocuments(true, result.Documents);
                // The finally block below still runs after this return, notifying listeners and
                // releasing the lock.
                return this.Utils.GetListIndexesFromOriginalList(Documents, documents);
            }

            // An empty page ends paging, and Page steps back so it again names the last page that
            // actually returned data.
            ShouldLoadMore = false;
            Page--;
        }
        finally
        {
            NotificationMessagingCenter.NotifyNotificationListChanged(this, new NotificationMessagingCenter.NotificationChangeArguments(NotificationMessagingCenter.NotificationChangeType.Update, NotificationType.Irrelevant));
            _singleThreadQueue.Release();
        }
        
        return new List<int>();
    }

    /// <summary>
    /// Asks the server to drop the user's own sharings. Only after success does it delete the badge
    /// notifications tied to those documents.
    /// </summary>
    public async Task RemoveOwnSharings(IEnumerable<long> secureDocumentIds)
    {
        long[] documentIds = secureDocumentIds.ToArray();
        // The ids are materialized once because they are used both in the request and in the
        // notification match below.
        bool result = await DocumentServiceManager.RemoveOwnSharings(new RemoveSharingArguments(documentIds));

        if (result)
        {
            NotificationDocumentListViewModel documentVm = await NotificationDataManager.Instance.GetDocumentNotificationListViewModel();
            // A notification matches when its document id equals one of the given document ids.
            NotificationDocumentViewModel[] notificationsToUpdate = documentVm.SecureDocumentNotifications.ToList()
                .FindAll(document => documentIds?.Any(id => document.DocumentId == id) ?? false).ToArray();

            // Each delete parameter pairs the notification id with the institution profile id it
            // belongs to.
            DeleteNotificationParameter[] parametersToDelete = notificationsToUpdate
                ?.Select(document => new DeleteNotificationParameter(document.NotificationId, document.InstitutionProfileId)).ToArray();
            
            // Deletes badge-type notifications in the Documents area. An empty array is sent when
            // nothing matched.
            AulaServiceResponse<bool> response = await ServiceLocator.Current.GetInstance<NotificationServiceManager>().
                DeleteNotifications(parametersToDelete ?? Array.Empty<DeleteNotificationParameter>(), NotificationArea.Documents, NotificationType.Badge);
            
            // Listeners hear about the change only when the delete reports success; a failed
            // sharing removal skips the whole notification step.
            if (response.Data)
            {
                NotificationMessagingCenter.NotifyNotificationListChanged(this, new NotificationMessagingCenter.NotificationChangeArguments(NotificationMessagingCenter.NotificationChangeType.Update, NotificationType.Irrelevant));
            }
        }
    }

    public async Task TrackExportingSecureDocuments(IEnumerable<long> secureDocumentIds)
    {
        // A request id of zero or less means the export job was not created, so the presenter is
        // told it failed and no polling starts.
        long requestId = await DocumentServiceManager.CreateExportForMultipleSecureDocuments(new CreateExportForMultipleSecureDocumentsRequest(secureDocumentIds));
        if (requestId <= 0)
        {
            _presenter?.OnExportFail();
            return;
        }
        
        // A one-second start delay and one-second interval; each export call replaces the
        // property after stopping the previous job, so only the newest job can be stopped through
        // DisposeRefreshExportJobTaskScheduler.
        DisposeRefreshExportJobTaskScheduler();
        AulaTaskScheduler exportScheduler = new AulaTaskScheduler(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        RefreshExportJobTaskScheduler = exportScheduler;
        RefreshExportJobTaskScheduler.Start();

        // Each tick polls the job with the captured request id. A null reply, Failed or Completed
        // stops polling; Processing reports progress.
        RefreshExportJobTaskScheduler.RepeatEvent += async () =>
        {
            SecureDocumentExportDto exportJob = await DocumentServiceManager.TrackExportForMultipleSecureDocuments(new TrackExportForMultipleSecureDocumentsRequest(requestId));

            // The poll result may arrive after a Failed or Completed tick has already stopped and
            // cleared the scheduler, or after a newer export replaced it, so a late response is
            // dropped here and the presenter is not told twice.
            if (RefreshExportJobTaskScheduler != exportScheduler)
            {
                return;
            }

            // A null poll result is handled like a failure, stopping the poll and notifying the
            // presenter.
            if (exportJob == null)
            {
                DisposeRefreshExportJobTaskScheduler();
                _presenter?.OnExportFail();
                return;
            }
            
            switch (exportJob.Status)
            {
                case SecureDocumentExportStatus.Failed:
                    DisposeRefreshExportJobTaskScheduler();
                    _presenter?.OnExportFail();
                    break;
                case SecureDocumentExportStatus.Completed:
                    DisposeRefreshExportJobTaskScheduler();
                    _presenter?.OnExportSuccess(exportJob);
                    break;
                case SecureDocumentExportStatus.Processing:
                    // Progress arrives as a fraction and is scaled to a truncated percentage, e.g.
                    // 0.427 becomes 42. Statuses other than these three leave polling running
                    // without a report.
                    _presenter?.OnExportProgressChanged((int) (exportJob.Progress*100));
                    break;
            }
        };
    }
    
    /// <summary>
    /// Builds one page request from the selecting mode, the filters, the sort choice and Page. The
    /// concrete argument type depends on whether sharing targets are involved.
    /// </summary>
    private GetSecureDocumentsArguments GenerateGetSecureDocumentArguments()
    {
        GetSecureDocumentsArguments arguments;
        
        switch (_selectingConfigArguments.SelectingMode)
        {
            case SecureDocumentSelectingMode.SecureDocumentOverview:
            case SecureDocumentSelectingMode.RemoveAssociation:
                // Both SecureDocumentOverview and RemoveAssociation modes carry the target
                // institution profile ids; the other modes use the base argument type.
                arguments = new GetShareableSecureDocumentsArguments
                {
                    ShareToInstitutionProfileIds = _selectingConfigArguments.ShareToInstitutionProfileIds.ToArray(),
                };
                break;
            default:
                arguments = new GetSecureDocumentsArguments();
                break;
        }
        
        arguments.FilterInstitutionProfileIds = GetFilteringInstitutionProfileIds();
        arguments.FilterRegardingGroupIds = Filters.SelectedGroups.Select(x => x.Id).ToArray();
        arguments.FilterRegardingStudentIds = GetFilterRegardingStudentIds();

        // At most one category is sent: an empty list when none is chosen, otherwise just the
        // chosen one.
        arguments.FilterDocumentCategories = Filters.ChoosingCategory is null ? 
            new List<DocumentCategoryEnum>() : 
            new List<DocumentCategoryEnum>() { Filters.ChoosingCategory.Category};
        
        arguments.Sortings = new List<SortingModel>()
        {
            new SortingModel()
            {
                // Without a chosen sort type the order falls back to ascending.
                Field = Sorts.ChosenValue,
                Order = Sorts.ChosenSortType?.SortOrder ?? SortOrderEnum.Ascending
            }
        };
        // Pages are 50 items wide: Page 2 asks for items starting at index 100.
        arguments.Index = Page * 50;
        arguments.Limit = 50;
        // Restricting to internal documents sends Internal; otherwise the document type is left
        // null.
        arguments.DocumentType = _selectingConfigArguments.IsOnlyForInternalDocument? DocumentTypeEnum.Internal : null;
        arguments.FilterEditable = _selectingConfigArguments.OnlyCanEdit;
        
        // The status filter comes from the entry marked selected in PossibleFilters. If none is
        // marked, unread, locked and journaling filters are all off.
        DocumentFilter choosingFilter = Filters.PossibleFilters.FirstOrDefault(filter => filter.IsSelected);
        arguments.FilterUnread = choosingFilter?.Filter == DocumentFilterEnum.Unread;
        arguments.FilterLocked = choosingFilter?.Filter == DocumentFilterEnum.Locked;
        // Maps the publishing filters to journaling states: Published to Completed, PublishFailed
        // to Failed, PublishInProgress to InProgress, and anything else to null.
        arguments.FilterJournalingStatus = choosingFilter?.Filter == DocumentFilterEnum.Published ? JournalingStatusEnum.Completed
            : choosingFilter?.Filter == DocumentFilterEnum.PublishFailed ? JournalingStatusEnum.Failed
            : choosingFilter?.Filter == DocumentFilterEnum.PublishInProgress ? JournalingStatusEnum.InProgress : 
              null;

        return arguments;
    }

    /// <summary>
    /// A chosen institution-profile filter yields a one-item list. Without one, guardians send
    /// their generated profile ids and everyone else sends an empty list.
    /// </summary>
    private List<long> GetFilterRegardingStudentIds()
    {
        // With a non-null chosen profile this check passes, so its Id is always the sole entry.
        if (Filters.ChoosingInstProfile?.Id != null)
        {
            return new List<long>
            {
                Filters.ChoosingInstProfile.Id,
            };
        }

        if (!ProfileManager.Instance.IsGuardian())
        {
            return new List<long>();
        }
        
        return ProfileManager
            .Instance.GenerateInstProfileIds(true, true)
            .ToList();
    }

    /// <summary>
    /// The export mode limits results to institution profiles whose scope grants
    /// EXPORT_SECURE_FILES. Non-employees send all their institutions, and employees send generated
    /// profile ids.
    /// </summary>
    private long[] GetFilteringInstitutionProfileIds()
    {
        if (_selectingConfigArguments.SelectingMode == SecureDocumentSelectingMode.SecureDocumentExport)
        {
           return PermissionUtils.GetSelectedInstitutionScopes(PermissionEnum.EXPORT_SECURE_FILES)
               .Select(institution => institution.InstitutionProfileId).ToArray();
        }

        if (!ProfileManager.Instance.IsEmployee())
        {
            return ProfileManager.Instance.Profile.Institutions.Select(i => i.InstitutionProfileId).ToArray();
        }
        
        return ProfileManager
            .Instance.GenerateInstProfileIds(true, true)
            .ToArray();
    }

    /// <summary>
    /// Returns the label plus the selected count and total count as strings, e.g. 3 of 40 yields
    /// "3" and "40" for the view to bold.
    /// </summary>
    public (string OverviewText, string boldStrIn1st, string boldStrIn2nd) GetSelectedFilesTextAndBoldSubStrings(SecureDocumentSelectingResultModel selectingResultModel)
    {
        // A null selection model counts as zero selected documents.
        int numberOfSelectedDocuments = selectingResultModel?.Documents.Count ?? 0;
        // In Confirm association mode the label takes only the selected count. Otherwise it also
        // takes the total from the last response.
        return (SecureDocumentSimpleViewModel.AssociationMode.Value == AssociationModeEnum.Confirm
                ? SecureDocumentSelectingArguments.SelectedFromTotalDocumentsLabelText(numberOfSelectedDocuments)
                : SecureDocumentSelectingArguments.SelectedDocumentsLabelText(numberOfSelectedDocuments,
                    TotalCountDocuments), numberOfSelectedDocuments. ToString(), TotalCountDocuments.ToString());
    }
    
    /// <summary>
    /// Requires both that the page was not opened for selecting and that the user may create files.
    /// </summary>
    public bool AllowToCreate => !_hideCreateButtonInAnyCase &&
                                 SecureDocumentPermissionManager.Instance.CanCreateFiles();

    public static string FilterBtnText => "MESSAGE_TOOLBAR_FILTER".Translate().ToUpperFirstCharacter();

    public static string SortBtnText => "DOCUMENTS_SHARED_OVERVIEW_SORT".Translate().ToUpperFirstCharacter();

    public static string MoreBtnText => "DOCUMENTS_SHARED_OVERVIEW_MORE".Translate();
    public static string ACCESS_NEW_SECURE_NOTE_BTN_TXT => "ACCESS_CREATE_SECURE_NOTE".Translate();
    public static string ExportDialogTitle => "DOCUMENTS_SECURE_EXPORT_DIALOG_TITLE".Translate().ToUpper();
    public static string ExportDialogError => "DOCUMENTS_SECURE_EXPORT_DIALOG_ERROR".Translate();
    public static string ExportDialogMessage => "DOCUMENTS_SECURE_EXPORT_DIALOG_MESSAGE".Translate();
    public static string ExportDownloadBtnText => "DOCUMENTS_SECURE_EXPORT_DOWNLOAD_BUTTON".Translate().ToUpper();
    /// <summary>
    /// Joins the translated close text and the filter button text with a space.
    /// </summary>
    public static string ACCESS_CLOSE_FILTER_BTN_TXT => "ACCESS_CLOSE_BUTTON".Translate() + " " + FilterBtnText;
    public static string MultipleShareBtnText => "DOCUMENTS_SECURE_MULTIPLE_SHARE_BUTTON".Translate();

    public static string MultipleExportBtnText => "DOCUMENTS_SECURE_MULTIPLE_EXPORT_BUTTON".Translate();

    public static string MultipleRemoveAssociationBtnText => "DOCUMENTS_SECURE_MULTIPLE_REMOVE_ASSOCIATION_BUTTON".Translate();
    
    /// <summary>
    /// The sort label and the chosen sort's text are joined and lower-cased; a null sort leaves
    /// only the label and a trailing space.
    /// </summary>
    public static string GetSortButtonAccessibilityText(ISort sortData) => $"{SecureDocumentOverviewPageViewModel.SortBtnText} {sortData?.Text}".ToLower();
    
    public static string ChooseModeTitle => "DOCUMENTS_OVERVIEW_CHOOSE_MODE_TITLE".Translate();
    public static string NoDocumentText => "DOCUMENTS_OVERVIEW_NO_DOCUMENT_TEXT".Translate();
    public static string GuardianDescription => "DOCUMENTS_OVERVIEW_GUARDIAN_DESCRIPTION".Translate();

    /// <summary>
    /// Attaches each listed document's notifications by matching document id. It returns the
    /// indexes whose badge state changes, so only those rows need redrawing.
    /// </summary>
    public async Task<List<int>> BindNotification()
    {
        List<NotificationDocumentViewModel> documentNotifications = (await NotificationDataManager.Instance.GetDocumentNotificationListViewModel())
            .SecureDocumentNotifications.ToList();

        List<int> indexesToUpdate = new List<int>();
        
        for (int i = 0; i < Documents.Count; i++)
        {
            SecureDocumentSimpleViewModel document = Documents[i];
            List<NotificationDocumentViewModel> notifications = documentNotifications.Where(x => x.DocumentId == document.Id).ToList();
            // HasBadge is read before the new notifications are assigned, so an index is recorded
            // only when having notifications differs from the badge state before this call.
            if (notifications.Any() != document.HasBadge)
            {
                indexesToUpdate.Add(i);
            }
            document.Notifications = notifications;
        }

        return indexesToUpdate;
    }

    public void SetPresenter(ISecureDocumentOverviewPresenter presenter)
    {
        _presenter = presenter;
    }
    
    /// <summary>
    /// Stopping before nulling means a later TrackExportingSecureDocuments or the finalizer will
    /// not leave the old poll running.
    /// </summary>
    private void DisposeRefreshExportJobTaskScheduler()
    {
        RefreshExportJobTaskScheduler?.Stop();
        RefreshExportJobTaskScheduler = null;
    }
    
    private void DisposeRefreshDocumentOverviewTaskScheduler()
    {
        RefreshDocumentOverviewTaskScheduler?.Stop();
        RefreshDocumentOverviewTaskScheduler = null;
    }
    
    /// <summary>
    /// Keeps early export progress moving: up to 20 percent it adds a random step, and above 20 it
    /// passes the real value through.
    /// </summary>
    public int CalculateFakeSmoothingProgress(int currentProgress, int newProgress)
    {
        int maxProgressBeforeUsingRealProgress = 20;
        
        if (newProgress > maxProgressBeforeUsingRealProgress)
        {
            return newProgress;
        }
        
        int minValue = 1;
        int maxValue = 4;
        
        // Random.Next excludes its upper bound, so the step is 1 to 3; e.g. current 18 and real 5
        // gives at most 21, capped to 20.
        return Math.Min(currentProgress + new Random().Next(minValue, maxValue), maxProgressBeforeUsingRealProgress);
    }

    /// <summary>
    /// The finalizer stops both schedulers when the view model is collected.
    /// </summary>
    ~SecureDocumentOverviewPageViewModel()
    {
        DisposeRefreshExportJobTaskScheduler();
        DisposeRefreshDocumentOverviewTaskScheduler();
    }
}
