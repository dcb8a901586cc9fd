/*
 * Fills the form from an edition view model handed over through a static field, lets the user edit
 * it, and on save copies every field back into that model before calling SendCreateOrUpdate. Each
 * of the two auto-complete editors runs on its own page view model taken from the edition model.
 * Changing the associated children writes them into the model at once and reloads the implicit
 * sharing, which ImplicitSharingAdapter shows from the model's ImplicitSharingToDisplay. The Ok
 * result carries GoToDocumentsOverviewExtra back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.Plugins.ProcessingDelegate;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.LoadingOverlay;
using I18NPortable;
using TellaRa.Interfaces;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.Edition;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Form;

/// <summary>
/// Creates or edits an internal secure document (a note): its title, the children it concerns,
/// whom it is shared with and its text. Who sees it through the children it concerns is listed
/// under the recipients and can be taken off there. Saving goes through the edition view model, which
/// validates and sends; after a save that leaves the user without access to the document, the
/// caller is asked to go back to the overview.
/// </summary>
[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
    Theme = "@style/AulaDetailsPageMaterialTheme",
    WindowSoftInputMode = SoftInput.AdjustResize,
    Exported = false)]
public class InternalSecureDocumentFormActivity : AulaBaseAppCompatActivity
{
    public const int FinishedEditingDocumentRequestCode = 7101;
    public const int FinishedRemoveAssociationRequestCode = 7102;
    /// <summary>
    /// This is a boolean extra of the Ok result, set in OnSaveClicked. It is true only after an
    /// edit that leaves the current user out of the sharing.
    /// </summary>
    public const string GoToDocumentsOverviewExtra = "GoToDocumentsOverview";

    /// <summary>
    /// Hands the view model from NewIntent to OnCreate, because it is not put into the Intent.
    /// </summary>
    private static InternalDocumentEditionViewModel _pendingModel;

    private InternalDocumentEditionViewModel _model;
    private EditText _titleEditText;
    private EditText _contentEditText;
    private AutoCompleteControlEditor _associatedProfilesEditor;
    private AutoCompleteControlEditor _shareWithEditor;
    private LoadingOverlay _progressOverlay;
    private ImplicitSharingAdapter _implicitSharingAdapter;

    public static Intent NewIntent(Context context, InternalDocumentEditionViewModel model)
    {
        // Only one pending model is held, so a second call before OnCreate replaces the first.
        _pendingModel = model;
        return new Intent(context, typeof(InternalSecureDocumentFormActivity));
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // When State reports the app as destroyed, the form is not built and every view field
        // stays null.
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

        // Without a pending model, a new model is used. The field is cleared at once, so a later
        // start that skips NewIntent does not pick up this model again.
        _model = _pendingModel ?? new InternalDocumentEditionViewModel();
        _pendingModel = null;
        SetContentView(Resource.Layout.activity_internal_secure_document_form);

        var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        SetSupportActionBar(toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);
        toolbar.FindViewById<TextView>(Resource.Id.toolbar_generic_title_btn_text).Text = _model.PageTitle;
        var saveButton = toolbar.FindViewById<Button>(Resource.Id.toolbar_generic_right_btn);
        saveButton.Text = "BUTTON_SAVE".Translate();
        saveButton.ContentDescription = SecureDocumentEditionViewModel.ACCESS_SAVE_BTN_TEXT;
        saveButton.Click += OnSaveClicked;

        FindViewById<TextView>(Resource.Id.internal_document_form_title_label).Text = SecureDocumentEditionViewModel.SubjectTitleText;
        _titleEditText = FindViewById<EditText>(Resource.Id.internal_document_form_title);
        _titleEditText.Hint = SecureDocumentEditionViewModel.SubjectPlaceholderText;
        _titleEditText.Text = _model.Title;

        FindViewById<TextView>(Resource.Id.internal_document_form_associated_label).Text = SecureDocumentEditionViewModel.AssociatedProfileTitleText;
        var associatedViewModel = _model.GetSearchRecipientPageViewModel();
        _associatedProfilesEditor = FindViewById<AutoCompleteControlEditor>(Resource.Id.internal_document_form_associated);
        _associatedProfilesEditor.Hint = SecureDocumentEditionViewModel.SearchPlaceholderText;
        // The same page view model instance is given to the editor and to its selection delegate.
        _associatedProfilesEditor.SetupControl(associatedViewModel,
            new SearchRecipientAutoCompleteControlSelectionDelegate(associatedViewModel),
            FindViewById<RecyclerView>(Resource.Id.internal_document_form_associated_results));
        _associatedProfilesEditor.SetSelectedData(_model.AssociatedProfiles);
        // Only this editor gets a change handler. The share-with editor is read back only at save.
        _associatedProfilesEditor.OnSelectionResultChanged = OnAssociatedProfilesChanged;

        FindViewById<TextView>(Resource.Id.internal_document_form_share_with_label).Text = SecureDocumentEditionViewModel.ShareWithTitleText;
        var shareWithViewModel = _model.GetShareWithAutoCompletePageViewModel();
        _shareWithEditor = FindViewById<AutoCompleteControlEditor>(Resource.Id.internal_document_form_share_with);
        _shareWithEditor.Hint = SecureDocumentEditionViewModel.SearchPlaceholderText;
        _shareWithEditor.SetupControl(shareWithViewModel,
            new SearchRecipientAutoCompleteControlSelectionDelegate(shareWithViewModel),
            FindViewById<RecyclerView>(Resource.Id.internal_document_form_share_with_results));
        _shareWithEditor.SetSelectedData(_model.ShareWithRecipients);

        // The adapter starts from the model's current implicit sharing list, and that list is read
        // again in Refresh after each reload.
        _implicitSharingAdapter = new ImplicitSharingAdapter(_model);
        var implicitSharingList = FindViewById<RecyclerView>(Resource.Id.internal_document_form_implicit_sharing);
        implicitSharingList.SetLayoutManager(new LinearLayoutManager(this));
        implicitSharingList.SetAdapter(_implicitSharingAdapter);

        FindViewById<TextView>(Resource.Id.internal_document_form_content_label).Text = SecureDocumentEditionViewModel.DescriptionTitleText;
        _contentEditText = FindViewById<EditText>(Resource.Id.internal_document_form_content);
        _contentEditText.Hint = SecureDocumentEditionViewModel.DescriptionPlaceholderText;
        // Content is shown with its HTML stripped. On save, this plain text is written back into
        // the model's Content.
        _contentEditText.Text = HtmlUtils.StripHtml(_model.Content);

        _progressOverlay = FindViewById<LoadingOverlay>(Resource.Id.internal_document_form_progress);
    }

    /// <summary>
    /// The children the document concerns decide who sees it implicitly, so that list is loaded
    /// again.
    /// </summary>
    private async Task OnAssociatedProfilesChanged(IEnumerable<IControlWithText> selectedData)
    {
        // OfType drops any selected item that is not a ProfileRecipientViewModel, so only profile
        // recipients reach the model.
        _model.AssociatedProfiles = selectedData.OfType<ProfileRecipientViewModel>().ToList();
        await _model.LoadImplicitSharing();
        // The adapter is refreshed only if the activity is still there after the load.
        if (ServiceOperationUtils.CheckIfShouldContinue(this))
            _implicitSharingAdapter.Refresh();
    }

    private async void OnSaveClicked(object sender, EventArgs e)
    {
        // Every field is copied from the views into the model just before sending. Until this
        // point, edits made since OnCreate exist only in the views.
        _model.Title = _titleEditText.Text;
        _model.Content = _contentEditText.Text;
        _model.AssociatedProfiles = _associatedProfilesEditor.GetSelectedData().OfType<ProfileRecipientViewModel>().ToList();
        // Only selected items that are IDocumentRecipient are kept as share-with recipients.
        _model.ShareWithRecipients = _shareWithEditor.GetSelectedData().OfType<IDocumentRecipient>().ToList();

        // The overlay is passed in the processing delegate for the send. Any result other than
        // true leaves the form open with its input.
        var success = await _model.SendCreateOrUpdate(new AndroidCommonProcessingDelegate(_progressOverlay));
        // The activity may have gone away during the await.
        if (!ServiceOperationUtils.CheckIfShouldContinue(this) || success != true)
            return;

        var data = new Intent();
        // For example, editing a document and removing oneself from its sharing gives true.
        // Creating a new document gives false whatever the sharing, since IsEdit is false.
        data.PutExtra(GoToDocumentsOverviewExtra, _model.IsEdit && !_model.IsCurrentUserAvailableInSharing);
        // Ok with the extra is set only after a successful send. Leaving any other way gives the
        // caller Android's default cancelled result.
        SetResult(Result.Ok, data);
        Finish();
    }

    /// <summary>
    /// The profiles that see the document through its children, less those already taken off.
    /// </summary>
    private class ImplicitSharingAdapter : RecyclerView.Adapter
    {
        private readonly InternalDocumentEditionViewModel _model;
        private List<IDocumentRecipient> _recipients;

        public ImplicitSharingAdapter(InternalDocumentEditionViewModel model)
        {
            _model = model;
            // This keeps the list reference the model exposes at this moment. Refresh reads it
            // again, so a list the model replaces later is picked up.
            _recipients = model.ImplicitSharingToDisplay;
        }

        public void Refresh()
        {
            _recipients = _model.ImplicitSharingToDisplay;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// This counts the held list, which changes only in the constructor and in Refresh.
        /// </summary>
        public override int ItemCount => _recipients.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = new SecureDocumentImplicitSharingViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.secure_document_implicit_sharing_item, parent, false));
            // After a row reports a removal, the list is read again from the model and redrawn as
            // a whole.
            holder.OnImplicitSharingRemoved = _ => Refresh();
            return holder;
        }

        /// <summary>
        /// Each bind passes the row's recipient to the shared implicit sharing view holder.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            => ((SecureDocumentImplicitSharingViewHolder)holder).SetData(_recipients[position]);
    }
}
