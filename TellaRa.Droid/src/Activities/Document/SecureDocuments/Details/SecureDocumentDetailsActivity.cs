/*
 * Shows one secure document on Android and lets the user act on it. The view model is handed over
 * through a static field by NewIntent, taken and cleared in OnCreate, then bound into the layout's
 * labels, attachment lists and action buttons. Action buttons run view-model handlers, start other
 * activities, or open a PDF export dialog that OnExportProgressChanged, OnExportSuccess and
 * OnExportFail later update. A document-change subscription marks the page stale, so OnResume
 * reloads the document off the main thread and rebinds it, or leaves the page when the reload
 * yields no internal document. Click handlers are attached in OnStart and detached in OnStop, and
 * the back handler and subscription are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AulaActionSheet;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Document.SecureDocuments.Form;
using TellaRa.Droid.Activities.Document.SecureDocuments.Overview;
using TellaRa.Droid.Activities.Document.SecureDocuments.Revision;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AndroidActionSheet;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.AulaTextWebView;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.CustomViews.LinkRenderingView;
using TellaRa.Droid.Plugins.SpecialTextHandler;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Document;
using TellaRa.Plugins.SpecialTextHandler;
using TellaRa.Plugins.TaskManagers;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Document.Edition;
using TellaRa.ViewModels.Document.SecureDocument.Details;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Document.SecureDocument.Revision;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;
using static TellaRa.Droid.CustomViews.Attachment.ViewAttachmentControl;
using static TellaRa.Utils.MessagingCenter.DocumentMessagingCenter;
using View = Android.Views.View;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Details;

[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard, Exported = false, Theme = "@style/AulaDetailsPageMaterialTheme")]
public class SecureDocumentDetailsActivity : AulaBaseAppCompatActivity, IViewAttachmentDelegate, InternalSecureDocumentDetailsPageViewInterface
{
    /// <summary>
    /// Static handoff slot for the view model. NewIntent writes it and OnCreate reads it and sets
    /// it back to null. If NewIntent is called twice before the activity is created, the later
    /// model replaces the earlier one.
    /// </summary>
    private static InternalSecureDocumentDetailsPageViewModel _singletonModel;
    /// <summary>
    /// The instance the page works with after OnCreate. Its ViewInterface points back at this
    /// activity, and every binding and handler below reads from it.
    /// </summary>
    private InternalSecureDocumentDetailsPageViewModel _documentDetailsVm;

    private ScrollView _contentScrollView;
    private TextView _documentTitleLbl;
    private TextView _documentCategoryLbl;
    private TextView _documentCategoryBoldLbl;

    private ViewGroup _documentCreatedLayout;
    private TextView _documentCreatedTitleLbl;
    private TextView _documentCreatedLbl;

    private ViewGroup _documentLastUpdatedLayout;
    private TextView _documentLastUpdatedTitleLbl;
    private TextView _documentLastUpdatedLbl;

    private ViewGroup _actionButtonsContainer;
    private ViewGroup _shareActionBtn;
    private ImageView _shareActionIcon;
    private TextView _shareActionLbl;
    private ViewGroup _viewRevisionActionBtn;
    private ImageView _viewRevisionActionIcon;
    private TextView _viewRevisionActionLbl;
    private ViewGroup _lockDocActionBtn;
    private ImageView _lockDocActionIcon;
    private ViewGroup _exportPdfActionBtn;
    private TextView _exportPdfActionLbl;
    private TextView _lockDocActionLbl;
    private ViewGroup _moreMenuActionBtn;
    private ImageView _moreMenuActionIcon;
    private TextView _moreMenuActionLbl;

    private ViewGroup _documentAssociatedChildrenLayout;
    private TextView _documentAssociatedChildrenLbl;

    private MediaThumbnailControl _documentMediaThumbnailDisplay;

    private ViewGroup _documentDescriptionLayout;
    private TextView _documentDescriptionTitleLbl;
    private AulaTextWebView _documentDescriptionContentLbl;

    private ViewAttachmentControl _viewAttachmentControl;

    private ViewGroup _documentShareWithLayout;
    private TextView _documentShareWithTitleLbl;
    private RecipientsGroupTextView _documentShareWithLbl;
    private RecyclerView _documentAttachmentRecycleView;

    private TextView _tvTitleToolbar;
    private Button _btEditToolbar;

    private AndroidX.AppCompat.Widget.Toolbar _toolbar;
    /// <summary>
    /// Set by OnDocumentSourceChanged and cleared in OnResume once a reload has been started.
    /// </summary>
    private bool _shouldRefresh;

    private ViewGroup _progressBar;

    private LinearLayout _extraInformationContainerView1;
    private LinearLayout _extraInformationContainerView2;

    private LinearLayout _documentTemplateLayout;
    private TextView _documentTempleateText;

    private LinkRenderingView _linkRenderingView;

    private SpecialTextController _specialTextPlugins;

    private ViewGroup _deleteActionBtn;
    private ImageView _deleteActionIcon;
    private TextView _deleteActionLbl;

    private long? _pdfRequestId;

    /// <summary>
    /// The intent carries no extras, because the model travels through _singletonModel. The caller
    /// should start the returned intent before calling NewIntent again.
    /// </summary>
    public static Intent NewIntent(Context context, InternalSecureDocumentDetailsPageViewModel model)
    {
        var intent = new Intent(context, typeof(SecureDocumentDetailsActivity));

        _singletonModel = model;

        return intent;
    }

    /// <summary>
    /// Set when the back button is pressed: true if either the details view model or its
    /// SecureDocumentSimpleViewModel reports itself dirty.
    /// </summary>
    public static bool IsDirty { get; set; }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // When the state is reported as destroyed, the method returns before the layout is
        // inflated. The handed-over model then stays in _singletonModel.
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
        {
            return;
        }

        SetContentView(Resource.Layout.activity_secure_document_details);

        // OnBackButtonPressed removes this callback before re-dispatching, so the second dispatch
        // reaches the default back behaviour instead of this handler again.
        _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
        OnBackPressedDispatcher.AddCallback(_backHandler);

        // The view model is taken before anything that reads _documentDetailsVm runs. Clearing the
        // static slot means the static field no longer holds a reference to it.
        _documentDetailsVm = _singletonModel;
        _documentDetailsVm.ViewInterface = this;
        _singletonModel = null;

        // Not awaited, because StartPDFGeneration is async void. Template generation therefore
        // continues while the rest of OnCreate binds the views.
        StartPDFGeneration();

        SetupPlugins();

        CreateToolbar();

        // Must run before SetStaticTexts and BindVmDataToControls, which write into the view
        // fields it fills.
        BindViews();

        SetStaticTexts();
        BindVmDataToControls();

        // Paired with Unsubscribe(this) in OnDestroy.
        SubscribeDocumentChange(this, OnDocumentSourceChanged);
    }

    private async void StartPDFGeneration()
    {
        // A Richdocument type is treated as a school session plan here. The same test in
        // BindVmDataToControls switches the layout to the template view.
        bool isFromSchoolSessionPlan = _documentDetailsVm.DetailsDto.DocumentTypeEnum == DocumentTypeEnum.Richdocument;

        if (isFromSchoolSessionPlan)
        {
            await _documentDetailsVm.StartPDFSecureDocumentTemplateGeneration();
        }
    }

    private void SetupPlugins()
    {
        // A copy-only controller, used by the long-click handler on the description.
        _specialTextPlugins = SpecialTextControllerFactory.CreateCopyOnly();
    }

    private async void OnDescriptionLongClicked(object sender, View.LongClickEventArgs e)
    {
        // The raw description HTML from the view model is passed on, not the text rendered in the
        // web view.
        string contentHtml = _documentDetailsVm.DescriptionString;

        await _specialTextPlugins.Handle(contentHtml, _documentDescriptionContentLbl);
    }

    /// <summary>
    /// Only Update events for this document's Id set the flag, so Delete events and other documents
    /// are ignored. The reload is deferred to OnResume, so a page sitting behind another activity
    /// reloads once, when it comes back to the foreground.
    /// </summary>
    private void OnDocumentSourceChanged(object sender, DocumentChangeArguments arguments)
    {
        if (arguments.DocumentId == _documentDetailsVm.DetailsDto.Id && arguments.Type == DocumentChangeType.Update)
        {
            _shouldRefresh = true;
        }
    }

    private void CreateToolbar()
    {
        _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        // The toolbar uses the blue1 colour and hides the default action-bar title, because the
        // custom title view inside it shows the text instead.
        _toolbar.SetBackgroundResource(Resource.Color.blue1);

        SetSupportActionBar(_toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);

        _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.tv_toolbar_title);
        _btEditToolbar = _toolbar.FindViewById<Button>(Resource.Id.bt_edit_toolbar);

        _btEditToolbar.Text = InternalSecureDocumentDetailsPageViewModel.ToolBarEditButtonText;
        _tvTitleToolbar.Text = InternalSecureDocumentDetailsPageViewModel.TitleDetailText;

        // The visible texts are reused as accessibility descriptions, and the title is announced
        // as a heading.
        _btEditToolbar.ContentDescription = InternalSecureDocumentDetailsPageViewModel.ToolBarEditButtonText;
        _tvTitleToolbar.ContentDescription = InternalSecureDocumentDetailsPageViewModel.TitleDetailText;

        _tvTitleToolbar.AccessibilityHeading = true;

        _btEditToolbar.Click += OnToolBarEditClicked;
    }

    private void OnToolBarEditClicked(object sender, EventArgs e)
    {
        // A spinner is shown while editability is checked. The DetailsDto is cast to
        // InternalSecureDocumentDetailsDto, and that cast throws if it holds another type. When
        // CheckIfEditable returns false, the spinner is hidden and nothing opens.
        _stressClickHelper.Run(async () =>
        {
            StartLoading();
            var editVm = new InternalDocumentEditionViewModel((InternalSecureDocumentDetailsDto)_documentDetailsVm.DetailsDto);

            if (!await editVm.CheckIfEditable())
            {
                StopLoading();
                return;
            }

            var intent = InternalSecureDocumentFormActivity.NewIntent(this, editVm);
            // Started for a result, so OnActivityResult can close this page when the form asks to
            // go back to the overview.
            StartActivityForResult(intent, InternalSecureDocumentFormActivity.FinishedEditingDocumentRequestCode);

            StopLoading();
        });
    }

    private void SetStaticTexts()
    {
        _documentCreatedTitleLbl.Text = InternalSecureDocumentDetailsPageViewModel.CreatedByTitleText;
        _documentLastUpdatedTitleLbl.Text = InternalSecureDocumentDetailsPageViewModel.UpdatedByTitleText;
        _documentShareWithTitleLbl.Text = InternalSecureDocumentDetailsPageViewModel.ShareWithTitleText;
        _documentDescriptionTitleLbl.Text = InternalSecureDocumentDetailsPageViewModel.DescriptionTitleText;

        _shareActionLbl.Text = SecureDocumentSimpleViewModel.ShareWithButtonText;
        _viewRevisionActionLbl.Text = SecureDocumentSimpleViewModel.ViewRevisionText;
        _exportPdfActionLbl.Text = SecureDocumentSimpleViewModel.ExportPdfText;
        _moreMenuActionLbl.Text = InternalSecureDocumentDetailsPageViewModel.MoreMenuActionText;
        _deleteActionLbl.Text = SecureDocumentSimpleViewModel.DeleteText;
    }

    /// <summary>
    /// Called from OnCreate and, on the main thread, after RefreshPage replaces the data. It
    /// rewrites visibilities and texts from the view model each time, so it can be rerun. A null
    /// view model leaves the views untouched.
    /// </summary>
    private void BindVmDataToControls()
    {
        if (_documentDetailsVm == null)
        {
            return;
        }

        // The edit button is shown only when editing is allowed and the page is not in guardian
        // read-only mode. Richdocuments hide it again further down.
        _btEditToolbar.Visibility = _documentDetailsVm.AllowToEdit && !_documentDetailsVm.IsGuardianReadOnlyMode ? ViewStates.Visible : ViewStates.Gone;

        _documentTitleLbl.Text = _documentDetailsVm.TitleString;

        // The same description string goes both to the web view and to the link-rendering view.
        _documentDescriptionContentLbl.SetContent(_documentDetailsVm.DescriptionString);
        _linkRenderingView.SetContent(_documentDetailsVm.DescriptionString);

        _documentDescriptionLayout.Visibility = _documentDetailsVm.AllowToShowDescription ? ViewStates.Visible : ViewStates.Gone;

        _documentMediaThumbnailDisplay.SetupData(_documentDetailsVm.AttachmentsWithOnlyMediaFiles, _documentDetailsVm.AllowToEdit, false, _documentDetailsVm.ShouldOnlyAllowToDownloadMedias);
        _viewAttachmentControl.SetupData(_documentDetailsVm.AttachmentsWithoutMediaFiles);

        RefreshShownActions();

        _documentAssociatedChildrenLayout.Visibility = _documentDetailsVm.AllowToShowAssociatedChildren  ? ViewStates.Visible : ViewStates.Gone;

        // The label is the association title, a space, and the profile string. It is set even when
        // its layout is hidden.
        _documentAssociatedChildrenLbl.Text = InternalSecureDocumentDetailsPageViewModel.AssociationTitleText + " " + _documentDetailsVm.AssociationProfileString;

        // In guardian read-only mode both extra-information containers are hidden, and the
        // category, created, updated and shared-with values are not rewritten.
        if (_documentDetailsVm.IsGuardianReadOnlyMode)
        {
            _extraInformationContainerView1.Visibility = ViewStates.Gone;
            _extraInformationContainerView2.Visibility = ViewStates.Gone;
        }
        else
        {
            _extraInformationContainerView1.Visibility = ViewStates.Visible;
            _extraInformationContainerView2.Visibility = ViewStates.Visible;
            _documentCategoryLbl.Text = _documentDetailsVm.CategoryString;

            // The creator and the date are joined by a single space, for example "A" and "1 Jan"
            // give "A 1 Jan".
            _documentCreatedLbl.Text = _documentDetailsVm.CreatedByString + " " + _documentDetailsVm.CreatedDateString;

            _documentLastUpdatedLayout.Visibility = _documentDetailsVm.AllowToShowUpdatedLayout ? ViewStates.Visible : ViewStates.Gone;
            _documentLastUpdatedLbl.Text = _documentDetailsVm.UpdatedByText;

            _documentShareWithLbl.Setup(_documentDetailsVm.SharedWithInstitutionProfilesDisplayViewModel);
        }

        _documentTempleateText.Text = _documentDetailsVm.PDFTemplateName;

        // Screen readers hear the accessibility prefix, a space, and then the template name.
        _documentTempleateText.ContentDescription = _documentDetailsVm.AccessibilityPDFTemplate + " " + _documentTempleateText.Text;

        var isFromSchoolSessionPlan = _documentDetailsVm.DetailsDto.DocumentTypeEnum == DocumentTypeEnum.Richdocument;

        // For Richdocuments the description and edit button are hidden and the template row is
        // shown. The category moves to the bold label, and the normal label shows the template
        // title, or is hidden when that title is null or empty. For other types the template
        // layout keeps its layout default.
        if (isFromSchoolSessionPlan)
        {
            _documentDescriptionLayout.Visibility = ViewStates.Gone;
            _documentDescriptionContentLbl.Visibility = ViewStates.Gone;
            _btEditToolbar.Visibility = ViewStates.Gone;
            _documentTempleateText.Visibility = ViewStates.Visible;
            _documentTemplateLayout.Visibility = ViewStates.Visible;
            _documentCategoryBoldLbl.Text = _documentDetailsVm.CategoryString;
            _documentCategoryLbl.Text = _documentDetailsVm.DocumentTemplateTitle;
            _documentCategoryLbl.Visibility = string.IsNullOrEmpty(_documentDetailsVm.DocumentTemplateTitle) ? ViewStates.Gone : ViewStates.Visible;
        }
        _documentCategoryBoldLbl.Visibility = isFromSchoolSessionPlan ? ViewStates.Visible : ViewStates.Gone;
    }

    /// <summary>
    /// Public so it can be called again after a lock or share change. The lock label switches
    /// between unlock and lock text according to IsLocked.
    /// </summary>
    public void RefreshShownActions()
    {
        _lockDocActionLbl.Text = _documentDetailsVm.DetailsDto.IsLocked
            ? SecureDocumentSimpleViewModel.UnLockDocumentText
            : SecureDocumentSimpleViewModel.LockDocumentText;

        // Each button is visible only when its action is in the returned array. With [Share,
        // More], exactly those two buttons show, and the container shows because Length is 2. An
        // empty array hides the whole container.
        var actions = _documentDetailsVm.GetShownActions();
        _shareActionBtn.Visibility = actions.Contains(OverviewSecureDocumentActionEnum.Share) ? ViewStates.Visible : ViewStates.Gone;
        _viewRevisionActionBtn.Visibility = actions.Contains(OverviewSecureDocumentActionEnum.ViewRevision) ? ViewStates.Visible : ViewStates.Gone;
        _lockDocActionBtn.Visibility = actions.Contains(OverviewSecureDocumentActionEnum.UpdateLockStatus) ? ViewStates.Visible : ViewStates.Gone;
        _exportPdfActionBtn.Visibility = actions.Contains(OverviewSecureDocumentActionEnum.ExportPdf) ? ViewStates.Visible : ViewStates.Gone;
        _deleteActionBtn.Visibility = actions.Contains(OverviewSecureDocumentActionEnum.Delete) ? ViewStates.Visible : ViewStates.Gone;
        _moreMenuActionBtn.Visibility = actions.Contains(OverviewSecureDocumentActionEnum.More) ? ViewStates.Visible : ViewStates.Gone;

        _actionButtonsContainer.Visibility = actions.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
    }

    /// <summary>
    /// Called from OnStart and undone by UnregisterEvents in OnStop. Each start therefore adds each
    /// handler once, and handlers do not pile up across stop/start cycles.
    /// </summary>
    private void RegisterEvents()
    {
        _shareActionBtn.Click += OnShareBtnClick;
        _viewRevisionActionBtn.Click += OnViewRevisionBtnClick;
        _lockDocActionBtn.Click += OnLockDocBtnClick;
        _exportPdfActionBtn.Click += OnExportPdfBtnClick;
        _moreMenuActionBtn.Click += OnMoreMenuBtnClick;
        _deleteActionBtn.Click += OnDeleteActionClicked;
        _documentTemplateLayout.Click += OnTemplateClicked;
    }

    private async void OnDeleteActionClicked(object sender, EventArgs e)
    {
        // The confirmation message is built from the title currently shown in the label.
        var confirmDialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();

        bool isConfirmed = await confirmDialogService.Show(new()
        {
            Title = "WARNING".Translate(),
            Description = SecureDocumentSimpleViewModel.DeleteSecureFileMessage(_documentTitleLbl.Text),
            CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
        });

        if (isConfirmed)
        {
            // A null or false result keeps the page open.
            bool? isSuccessful = await SecureDocumentSimpleViewModel.SoftDeleteDocument(_documentDetailsVm.DetailsDto.Id);

            if (isSuccessful.GetValueOrDefault())
            {
                // The Delete change is broadcast for other listeners. OnDocumentSourceChanged
                // ignores Delete, so this page does not schedule its own reload before finishing.
                NotifyDocumentListChanged(this, new DocumentChangeArguments(_documentDetailsVm.DetailsDto.Id, DocumentChangeType.Delete));
                Finish();
            }
        }
    }

    private void OnMoreMenuBtnClick(object sender, EventArgs e)
    {
        // Each entry's text comes from GetTextForAction. Tapping an entry routes through
        // OnDocumentActionClicked with a null sender, and the sheet is anchored at the tapped
        // view.
        AndroidActionSheet.ShowActionSheet(_documentDetailsVm.GetActionsInMoreMenu()
                                                                    .Select(action => new ActionSheetItem(_documentDetailsVm.SecureDocumentSimpleViewModel.GetTextForAction(action),
                                                                                                          () => OnDocumentActionClicked(action, null))).ToArray(),
                                           sender as View);
    }

    /// <summary>
    /// Maps an action to the same handler its button uses, passing the sender unchanged. Values not
    /// listed do nothing. RemoveAssociation has no button of its own, so it is reached only through
    /// this switch.
    /// </summary>
    private void OnDocumentActionClicked(OverviewSecureDocumentActionEnum @enum, View sender)
    {
        switch (@enum)
        {
            case OverviewSecureDocumentActionEnum.UpdateLockStatus:
                OnLockDocBtnClick(sender, EventArgs.Empty);
                break;
            case OverviewSecureDocumentActionEnum.Share:
                OnShareBtnClick(sender, EventArgs.Empty);
                break;
            case OverviewSecureDocumentActionEnum.ViewRevision:
                OnViewRevisionBtnClick(sender, EventArgs.Empty);
                break;
            case OverviewSecureDocumentActionEnum.ExportPdf:
                OnExportPdfBtnClick(sender, EventArgs.Empty);
                break;
            case OverviewSecureDocumentActionEnum.Delete:
                OnDeleteActionClicked(sender, EventArgs.Empty);
                break;
            case OverviewSecureDocumentActionEnum.More:
                OnMoreMenuBtnClick(sender, EventArgs.Empty);
                break;
            case OverviewSecureDocumentActionEnum.RemoveAssociation:
                OnRemoveAssociationBtnClick(sender, EventArgs.Empty);
                break;
        }
    }

    /// <summary>
    /// Created with a 500 ms TimeSpan and used only by the PDF export click.
    /// </summary>
    private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new(TimeSpan.FromMilliseconds(500));

    private void OnExportPdfBtnClick(object sender, EventArgs empty)
    {
        // The first delegate builds and shows the dialog. The second awaits
        // TrackExportingSecureDocuments.
        _singleTaskExecutionManager.RunTask(async (CancellationToken token) =>
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                #region showing custom dialog

                // Only one dialog reference is kept. It stays set until DismissExportDialog clears
                // it.
                _exportDialog = new CustomDialog(this, new()
                                                       {
                                                           CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                                                           Description  = SecureDocumentOverviewPageViewModel.ExportDialogMessage,
                                                           OKBtnTxt     = SecureDocumentOverviewPageViewModel.ExportDownloadBtnText,
                                                           Title        = SecureDocumentOverviewPageViewModel.ExportDialogTitle
                                                       });

                // Cancelling dismisses the dialog and also stops and clears the view model's
                // export refresh scheduler.
                _exportDialog.OnCancel += (_, _) =>
                                          {
                                              DismissExportDialog();
                                          };

                _exportDialog.Show();
                // The confirm button stays disabled, with the progress bar shown, until
                // OnExportSuccess enables it.
                _exportDialog.ConfirmBtn.Enabled    = false;
                _exportDialog.ProgressBar.Visibility = ViewStates.Visible;

                #endregion
            });
        }, async (token) =>
        {
            await _documentDetailsVm.TrackExportingSecureDocuments();
        });
    }

    private void OnLockDocBtnClick(object sender, EventArgs e)
    {
        // The view model's handler performs the lock toggle. The label text only changes when
        // RefreshShownActions runs again.
        _stressClickHelper.Run(_documentDetailsVm.LockDocHandler);
    }

    private void OnViewRevisionBtnClick(object sender, EventArgs e)
    {
        // Not routed through the stress-click helper. Each tap builds a new revision view model
        // from the current DetailsDto.
        StartActivity(SecureDocumentViewRevisionActivity.NewIntent(this, new DocumentRevisionPageViewModel(_documentDetailsVm.DetailsDto)));
    }

    private void OnShareBtnClick(object sender, EventArgs e)
    {
        _stressClickHelper.Run(_documentDetailsVm.ShareHandler);
    }

    private void OnRemoveAssociationBtnClick(View sender, EventArgs empty)
    {
        // Reached only from the more menu, through the RemoveAssociation action.
        _stressClickHelper.Run(_documentDetailsVm.RemoveSharings);
    }

    private void OnTemplateClicked(object sender, EventArgs e)
    {
        // The URL is read at tap time. A null or empty URL returns before the spinner is shown.
        var urlForPDF = _documentDetailsVm.PDFTemplateUrl;
        _stressClickHelper.Run(async () =>
        {
            if (string.IsNullOrEmpty(urlForPDF))
            {
                return;
            }

            // The spinner covers the whole await and is hidden once OpenCorrespondingIntent
            // completes.
            _progressBar.Visibility = ViewStates.Visible;

            string nameForPdf = _documentDetailsVm.PDFTemplateName;
            await TellaRa.Droid.Utils.Document.DocumentHelper.OpenCorrespondingIntent(this, urlForPDF, nameForPdf);
            
            _progressBar.Visibility = ViewStates.Gone;
        });
    }

    public void GoToSecureDocumentShareWith(InternalSecureDocumentDetailsDto internalSecureDocumentDetailsDto)
    {
        // Opens the share form with a new sharing view model wrapping the given details object.
        StartActivity(SecureDocumentShareWithFormActivity.NewIntent(this, new SecureDocumentSharingViewModel(internalSecureDocumentDetailsDto)));
    }

    /// <summary>
    /// Holds the pending result of GoToSecureDocumentRemoveAssociations. OnActivityResult completes
    /// it and then sets it to null.
    /// </summary>
    private TaskCompletionSource<bool> _taskCompletionSource;
    /// <summary>
    /// Built from the same selecting arguments as the selection activity. OnActivityResult uses it
    /// to remove this document's own sharings.
    /// </summary>
    private SecureDocumentOverviewPageViewModel                _pageViewModel;

    /// <summary>
    /// A null document gives an already completed task, and nothing opens. An exception while
    /// building or starting the selection becomes a faulted task. Otherwise the returned task
    /// finishes only when the selection activity reports back through OnActivityResult.
    /// </summary>
    public Task GoToSecureDocumentRemoveAssociations(SecureDocumentSimpleViewModel document)
    {
        try
        {
            if (document is null)
            {
                return Task.CompletedTask;
            }

            _taskCompletionSource = new TaskCompletionSource<bool>();

            // Remove-association mode, with only this document preselected and only editable
            // documents allowed.
            var arguments = new SecureDocumentSelectingArguments
                            {
                                              OnlyCanEdit        = true,
                                              SelectingMode = SecureDocumentSelectingMode.RemoveAssociation,
                                              SelectedDocuments  = [document],
                            };

            var activityDelegate = new SecureDocumentsOverviewSelectModeActivityDelegate(arguments);

            var intent = SecureDocumentsOverviewSelectModeActivity.NewIntent(this, activityDelegate, false, SecureDocumentSelectingArguments.RemoveAssociationTitle);

            _pageViewModel = new SecureDocumentOverviewPageViewModel(arguments);

            StartActivityForResult(intent, InternalSecureDocumentFormActivity.FinishedRemoveAssociationRequestCode);
        }
        catch (Exception e)
        {
            return Task.FromException(e);
        }

        return _taskCompletionSource.Task;
    }

    /// <summary>
    /// Looks up every view by id in activity_secure_document_details. The description web view gets
    /// a light gray background and the long-click handler. The attachment control wraps the
    /// recycler view with this activity as its delegate.
    /// </summary>
    private void BindViews()
    {
        _contentScrollView = FindViewById<ScrollView>(Resource.Id.details_content_scrollview);

        _documentTitleLbl = FindViewById<TextView>(Resource.Id.document_details_title_lbl);

        _documentCategoryLbl     = FindViewById<TextView>(Resource.Id.document_details_category_lbl);
        _documentCategoryBoldLbl = FindViewById<TextView>(Resource.Id.document_details_category_bold_lbl);

        _documentCreatedLayout  = FindViewById<ViewGroup>(Resource.Id.document_details_created_layout);
        _documentCreatedTitleLbl = FindViewById<TextView>(Resource.Id.document_details_created_title_lbl);
        _documentCreatedLbl     = FindViewById<TextView>(Resource.Id.document_details_created_lbl);

        _documentLastUpdatedLayout  = FindViewById<ViewGroup>(Resource.Id.document_details_updated_layout);
        _documentLastUpdatedTitleLbl = FindViewById<TextView>(Resource.Id.document_details_updated_title_lbl);
        _documentLastUpdatedLbl     = FindViewById<TextView>(Resource.Id.document_details_updated_lbl);

        _actionButtonsContainer = FindViewById<ViewGroup>(Resource.Id.document_details_actions_container);

        _shareActionBtn     = FindViewById<ViewGroup>(Resource.Id.document_details_share_action_btn);
        _shareActionIcon    = FindViewById<ImageView>(Resource.Id.document_details_share_action_icon);
        _shareActionLbl     = FindViewById<TextView>(Resource.Id.document_details_share_action_lbl);
        _viewRevisionActionBtn  = FindViewById<ViewGroup>(Resource.Id.document_details_revision_action_btn);
        _viewRevisionActionIcon = FindViewById<ImageView>(Resource.Id.document_details_revision_action_icon);
        _viewRevisionActionLbl  = FindViewById<TextView>(Resource.Id.document_details_revision_action_lbl);

        _lockDocActionBtn  = FindViewById<ViewGroup>(Resource.Id.document_details_lock_action_btn);
        _lockDocActionIcon = FindViewById<ImageView>(Resource.Id.document_details_lock_action_icon);
        _lockDocActionLbl  = FindViewById<TextView>(Resource.Id.document_details_lock_action_lbl);

        _exportPdfActionBtn = FindViewById<ViewGroup>(Resource.Id.document_details_export_pdf_action_btn);
        _exportPdfActionLbl = FindViewById<TextView>(Resource.Id.document_details_export_pdf_action_lbl);

        _deleteActionBtn   = FindViewById<ViewGroup>(Resource.Id.document_details_delete_action_btn);
        _deleteActionIcon  = FindViewById<ImageView>(Resource.Id.document_details_delete_action_icon);
        _deleteActionLbl   = FindViewById<TextView>(Resource.Id.document_details_delete_action_lbl);

        _moreMenuActionBtn  = FindViewById<ViewGroup>(Resource.Id.document_details_more_menu_action_btn);
        _moreMenuActionIcon = FindViewById<ImageView>(Resource.Id.document_details_more_menu_action_icon);
        _moreMenuActionLbl  = FindViewById<TextView>(Resource.Id.document_details_more_menu_action_lbl);

        _documentAssociatedChildrenLayout = FindViewById<ViewGroup>(Resource.Id.document_details_associated_children_layout);
        _documentAssociatedChildrenLbl    = FindViewById<TextView>(Resource.Id.document_details_associated_children_lbl);

        _documentShareWithLayout  = FindViewById<ViewGroup>(Resource.Id.document_details_share_with_layout);
        _documentShareWithTitleLbl = FindViewById<TextView>(Resource.Id.document_details_share_with_title_lbl);
        _documentShareWithLbl     = FindViewById<RecipientsGroupTextView>(Resource.Id.document_details_share_with_lbl);
        _documentAttachmentRecycleView = FindViewById<RecyclerView>(Resource.Id.activity_document_attachment_recyclerView);

        _documentMediaThumbnailDisplay = FindViewById<MediaThumbnailControl>(Resource.Id.document_details_media_thumbnail_display);
        _linkRenderingView = FindViewById<LinkRenderingView>(Resource.Id.layout_link_rendering_view);

        _documentDescriptionLayout      = FindViewById<ViewGroup>(Resource.Id.document_details_description_layout);
        _documentDescriptionTitleLbl    = FindViewById<TextView>(Resource.Id.document_details_description_title_lbl);
        _documentDescriptionContentLbl  = FindViewById<AulaTextWebView>(Resource.Id.document_details_description_content_lbl);

        _documentDescriptionContentLbl.SetWebBackgroundColor(new Color(
         ContextCompat.GetColor(this, Resource.Color.light_gray)));

        _documentDescriptionContentLbl.LongClick += OnDescriptionLongClicked;

        _viewAttachmentControl = new ViewAttachmentControl(this, this);
        _viewAttachmentControl.SetupRecycleView(_documentAttachmentRecycleView);

        _progressBar    = FindViewById<ViewGroup>(Resource.Id.progress_bar_container);
        _extraInformationContainerView1 = FindViewById<LinearLayout>(Resource.Id.document_details_extra_info_container_view_1);
        _extraInformationContainerView2 = FindViewById<LinearLayout>(Resource.Id.document_details_extra_info_container_view_2);
        _documentTemplateLayout = FindViewById<LinearLayout>(Resource.Id.document_details_template_layout);
        _documentTempleateText = FindViewById<TextView>(Resource.Id.document_details_template_lbl);
    }

    /// <summary>
    /// Marshalled to the main thread, so background code such as RefreshPage can call it.
    /// </summary>
    public void StartLoading()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
                                           {
                                               _progressBar.Visibility = ViewStates.Visible;
                                           });
    }

    /// <summary>
    /// Main-thread counterpart of StartLoading.
    /// </summary>
    public void StopLoading()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
                                           {
                                               _progressBar.Visibility = ViewStates.Gone;
                                           });
    }

    protected override void OnResume()
    {
        base.OnResume();

        // RefreshPage returns right after queuing its background task, so the flag is cleared
        // while the reload may still be running.
        if (_shouldRefresh)
        {
            RefreshPage();
            _shouldRefresh = false;
        }
    }

    protected override void OnStart()
    {
        // Handlers are attached on every start, to match their removal in OnStop.
        base.OnStart();
        RegisterEvents();
    }

    public void RefreshPage()
    {
        // Runs off the main thread. The spinner is shown only if it is not already visible. The
        // finally block hides it again whether the fetch succeeds, falls back or throws.
        Task.Run(async () =>
                 {
                     try
                     {
                         ThreadingUtils.ExecuteOnMainThread(() =>
                                                            {
                                                                if (_progressBar?.IsVisible() == false)
                                                                {
                                                                    StartLoading();
                                                                }
                                                            });

                         // The document is fetched again by its current Id and document type.
                         var document = await SecureDocumentOverviewPageViewModel.GetDocumentDetailsDto(_documentDetailsVm.DetailsDto.Id, _documentDetailsVm.DetailsDto.DocumentTypeEnum);

                         if (document is InternalSecureDocumentDetailsDto document1)
                         {
                             _documentDetailsVm.DetailsDto            = document1;
                             // Rebuilt from the new details, so action texts and dirty checks read
                             // the fresh data.
                             _documentDetailsVm.SecureDocumentSimpleViewModel = new SecureDocumentSimpleViewModel(_documentDetailsVm.DetailsDto);

                             ThreadingUtils.ExecuteOnMainThread(BindVmDataToControls);
                         }
                         else
                         {
                             // For a null result or any other details type, the page closes. The
                             // back handler is removed first, so the dispatched back press skips
                             // OnBackButtonPressed and leaves IsDirty unchanged.
                             _backHandler?.Remove();

                             Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(OnBackPressedDispatcher.OnBackPressed);
                         }
                     }
                     finally
                     {
                         ThreadingUtils.ExecuteOnMainThread(StopLoading);
                     }
                 });
    }

    /// <summary>
    /// Created by each export click and set to null by DismissExportDialog.
    /// </summary>
    private CustomDialog _exportDialog;

    public void OnExportSuccess(SecureDocumentExportDto exportDto)
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            // The confirm handler is bound to this exportDto. Tapping confirm dismisses the dialog
            // and opens the download.
            _exportDialog.ProgressBar.SetProgress(101, true);
            _exportDialog.ConfirmBtn.Enabled =  true;
            _exportDialog.OnConfirm          += (_, _) => OnDownloadButtonClicked(_exportDialog.ConfirmBtn, exportDto);
        });
    }

    /// <summary>
    /// Shared by the edit, lock, share, remove-association and template handlers.
    /// </summary>
    private readonly HandlingStressClickHelper _stressClickHelper = new();

    private void OnDownloadButtonClicked(Button exportDialogConfirmBtn, SecureDocumentExportDto exportDto)
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            // Dismissing first also stops the export refresh scheduler before the file view opens.
            DismissExportDialog();

            // Opens FileViewActivity for a batch of one file. It uses the standard download path,
            // an empty string, a null argument, and the export's file name and URL.
            var intent = FileViewActivity.NewIntent(
                                                    new
                                                    DownloadFileBatchActivityArguments(this, FileViewActivity.GetDownloadPath(), string.Empty, null,
                                                                               new DownloadFileActivityArguments(exportDto.FileName,
                                                                                                                 exportDto.FileUrl)));

            StartActivity(intent);
        });
    }

    public void OnExportFail()
    {
        // The dialog is dismissed before the error dialog is awaited, so the two are never shown
        // together.
        ThreadingUtils.ExecuteOnMainThread(async () =>
                                           {
                                               DismissExportDialog();
                                               await SecureDocumentOverviewPageViewModel.ShowExportErrorDialog();
                                           });
    }

    /// <summary>
    /// Can run more than once: Dismiss is null-conditional and the field is then set to null. It
    /// also stops and drops the view model's RefreshExportJobTaskScheduler. Cancel, download,
    /// failure and an aborted progress update all call it.
    /// </summary>
    private void DismissExportDialog()
    {
        _exportDialog?.Dismiss();
        _exportDialog = null;

        _documentDetailsVm.RefreshExportJobTaskScheduler?.Stop();

        if (_documentDetailsVm?.RefreshExportJobTaskScheduler != null)
        {
            _documentDetailsVm.RefreshExportJobTaskScheduler = null;
        }
    }

    public void OnExportProgressChanged(int progress)
    {
        // When CheckIfShouldContinue rejects this activity, the dialog and scheduler are shut down
        // and no progress is drawn.
        if(!ServiceOperationUtils.CheckIfShouldContinue(this))
        {
            DismissExportDialog();
            return;
        }

        ThreadingUtils.ExecuteOnMainThread(() =>
                                           {
                                               // The bar is set to the value
                                               // CalculateFakeSmoothingProgress derives from the
                                               // bar's current progress and the reported progress,
                                               // not directly to the reported value.
                                               var realProgress = _documentDetailsVm.CalculateFakeSmoothingProgress(_exportDialog.ProgressBar.Progress, progress);

                                               _exportDialog.ProgressBar.SetProgress(realProgress, true);
                                           });
    }

    protected override void OnStop()
    {
        base.OnStop();
        // Counterpart of RegisterEvents in OnStart.
        UnregisterEvents();
    }

    protected override void OnDestroy()
    {
        // Null-conditional, because OnCreate may return before creating the handler.
        _backHandler?.Remove();

        Unsubscribe(this);
        base.OnDestroy();
    }

    private void UnregisterEvents()
    {
        _shareActionBtn.Click -= OnShareBtnClick;
        _viewRevisionActionBtn.Click -= OnViewRevisionBtnClick;
        _lockDocActionBtn.Click -= OnLockDocBtnClick;
        _exportPdfActionBtn.Click -= OnExportPdfBtnClick;
        _moreMenuActionBtn.Click -= OnMoreMenuBtnClick;
        _deleteActionBtn.Click -= OnDeleteActionClicked;
        _documentTemplateLayout.Click  -= OnTemplateClicked;
    }

    protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
        // After an edit, the page closes only when the form returns Ok together with a true
        // GoToDocumentsOverview extra. Missing data or a missing extra keeps the page open.
        if (resultCode == Result.Ok && requestCode == InternalSecureDocumentFormActivity.FinishedEditingDocumentRequestCode)
        {
            if (data?.GetBooleanExtra("GoToDocumentsOverview", false) ?? false)
            {
                Finish();
            }
        }

        if (requestCode == InternalSecureDocumentFormActivity.FinishedRemoveAssociationRequestCode)
        {
            if (resultCode == Result.Ok)
            {
                try
                {
                    // Removes this document's own sharings through the overview view model built
                    // in GoToSecureDocumentRemoveAssociations.
                    await _pageViewModel.RemoveOwnSharings([_documentDetailsVm.DetailsDto.Id]);
                }
                catch (Exception e)
                {
                    // When removal throws, the exception is set first, the later TrySetResult then
                    // does nothing, and the awaiting task ends faulted.
                    _taskCompletionSource?.SetException(e);
                }
                finally
                {
                    _taskCompletionSource?.TrySetResult(true);
                    _taskCompletionSource = null;
                }
            }
            else
            {
                // Any non-Ok result from the selection activity completes the pending task with
                // false.
                _taskCompletionSource?.SetResult(false);
                _taskCompletionSource = null;
            }
        }
    }

    public void OnPDFTemplateSuccess()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            // Only the visible template name is updated here.
            _documentTempleateText.Text = _documentDetailsVm.PDFTemplateName;
        });
    }

    public void OnBackButtonPressed()
    {
        // Dirty if either the details view model or its simple view model reports a change.
        // Null-conditional access treats a missing model as not dirty.
        IsDirty = _documentDetailsVm?.CheckModelIsDirty() == true ||
                  _documentDetailsVm?.SecureDocumentSimpleViewModel?.CheckModelIsDirty() == true;

        // The handler is removed before re-dispatching, so the press falls through to the
        // activity's default back behaviour instead of returning here.
        _backHandler?.Remove();

        OnBackPressedDispatcher.OnBackPressed();
    }

    /// <summary>
    /// Created in OnCreate and removed in OnBackButtonPressed, in RefreshPage's close fallback and
    /// in OnDestroy.
    /// </summary>
    private BackButtonPressedHandler _backHandler;
}
