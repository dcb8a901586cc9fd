/*
 * Runs the screen for writing a new message, a reply or a draft, and sends it or saves it as a
 * draft. The form's view model arrives through a static field set by NewIntent. OnCreate looks up
 * the views, wires the recipient, author, sensitive-switch and attachment controls, and then loads
 * thread data into them. Before sending or saving a draft, the current control values are copied
 * back into the view model. After a successful send the draft is deleted. Depending on device size
 * and the force flag, the new thread is either returned to the caller or opened in its own screen.
 * Leaving, by back or by pause, saves or discards the draft according to the _saveDraft flag.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Configuration;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.CustomViews.RichEditor.File.Models;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Messages.MessageThread;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews.AulaSwitch;
using TellaRa.Droid.CustomViews.AulaTextView;
using TellaRa.Droid.CustomViews.AulaTextWebView;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.CustomViews.Editor;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Plugins.ProcessingDelegate;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Utils.Messages;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Views.LoadingOverlay;
using TellaRa.Enums.Messages;
using TellaRa.Extensions;
using TellaRa.Interfaces;
using TellaRa.Models.MessageThreads;
using TellaRa.Services.Models.Messages;
using TellaRa.Services.Singleton;
using TellaRa.SQLiteData.Interfaces;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.MessageThreads;
using CommonServiceLocator;
using I18NPortable;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.Droid.Activities.CreateMessage;

[Android.App.Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize, Theme = "@style/AulaFormLightBackgroundAppCompatTheme", Exported = false)]
public class CreateMessageActivity : AulaBaseAppCompatActivity, IMustSelectInstitutionCodeForFilter
{
    /// <summary>
    /// Static, so one helper guards the send button across all instances of this screen and absorbs
    /// rapid repeated taps.
    /// </summary>
    private static readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

    private ISQLiteMessageThreadDraftManager _dbThreadManager;
    private TooltipButton _multipleThreadsHelpTooltip;
    private TooltipButton _sensitiveThreadHelpTooltip;

    private TextView _recipientsLabel;
    private TextView _BCCRecipientsLabel;
    private AndroidX.AppCompat.Widget.Toolbar _toolbar;
    private TextView _tvTitleSubject;
    private TextView _tvRespondToMessageTitle;
    private TextView _tvTitleMessage;
    private AulaTextView _etSubject;
    private AulaTextWebView _tvRespondToMessage;
    private ImageView _btSend;
    private ImageView _BCCImage;
    private RecyclerView _mediaResults;
    private AutoCompleteControlEditor _recipientsAutoCompleteListTextView;
    private RecyclerView _recipientResultTable;
    private AutoCompleteControlEditor _BCCRecipientsAutoCompleteListTextView;
    private RecyclerView _BCCRecipientResultTable;
    private LinearLayout _addMoreRecipientsContainer;
    private TextView _addMoreRecipientsTextView;
    private AutoCompleteControlEditor _addMoreRecipientsAutoCompleteListTextView;
    private RecyclerView _addMoreRecipientsResultRecyclerView;
    private AulaSwitch _sensitiveSwitch;
    private TextView _sensitiveTv;
    private ViewGroup _BCCView;
    private AndroidAulaEditor _androidAulaEditor;
    private RecyclerView _attachmentTableResults;
    private AndroidAulaAttachmentFeature _androidAulaAttachmentFeature;
    private LoadingOverlay _progressBar;
    private ViewGroup _loadingDataLayout;
    private LinearLayout _tvRespondToMessagePadding;
    private TextView _toolbarTitle;
    private bool _isLarge;
    private ViewGroup _authorLayout;
    private AulaSelectionEditor _authorEditor;
    private TextView _authorTextView;
    private AndroidAulaDocumentSelectionFeaturePlugin _documentPickerPlugin;
    private MessageFormViewModel _messageFormViewModel;
    /// <summary>
    /// Both static fields are one-shot handoffs from the launching code. ParseDataFromStart moves
    /// them into instance state and clears them.
    /// </summary>
    private static MessageFolderViewModel _messageFolderViewModelStatic;
    private static MessageFormViewModel _messageFormViewModelStatic;
    public Context Context { get; private set; }
    private bool _forceNavigateToMessage;

    /// <summary>
    /// Passes the view model through a static field, not through the intent's extras, so only the
    /// force flag travels in the Intent. Calling NewIntent twice before the activity starts
    /// replaces the first view model with the second.
    /// </summary>
    public static Intent NewIntent(Context context, MessageFormViewModel messageViewModel, bool forceNavigateToMessage = false)
    {
        var intent = new Intent(context, typeof(CreateMessageActivity));
        _messageFormViewModelStatic = messageViewModel;
        intent.PutExtra("_forceNavigateToMessage", forceNavigateToMessage);
        return intent;
    }

    /// <summary>
    /// Must run before any setup that reads _messageFormViewModel. Clearing the static fields
    /// afterwards keeps a later launch from reusing this instance's view model.
    /// </summary>
    private void ParseDataFromStart()
    {
        _isLarge = DeviceManager.Instance.IsTablet;

        _forceNavigateToMessage = Intent.GetBooleanExtra("_forceNavigateToMessage", false);

        _messageFormViewModel = _messageFormViewModelStatic;
        _messageFormViewModelStatic = null;
        _dbThreadManager = ServiceLocator.Current.GetInstance<ISQLiteMessageThreadDraftManager>();

        // A folder view model that is waiting in its static handoff replaces the form's own
        // FolderViewModel. GoToNewMessage later reads its CurrentFolder and mailbox owner.
        if (_messageFolderViewModelStatic != null)
        {
            _messageFormViewModel.FolderViewModel = _messageFolderViewModelStatic;
            _messageFolderViewModelStatic = null;
        }
    }

    private BackButtonPressedHandler _backHandler;
    private bool _isPressingBack = false;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // When the base reports the app state as destroyed, no layout or field is set up. _toolbar
        // then stays null, and OnPause and OnDestroy check for that before using any view.
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
        SetContentView(Resource.Layout.create_message_layout);

        // Back presses go through the dispatcher callback, so system back and the toolbar home
        // button (see OnOptionsItemSelected) both end in OnBackButtonPressed.
        _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
        OnBackPressedDispatcher.AddCallback(_backHandler);


        // The order matters. CreateView must find the views before texts and recipients are set,
        // and CreateToolbar must assign _toolbarTitle before BindViewModelToControl writes the
        // page title.
        ParseDataFromStart();
        CreateView();
        SetupTexts();
        SetupRecipients();
        SetupValidationSubscription();
        CreateToolbar();
        // The send click runs through the shared stress-click helper, so a burst of taps does not
        // start several send requests.
        _btSend.Click += (s, e) => _stressClickHelper.Run(() => OnClickSendMessage(s, e));
        FetchThreadInfoIfNeededAndBindToControl(_messageFormViewModel);
        SetupEventHandlers();
    }
    protected override void OnDestroy()
    {
        _backHandler?.Remove();
        // _toolbar is null when OnCreate returned early, so no handlers were attached.
        if (_toolbar != null)
            UnsetEventHandlers();
        base.OnDestroy();
    }

    /// <summary>
    /// An async void method, started from OnCreate without awaiting. The loading overlay is shown
    /// while thread info is fetched and bound, and the finally block hides it even when binding
    /// throws.
    /// </summary>
    private async void FetchThreadInfoIfNeededAndBindToControl(MessageFormViewModel messageFormViewModel)
    {
        try
        {
            StartLoading();
            if (!await _messageFormViewModel.FetchMessageInfoIfNeeded())
            {
                Finish();
            }
            await BindViewModelToControl(_messageFormViewModel);
        }
        finally
        {
            StopLoading();
        }
    }

    private void StopLoading()
    {
        // Both loading toggles post to the main thread, so they can be called from continuations
        // that are not on the UI thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _loadingDataLayout.SetVisibility(false);
        });
    }

    private void StartLoading()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _loadingDataLayout.SetVisibility(true);
        });
    }

    /// <summary>
    /// Loads folder naming before building the author list, since the possible authors come from
    /// the view model after that load. The current author is preselected with false as the second
    /// argument. The picker stays hidden unless the view model asks for it.
    /// </summary>
    private async Task SetupAuthor()
    {
        try
        {
            StartLoading();
            await _messageFormViewModel.LoadFolderNaming();
            _authorEditor.SetSelectItemShouldHaveWhiteBackground(true);
            _authorEditor.SetSource(_messageFormViewModel.CreateListOfPossibleAuthorsFromViewModel());
            _authorEditor.SetSelectedItemAsync(_messageFormViewModel.Author, false);
            _authorLayout.Visibility = _messageFormViewModel.ShouldShowAuthorPicker ? ViewStates.Visible : ViewStates.Gone;
        }
        finally
        {
            StopLoading();
        }
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        // The home arrow is routed through the back dispatcher, so it takes the same draft-saving
        // path as the system back button.
        if (item.ItemId == Android.Resource.Id.Home)
        {
            OnBackPressedDispatcher.OnBackPressed();
        }
        return base.OnOptionsItemSelected(item);

    }

    private void CreateView()
    {
        _progressBar = FindViewById<LoadingOverlay>(Resource.Id.progressIndicator);
        _loadingDataLayout = FindViewById<ViewGroup>(Resource.Id.loadingDataLayout);
        _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.activity_toolbar);
        _tvRespondToMessageTitle = FindViewById<TextView>(Resource.Id.tvRespondToMessageTitle);
        _tvTitleSubject = FindViewById<TextView>(Resource.Id.tvTitleSubject);
        _tvTitleMessage = FindViewById<TextView>(Resource.Id.tvTitleMessage);
        _tvRespondToMessage = FindViewById<AulaTextWebView>(Resource.Id.tvRespondToMessage);
        _tvRespondToMessage.SetFontSize(12);
        _tvRespondToMessage.RemoveDefaultPadding = true;
        _tvRespondToMessagePadding = FindViewById<LinearLayout>(Resource.Id.tvRespondToMessagePadding);
        // The quoted reply is framed with 8 dp above and below and 6 dp on each side. The padding
        // container takes the web view's inner background color so the frame blends with the
        // content.
        var topPadding = MeasureUnitUtils.ConvertDpToPixels(8);
        var sidePadding = MeasureUnitUtils.ConvertDpToPixels(6);
        SetWebViewPaddingAndBackgroundColor(_tvRespondToMessage.InnerBackgroundColor, sidePadding, topPadding, sidePadding, topPadding);
        _etSubject = FindViewById<AulaTextView>(Resource.Id.etSubject);
        // The subject field gets sentence capitalisation, autocorrect and autocomplete flags, with
        // no base input class set here.
        _etSubject.InputType = Android.Text.InputTypes.TextFlagCapSentences | Android.Text.InputTypes.TextFlagAutoCorrect | Android.Text.InputTypes.TextFlagAutoComplete;
        _btSend = FindViewById<ImageView>(Resource.Id.btSend);
        _sensitiveSwitch = FindViewById<AulaSwitch>(Resource.Id.sensitiveSwitch);
        _sensitiveTv = FindViewById<TextView>(Resource.Id.sensitive_tv);
        _BCCView = FindViewById<ViewGroup>(Resource.Id.BCCView);
        _multipleThreadsHelpTooltip = FindViewById<TooltipButton>(Resource.Id.BCCInfoButton);
        _sensitiveThreadHelpTooltip = FindViewById<TooltipButton>(Resource.Id.sensitiveInfoButton);
        _recipientsLabel = FindViewById<TextView>(Resource.Id.labelRecipients);
        _recipientsAutoCompleteListTextView = FindViewById<AutoCompleteControlEditor>(Resource.Id.SearchRecipientTextView);
        _recipientResultTable = FindViewById<RecyclerView>(Resource.Id.searchRecipientResultTable);
        _BCCImage = FindViewById<ImageView>(Resource.Id.imageBCC);
        _BCCRecipientsLabel = FindViewById<TextView>(Resource.Id.labelBCCRecipients);
        _BCCRecipientsAutoCompleteListTextView = FindViewById<AutoCompleteControlEditor>(Resource.Id.SearchBCCRecipientTextView);
        _BCCRecipientResultTable = FindViewById<RecyclerView>(Resource.Id.searchBCCRecipientResultTable);
        _addMoreRecipientsContainer = FindViewById<LinearLayout>(Resource.Id.add_more_recipients_container);
        _addMoreRecipientsTextView = FindViewById<TextView>(Resource.Id.label_add_more_recipients);
        _addMoreRecipientsAutoCompleteListTextView = FindViewById<AutoCompleteControlEditor>(Resource.Id.SearchMoreRecipientTextView);
        _addMoreRecipientsResultRecyclerView = FindViewById<RecyclerView>(Resource.Id.searchMoreRecipientResultTable);
        _authorLayout = FindViewById<ViewGroup>(Resource.Id.viewAuthor);
        _authorEditor = FindViewById<AulaSelectionEditor>(Resource.Id.editorAuthor);
        _authorTextView = FindViewById<TextView>(Resource.Id.author_tv);
        _androidAulaEditor = FindViewById<AndroidAulaEditor>(Resource.Id.editorMainEditor);
        _attachmentTableResults = FindViewById<RecyclerView>(Resource.Id.search_result_recyclerview);
        _mediaResults = FindViewById<RecyclerView>(Resource.Id.list_addImages);
        // The send button's icon is set in code, after lookup, rather than taken from the layout.
        _btSend?.SetImageDrawable(ContextCompat.GetDrawable(this, Resource.Drawable.ic_chevron_right_white));
    }
    private void SetWebViewPaddingAndBackgroundColor(Android.Graphics.Color color, int left, int top, int right, int bottom)
    {
        _tvRespondToMessagePadding?.SetPadding(left, top, right, bottom);
        _tvRespondToMessagePadding?.SetBackgroundColor(color);
    }
    /// <summary>
    /// Builds a new attachment feature on every call, replacing the previous one. It runs both
    /// during the first bind and on each author change, so the picker options match the selected
    /// author's institution.
    /// </summary>
    private void SetupAulaEditor()
    {
        _androidAulaAttachmentFeature = new AndroidAulaAttachmentFeature(this, "");
        // The secure-document picker is attached only when the profile may import documents.
        // Picking a document forces the sensitive switch on through
        // OnFinishedPickingSecureDocHandler.
        if (PermissionManager.Instance.CanImportDocument())
        {
            _documentPickerPlugin = new AndroidAulaDocumentSelectionFeaturePlugin(this);
            _documentPickerPlugin.OnFinishedPickingSecureDocHandler += OnFinishedPickingSecureDocHandler;
            _documentPickerPlugin.SecureDocumentSelectingArguments = new SecureDocumentSelectingArguments
            {
                IsMultiple = true,
                IsOnlyForInternalDocument = false,
                SelectingMode = Enums.Document.SecureDocumentSelectingMode.Attachment,
                IsFromMessageModule = true
            };
            _documentPickerPlugin.DocumentAttachmentSharingDelegate = _messageFormViewModel;
            _androidAulaAttachmentFeature.SetUpDocumentPicker(_documentPickerPlugin);
        }
        if (_authorEditor?.SelectedItem is MessageAuthorViewModel messageAuthor)
        {
            _androidAulaAttachmentFeature.SetInstitutionCodeForTagging(messageAuthor.InstitutionCode);
            // Each cloud provider missing from the institution's allowed list removes its related
            // picker options. For example, a list holding only OneDrive removes MediaLibrary and
            // Mediehuset. An empty list removes all four options, because All is true on an empty
            // sequence.
            var attachmentTags = Services.Singleton.PermissionManager.Instance.AllowedToUseCloudStorageProvidersForAttachmentsInInstitution(messageAuthor.InstitutionCode);
            if (attachmentTags.All(permission => permission != Enums.CloudStorageIntegration.CloudStorageService.Mediehuset))
            {
                _androidAulaAttachmentFeature.AddOptionsToFilterOut(new[] { Enums.AulaFilePickerEnum.MediaLibrary, Enums.AulaFilePickerEnum.Mediehuset });
            }
            if (attachmentTags.All(permission => permission != Enums.CloudStorageIntegration.CloudStorageService.OneDrive))
            {
                _androidAulaAttachmentFeature.AddOptionsToFilterOut(new[] { Enums.AulaFilePickerEnum.OneDrive, Enums.AulaFilePickerEnum.Teams });
            }
        }
        _androidAulaAttachmentFeature.SetupSelectionLists(_attachmentTableResults, _mediaResults);
        _androidAulaEditor.SetFeatures(
            new List<IAndroidAulaEditorFeature>
            {
                _androidAulaAttachmentFeature
            });
    }
    /// <summary>
    /// Every subscription here has a matching removal in UnsetEventHandlers, so a handler added in
    /// one must also be removed in the other. One handler serves the selection changes of all three
    /// recipient controls.
    /// </summary>
    private void SetupEventHandlers()
    {
        _recipientsAutoCompleteListTextView.OnSelectionResultChanged += OnSelectionResultChanged;
        _BCCRecipientsAutoCompleteListTextView.OnSelectionResultChanged += OnSelectionResultChanged;
        _addMoreRecipientsAutoCompleteListTextView.OnSelectionResultChanged += OnSelectionResultChanged;

        _recipientsAutoCompleteListTextView.OnClearSelectionList += OnClearRecipientsSelectionList;
        _BCCRecipientsAutoCompleteListTextView.OnClearSelectionList += OnClearBCCRecipientsSelectionList;
        _addMoreRecipientsAutoCompleteListTextView.OnClearSelectionList += OnClearAdditionalRecipientsSelectionList;

        _authorEditor.OnSelectedItemChange += OnAuthorChanged;
        _sensitiveSwitch.CheckedChange += OnSensitiveSwitchChanged;

        _BCCImage.Click += OnBBCClicked;
        _BCCRecipientsLabel.Click += OnBBCClicked;
    }
    private void UnsetEventHandlers()
    {
        _recipientsAutoCompleteListTextView.OnSelectionResultChanged -= OnSelectionResultChanged;
        _BCCRecipientsAutoCompleteListTextView.OnSelectionResultChanged -= OnSelectionResultChanged;
        _addMoreRecipientsAutoCompleteListTextView.OnSelectionResultChanged -= OnSelectionResultChanged;

        _recipientsAutoCompleteListTextView.OnClearSelectionList -= OnClearRecipientsSelectionList;
        _BCCRecipientsAutoCompleteListTextView.OnClearSelectionList -= OnClearBCCRecipientsSelectionList;
        _addMoreRecipientsAutoCompleteListTextView.OnClearSelectionList -= OnClearAdditionalRecipientsSelectionList;

        _authorEditor.OnSelectedItemChange -= OnAuthorChanged;
        _sensitiveSwitch.CheckedChange -= OnSensitiveSwitchChanged;

        _BCCImage.Click -= OnBBCClicked;
        _BCCRecipientsLabel.Click -= OnBBCClicked;
    }
    /// <summary>
    /// Reveals the BCC input that SetupBCCFields hid behind the add-BCC image and label. The image
    /// is hidden so the reveal happens once.
    /// </summary>
    private void OnBBCClicked(object sender, EventArgs e)
    {
        _BCCImage.Visibility = ViewStates.Gone;
        _BCCRecipientsLabel.Text = MessageFormViewModel.BCCText;
        _BCCRecipientsAutoCompleteListTextView.Visibility = ViewStates.Visible;
        _BCCRecipientResultTable.Visibility = ViewStates.Visible;
    }
    private void OnSensitiveSwitchChanged(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs checkedChangeEventArgs)
    {
        // Attachments are copied into the view model before ShouldBlockRemoveSensitive is read. If
        // unchecking is blocked, the switch is set back on without re-entering this handler, which
        // avoids a loop.
        BindAttachmentToViewModel();
        if (!checkedChangeEventArgs.IsChecked && _messageFormViewModel.ShouldBlockRemoveSensitive)
        {
            _sensitiveSwitch.SetCheckedWithoutInvokingCheckedChangedHandler(true, OnSensitiveSwitchChanged);
        }
    }
    /// <summary>
    /// Each control gets its own search page view model, so To, BCC and additional recipients keep
    /// separate search and selection state. Calling this again after an author change rebuilds all
    /// three controls with fresh view models.
    /// </summary>
    private void SetupRecipients()
    {
        var recipientList = _messageFormViewModel.GetSearchRecipientPageViewModel();
        var BCCList = _messageFormViewModel.GetSearchRecipientPageViewModel();
        var additionalList = _messageFormViewModel.GetSearchRecipientPageViewModel();

        _recipientsAutoCompleteListTextView.SetupControl(recipientList, new SearchRecipientAutoCompleteControlSelectionDelegate(recipientList), _recipientResultTable, new SearchRecipientAutoCompleteControlResultTableDelegate(this));
        _BCCRecipientsAutoCompleteListTextView.SetupControl(BCCList, new SearchRecipientAutoCompleteControlSelectionDelegate(BCCList), _BCCRecipientResultTable, new SearchRecipientAutoCompleteControlResultTableDelegate(this));
        _addMoreRecipientsAutoCompleteListTextView.SetupControl(additionalList, new SearchRecipientAutoCompleteControlSelectionDelegate(additionalList), _addMoreRecipientsResultRecyclerView, new SearchRecipientAutoCompleteControlResultTableDelegate(this));
    }

    /// <summary>
    /// Assumes the selected item is a MessageAuthorViewModel; a null author would throw on
    /// InstitutionCode. The old institution is compared before Institution is overwritten, because
    /// the reset dialog depends on the change.
    /// </summary>
    private Task OnAuthorChanged(ISelection selectedItem)
    {
        var author = _authorEditor.SelectedItem as MessageAuthorViewModel;
        var institution = _messageFormViewModel.GetInstitution(author.InstitutionCode);
        SetupAulaEditor();
        // Changing to a different institution clears To and BCC only when the view model says to,
        // and then shows its warning dialog. Additional recipients are left as they are.
        if (!institution.Equals(_messageFormViewModel.Institution) && _messageFormViewModel.CheckIfShouldResetRecipients())
        {
            _messageFormViewModel.Recipients.Clear();
            _messageFormViewModel.BCCRecipients.Clear();
            _recipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.Recipients);
            _BCCRecipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.BCCRecipients);
            var textToShow = _messageFormViewModel.ShowInstitutionAndPrivateWarning();
            new CustomDialog(this, textToShow.Title, textToShow.Description, textToShow.OKBtnTxt).Show();
        }

        _messageFormViewModel.Institution = institution;

        // A second reset, with no dialog, for new threads where the common-inbox author belongs to
        // a different institution than the current one.
        if (!_messageFormViewModel.IsReplyThread && author.IsCommonInbox && _messageFormViewModel.CheckIfCommonInboxHasDifferentInstitution(author.InstitutionCode))
        {
            _messageFormViewModel.Recipients.Clear();
            _messageFormViewModel.BCCRecipients.Clear();
            _recipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.Recipients);
            _BCCRecipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.BCCRecipients);
        }
        SetupRecipients();

        // Author is assigned last, after Institution and the recipient controls have been updated
        // for the new choice.
        _messageFormViewModel.Author = author;
        return Task.CompletedTask;
    }

    private void SetupValidationSubscription()
    {
        // Links each validation key of the view model to the control that shows its error. The
        // controls below are then given the layouts that display the messages.
        _messageFormViewModel.ControlValidationManager.SubscribeValidation(_recipientsAutoCompleteListTextView, "AnyRecipients");
        _messageFormViewModel.ControlValidationManager.SubscribeValidation(_recipientsAutoCompleteListTextView, "AnyBCCRecipients");
        _messageFormViewModel.ControlValidationManager.SubscribeValidation(_etSubject, "Subject");
        _messageFormViewModel.ControlValidationManager.SubscribeValidation(_androidAulaEditor, "Text");
        _messageFormViewModel.ControlValidationManager.SubscribeValidation(_androidAulaEditor, "TextWilLBeSentToBe");

        _recipientsAutoCompleteListTextView.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.recipientValidationLayout));
        _etSubject.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.subjectValidationLayout));
        _androidAulaEditor.SetupValidation(FindViewById<AulaValidationErrorTextLayout>(Resource.Id.messageValidationLayout));
    }

    /// <summary>
    /// Ignores the changed list it receives and saves the full current selection of all three
    /// controls. Attachments are bound first, so the view model is up to date when the saves run.
    /// </summary>
    private async Task OnSelectionResultChanged(IEnumerable<IControlWithText> controlWithTexts)
    {
        BindAttachmentToViewModel();
        await _messageFormViewModel.SaveRecipient(_recipientsAutoCompleteListTextView.GetSelectedData().OfType<ISearchRecipientCellData>().ToList());
        await _messageFormViewModel.SaveBCCRecipient(_BCCRecipientsAutoCompleteListTextView.GetSelectedData().OfType<ISearchRecipientCellData>().ToList());
        await _messageFormViewModel.SaveAdditionalRecipients(_addMoreRecipientsAutoCompleteListTextView.GetSelectedData().OfType<ISearchRecipientCellData>().ToList());
    }

    #region CreateMessage handlers

    /// <summary>
    /// Each clear handler empties the view model's list and then pushes that empty list back into
    /// its control, so the two stay in step.
    /// </summary>
    private void OnClearRecipientsSelectionList(object sender, EventArgs e)
    {
        _messageFormViewModel.Recipients.Clear();
        _recipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.Recipients);
    }
    private void OnClearBCCRecipientsSelectionList(object sender, EventArgs e)
    {
        _messageFormViewModel.BCCRecipients.Clear();
        _BCCRecipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.BCCRecipients);
    }
    private void OnClearAdditionalRecipientsSelectionList(object sender, EventArgs e)
    {
        _messageFormViewModel.AdditionalRecipients.Clear();
        _addMoreRecipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.AdditionalRecipients);
    }

    /// <summary>
    /// Marking the thread sensitive here skips OnSensitiveSwitchChanged, so the block-removal check
    /// does not run at this point.
    /// </summary>
    private async void OnFinishedPickingSecureDocHandler()
    {
        _sensitiveSwitch.SetCheckedWithoutInvokingCheckedChangedHandler(true, OnSensitiveSwitchChanged);
    }

    #endregion

    #region SetupTextAndImages
    private void SetupTexts()
    {
        _tvTitleSubject.Text = "MESSAGE_LABEL_SUBJECT".Translate();
        _etSubject.Hint = MessageFormViewModel.TitlePlaceHolder;
        _etSubject.SetHintTextColor(Platform.AppContext.Resources.GetColor(Resource.Color.aula_medium_gray));
        _recipientsLabel.SetAllCaps(true);
        _recipientsLabel.Text = "MESSAGE_LABEL_TO".Translate();
        _recipientsAutoCompleteListTextView.Hint = MessageFormViewModel.RecipientPlaceHolder;
        _addMoreRecipientsTextView.Text = MessageFormViewModel.AddMoreRecipientsLabelText;
        _addMoreRecipientsAutoCompleteListTextView.Hint = MessageFormViewModel.RecipientPlaceHolder;
        _tvTitleMessage.Text = "MESSAGE_CONTENT".Translate();
        _androidAulaEditor.EditText.Hint = MessageFormViewModel.MessagePlaceHolder;
        _androidAulaEditor.EditText.SetHintTextColor(Platform.AppContext.Resources.GetColor(Resource.Color.aula_medium_gray));
        _tvTitleSubject.SetAllCaps(true);
        _authorTextView.Text = MessageFormViewModel.AuthorText;
        // Falls back to an empty content description if the view model is missing.
        _btSend.ContentDescription = _messageFormViewModel?.AccessSendButtonText ?? string.Empty;
        _sensitiveTv.Text = "MESSAGE_CREATE_SENSITIVE".Translate();
        _sensitiveSwitch.ContentDescription = _sensitiveTv.Text;

        _authorEditor.PageTitle = MessageFormViewModel.AuthorText;
    }
    /// <summary>
    /// The quoted message is shown as plain text with its HTML stripped. When
    /// ShouldShowMessageToReplyTo is false, the reply views keep whatever visibility the layout
    /// gives them.
    /// </summary>
    private void InitRespondToMessage()
    {
        if (_messageFormViewModel.ShouldShowMessageToReplyTo)
        {
            _tvRespondToMessageTitle?.SetVisibility(true);
            _tvRespondToMessage?.SetVisibility(true);
            _tvRespondToMessagePadding?.SetVisibility(true);
            _tvRespondToMessage?.SetContent(_messageFormViewModel.MessageToReply.DisplayText.StripHtml());
        }
    }
    #endregion

    private void CreateToolbar()
    {
        // The toolbar's own title is turned off; the page title goes into the custom _toolbarTitle
        // view found here.
        SetSupportActionBar(_toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);
        _toolbarTitle = _toolbar.FindViewById<TextView>(Resource.Id.activity_toolbar_title);
    }
    private void OnErrorGettingGroup(object sender, string message)
    {
        _progressBar.Visibility = ViewStates.Gone;
    }

    private async void OnClickSendMessage(object sender, EventArgs e)
    {
        // Without write permission, a blocking-communication dialog is shown and nothing is sent.
        if (!PermissionManager.Instance.CanWriteMessage())
        {
            BlockingCommunicationHelper.CreateBlockingCommunicationCustomDialogForMessage(this, null, "MESSAGE_BLOCK_COMMUNICATION_BODY".Translate()).Show();
        }
        else
        {
            await CreateNewMessageThread();
        }
    }

    /// <summary>
    /// Copies subject, text, attachments, the sensitive flag, and the To and BCC selections into
    /// the view model. Recipients become new lists filtered to ISearchRecipientCellData, replacing
    /// the previous lists.
    /// </summary>
    private void BindDataViewModel()
    {
        _messageFormViewModel.Subject = _etSubject.Text;
        _messageFormViewModel.Text = _androidAulaEditor.EditText.Text;
        BindAttachmentToViewModel();
        _messageFormViewModel.IsSensitive = _sensitiveSwitch.Checked;
        _messageFormViewModel.Recipients = _recipientsAutoCompleteListTextView.GetSelectedData().OfType<ISearchRecipientCellData>().ToList();
        _messageFormViewModel.BCCRecipients = _BCCRecipientsAutoCompleteListTextView.GetSelectedData().OfType<ISearchRecipientCellData>().ToList();
    }

    public void BindAttachmentToViewModel()
    {
        // A missing attachment result leaves both UploadFiles and Attachments null.
        var result = _androidAulaAttachmentFeature.Attachments;
        _messageFormViewModel.UploadFiles = result?.ToBeUploadedAttachments;
        _messageFormViewModel.Attachments = result?.ExistingAttachments;
    }

    /// <summary>
    /// The progress overlay is passed to the processing delegate as well as toggled here, and the
    /// finally block always hides it. If CheckIfShouldContinue returns false after the request, the
    /// response is not handled.
    /// </summary>
    public async Task CreateNewMessageThread()
    {
        try
        {
            BindDataViewModel();
            _progressBar.SetVisibility(true);
            var newThreadResponse = await _messageFormViewModel.TrySendRequest(new AndroidCommonProcessingDelegate(_progressBar));
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }

            HandleNewThreadResponse(newThreadResponse);
        }
        finally
        {
            _progressBar.SetVisibility(false);
        }
    }
    /// <summary>
    /// A null response counts as a failure. On failure, the three controls are refilled from the
    /// view model's lists, so they show what the view model holds after the attempt.
    /// </summary>
    private async void HandleNewThreadResponse(CreateThreadServiceResult newThreadResponse)
    {
        if (newThreadResponse?.Success ?? false)
        {
            await GoToNewMessage(newThreadResponse);
        }
        else
        {
            _recipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.Recipients);
            _BCCRecipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.BCCRecipients);
            _addMoreRecipientsAutoCompleteListTextView.SetSelectedData(_messageFormViewModel.AdditionalRecipients);
        }
    }
    /// <summary>
    /// The draft is deleted and _saveDraft is cleared first, so the OnPause triggered by Finish
    /// does not save the draft again.
    /// </summary>
    private async Task GoToNewMessage(CreateThreadServiceResult createThreadResponse)
    {
        DeleteCurrentDraft();
        _saveDraft = false;

        if (!createThreadResponse.ThreadId.HasValue)
        {
            Finish();
            return;
        }
        var newThread = await _messageFormViewModel.GetThreadById(createThreadResponse.ThreadId.Value);
        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            return;

        AndroidKeyboardUtils.HideKeyboard(this);

        // A missing thread, or a sensitive thread when the form may not choose sensitivity, just
        // closes the screen without navigating.
        if (newThread == null || (newThread.Sensitive && !_messageFormViewModel.AllowToChooseSensitive))
        {
            Finish();
            return;
        }

        // On tablets, unless navigation is forced, the new thread is handed back as the activity
        // result instead of being opened. It is serialized as JSON with TypeNameHandling.Auto
        // under extra key "12", and its CurrentFolder is set from the folder view model first.
        if (_isLarge && !_forceNavigateToMessage)
        {
            newThread.CurrentFolder = _messageFormViewModel.FolderViewModel.CurrentFolder;
            var i = new Intent(this, typeof(MainActivity));
            i.PutExtra("12", JsonConvert.SerializeObject(newThread, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
            SetResult(Android.App.Result.Ok, i);
            Finish();
        }
        else
        {
            // On phones, or when forced, the thread opens in MessageThreadActivity with the
            // current folder and the inbox mailbox owner, and this screen closes.
            var inboxViewModel = new ThreadSubscriptionInfoViewModel(newThread, _messageFormViewModel.FolderViewModel.CurrentFolder)
            {
                MailBoxOwner = _messageFormViewModel.FolderViewModel.MailboxOwnerForInbox
            };

            var intent = MessageThreadActivity.NewIntent(this, inboxViewModel);
            this.StartActivity(intent);
            Finish();
        }
    }

    /// <summary>
    /// While true, OnPause saves a draft in the background. Every explicit exit path (send, save,
    /// discard, empty page) clears it before Finish so that pause does not save again.
    /// </summary>
    bool _saveDraft = true;
    /// <summary>
    /// With no existing draft, an empty page closes without saving. A filled page asks whether to
    /// save, then either saves or deletes and closes. An existing draft is always saved silently
    /// before closing.
    /// </summary>
    public async void OnBackButtonPressed()
    {
        _isPressingBack = true;

        if (_messageFormViewModel.Draft == null)
        {
            if (!PageIsEmpty())
            {
                var onQuitSaveDraft = await MessageFormViewModel.ShowQuitDraftDialog();
                if (onQuitSaveDraft)
                {
                    SaveDraftMessage(this, null);
                }
                else OnCancelSaveMassage(this, null);
            }
            else
            {
                _saveDraft = false;
                Finish();
            }
        }
        else
        {
            SaveDraftMessage(null, null);
        }
    }

    protected override void OnPause()
    {
        base.OnPause();
        // _toolbar is null only when OnCreate returned early, so there are no controls to read.
        if (_toolbar == null)
            return;
        if (_saveDraft && !PageIsEmpty())
        {
            // Runs the save on a thread-pool task and does not await it, so the pause is not held
            // up by the database write.
            Task.Run(async () =>
            {
                await UpdateDraftValues();
            });
        }
    }

    /// <summary>
    /// The overlay is hidden in finally even if saving throws. The flag clear and Finish come after
    /// that finally block, so they run only when the save completes.
    /// </summary>
    private async void SaveDraftMessage(object sender, EventArgs e)
    {
        try
        {
            StartLoading();
            await UpdateDraftValues();
        }
        finally
        {
            StopLoading();
        }
        _saveDraft = false;
        Finish();
    }

    private void OnCancelSaveMassage(object sender, EventArgs e)
    {
        DeleteCurrentDraft();
        _saveDraft = false;
        Finish();
    }

    /// <summary>
    /// Counts only selected items that are RecipientViewModel in To and BCC, plus an empty body and
    /// subject. Additional recipients are not checked. For example, a page with just a typed
    /// subject is not empty and triggers the save prompt.
    /// </summary>
    private bool PageIsEmpty()
    {
        return
             !_recipientsAutoCompleteListTextView.GetSelectedData().OfType<RecipientViewModel>().Any() &&
             !_BCCRecipientsAutoCompleteListTextView.GetSelectedData().OfType<RecipientViewModel>().Any() &&
             string.IsNullOrEmpty(_androidAulaEditor.EditText.Text) &&
             string.IsNullOrEmpty(_etSubject.Text);
    }

    private async Task UpdateDraftValues()
    {
        BindDataViewModel();
        await _messageFormViewModel.SaveDraft();
    }

    private void DeleteCurrentDraft()
    {
        _messageFormViewModel.DeleteDraft();
    }

    #region BindControl
    /// <summary>
    /// Author setup is awaited first, so SetupAulaEditor at the end can read the selected author's
    /// institution for attachment filtering. SetupBCCFields runs after the BCC selection is filled,
    /// because it decides visibility from that selection.
    /// </summary>
    private async Task BindViewModelToControl(MessageFormViewModel viewModel)
    {
        await SetupAuthor();
        SetupRecipients();

        _toolbarTitle.Text = viewModel.PageTitle;
        _toolbarTitle.ContentDescription = _toolbarTitle.Text.ToLower();
        // Rejected forms show a status icon with 5 dp spacing before the title.
        if (viewModel.FormType == MessageFormType.Rejected)
        {
            _toolbarTitle.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_status_rejected, 0, 0, 0);
            _toolbarTitle.CompoundDrawablePadding = MeasureUnitUtils.ConvertDpToPixels(5);
        }
        _tvRespondToMessageTitle.Text = _messageFormViewModel.MessageReplyLabel;
        _tvRespondToMessageTitle.ContentDescription = _tvRespondToMessageTitle.Text.ToLower();
        _tvRespondToMessage.ContentDescription = _messageFormViewModel.MessageReplyLabel.ToLower();

        _multipleThreadsHelpTooltip.Setup(AulaInfoUrls.AulaInfoMessageBccRecipientUrl);
        _sensitiveThreadHelpTooltip.Setup(AulaInfoUrls.AulaInfoSensitiveMessageUrl);

        _androidAulaEditor.EditText.Text = viewModel.Text;
        _etSubject.Text = viewModel.Subject;
        _sensitiveSwitch.SetVisibility(!viewModel.ShouldHideSensitiveSwitch);
        _sensitiveThreadHelpTooltip.SetVisibility(!viewModel.ShouldHideSensitiveSwitch);
        // While the switch is visible, the label is hidden from accessibility. The switch already
        // carries the same text as its content description, set in SetupTexts.
        _sensitiveTv.ImportantForAccessibility = _sensitiveSwitch.IsVisible() ? ImportantForAccessibility.No : ImportantForAccessibility.Yes;
        // Setting the initial value this way keeps OnSensitiveSwitchChanged from running during
        // binding.
        _sensitiveSwitch.SetCheckedWithoutInvokingCheckedChangedHandler(viewModel.IsSensitive, OnSensitiveSwitchChanged);
        _recipientsAutoCompleteListTextView.SetVisibility(viewModel.AllowToChooseRecipient);
        _recipientsAutoCompleteListTextView.SetSelectedData(viewModel.Recipients);
        _BCCRecipientsAutoCompleteListTextView.SetSelectedData(viewModel.BCCRecipients);
        _addMoreRecipientsAutoCompleteListTextView.SetSelectedData(viewModel.AdditionalRecipients);
        _addMoreRecipientsContainer.SetVisibility(viewModel.ShouldShowAddMoreRecipients);
        SetupBCCFields();
        SetupAulaEditor();
        InitRespondToMessage();
    }

    /// <summary>
    /// The BCC field opens expanded only for employees who already have BCC recipients. For
    /// example, a loaded draft with two BCC recipients shows the field and the BCC label. Otherwise
    /// the add-BCC image and label are shown, and OnBBCClicked expands the field. The whole section
    /// is hidden when IsBCCEnabled is false. The non-short-circuit &amp; evaluates both operands.
    /// </summary>
    private void SetupBCCFields()
    {
        var isEmployee = ProfileManager.Instance.IsEmployee();
        var isVisible = _BCCRecipientsAutoCompleteListTextView.GetSelectedData().Any() & isEmployee;

        _BCCRecipientsAutoCompleteListTextView.SetVisibility(isVisible);
        _BCCRecipientResultTable.SetVisibility(isVisible);
        _BCCImage.SetVisibility(!isVisible);
        _BCCView.SetVisibility(_messageFormViewModel.IsBCCEnabled);

        _BCCRecipientsLabel.Text = isVisible ? MessageFormViewModel.BCCText : MessageFormViewModel.AddBCCText;
        _BCCRecipientsAutoCompleteListTextView.Hint = MessageFormViewModel.RecipientPlaceHolder;
    }
    #endregion

    /// <summary>
    /// Answers the filter interface from the view model's current Institution, which
    /// OnAuthorChanged updates. A null Institution would throw here.
    /// </summary>
    public string GetSelectedInstitutionCodeForFilter()
    {
        return _messageFormViewModel.Institution.InstitutionCode;
    }
}
