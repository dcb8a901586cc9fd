/*
 * Lets the user edit the recipients a secure document is shared with and save the result. The
 * sharing view model is handed over through a static field that NewIntent sets and OnCreate reads
 * and clears, so NewIntent has to run before each start. OnCreate then finds the views and fills
 * the search field with the model's current recipients. On save, the selected recipients are
 * written back to the model and UpdateShareWith runs while a progress view shows. The activity
 * closes only when that update succeeds.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Document.SecureDocuments.CustomViews.DocumentRecipient;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;
using I18NPortable;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Form;

[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
    Theme = "@style/AulaDetailsPageMaterialTheme",
    Exported = false)]
public class SecureDocumentShareWithFormActivity : AulaBaseAppCompatActivity
{
    AutoCompleteControlEditor _searchField;

    Button _confirmBtn;
    RecyclerView _resultListView;
    ViewGroup _progressIndicator;

    SecureDocumentSharingViewModel _model;
    /// <summary>
    /// Holds the model only between NewIntent and the next OnCreate. The model is not put into the
    /// intent extras.
    /// </summary>
    static SecureDocumentSharingViewModel _singletonModel;

    Toolbar _toolbar;
    TextView _tvTitleToolbar;
    Button _btEditToolbar;

    public static Intent NewIntent(Context context, SecureDocumentSharingViewModel model)
    {
        var intent = new Intent(context, typeof(SecureDocumentShareWithFormActivity));
        _singletonModel = model;
        return intent;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // When State reports the app as destroyed, OnCreate stops here, before the model is taken
        // and before any view is set up.
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

        _model = _singletonModel;
        // Cleared right after it is read, so a later start without a fresh NewIntent call gets a
        // null model.
        _singletonModel = null;

        SetContentView(Resource.Layout.secure_document_share_with_form_activity);

        Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent));

        // InitButtons has to run before InitText, because InitText sets the text on the button
        // that InitButtons looks up.
        InitButtons();

        InitText();

        // Needs _model, so it must come after the hand-off above.
        InitSearchBar();
            
        CreateToolbar();
    }
        
    void CreateToolbar()
    {
        _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        _toolbar.SetBackgroundResource(Resource.Color.aula_secondary);
        SetSupportActionBar(_toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);

        _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.toolbar_generic_title_btn_text);
        _btEditToolbar = _toolbar.FindViewById<Button>(Resource.Id.toolbar_generic_right_btn);
        _btEditToolbar.Visibility = ViewStates.Gone;

        _tvTitleToolbar.Text = "MESSAGE_ADD_RECIPIENTS_HEADER".Translate();
    }
        
    void InitButtons()
    {
        _confirmBtn = FindViewById<Button>(Resource.Id.secure_document_share_with_form_activity_confirm_btn);

        _confirmBtn.Click += Confirm;
    }

    void InitText()
    {
        _confirmBtn.Text = "BUTTON_SAVE".Translate();
    }

    async void Confirm(object sender, EventArgs e)
    {
        StartLoading();

        // Keeps only the selected items that implement IDocumentRecipient. Any other selected data
        // is dropped.
        _model.ShareWithRecipients = _searchField.GetSelectedData().OfType<IDocumentRecipient>().ToList();

        var success = await _model.UpdateShareWith();

        // After the await, this check decides whether the activity may still go on. If it may not,
        // the loader and the form are left as they are.
        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            return;

        // On failure the loader is hidden and the form stays open. On success Finish closes the
        // activity without hiding the loader first.
        if (!success)
        {
            StopLoading();

            return;
        }

        Finish();
    }
        
    void InitSearchBar()
    {
        _searchField = FindViewById<AutoCompleteControlEditor>(Resource.Id.secure_document_share_with_form_activity_add_recipient_search_field);

        _resultListView = FindViewById<RecyclerView>(Resource.Id.secure_document_share_with_form_activity_add_recipient_search_result_list);

        _progressIndicator = FindViewById<ViewGroup>(Resource.Id.secure_document_share_with_form_activity_add_recipient_search_progress_view);

        _searchField.Hint = "MESSAGE_SEARCH_PLACEHOLDER".Translate();
            
        _searchField.Enabled = true;
        _searchField.SetBackgroundColor(Resources.GetColor(Resource.Color.aula_grey_2, Theme));

        var model = _model.GetShareWithAutoCompletePageViewModel();
            
        _searchField.SetupControl(model, new SearchRecipientAutoCompleteControlSelectionDelegate(model, false), _resultListView, new DocumentRecipientAutoCompleteResultDelegate(this));

        // Preselects the model's current recipients, so the editor starts from the existing
        // sharing state rather than from an empty list.
        _searchField.SetSelectedData(_model.ShareWithRecipients);
        _searchField.ClearAllEnabled = false;
    }

    void StartLoading()
    {
        _progressIndicator.Visibility = ViewStates.Visible;
    }

    void StopLoading()
    {
        _progressIndicator.Visibility = ViewStates.Gone;
    }
}
