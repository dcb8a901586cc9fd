using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Document;
using TellaRa.Models.Common;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

/// <summary>
/// The document list in choose mode, for picking documents to share, export, attach or unlink.
/// The confirm button shows once something is picked; confirming hands the pick to the delegate
/// and closes with Result.Ok, going back closes with Result.Canceled.
/// </summary>
[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
    Theme = "@style/AulaDetailsPageMaterialTheme",
    Exported = false)]
public class SecureDocumentsOverviewSelectModeActivity : AulaBaseAppCompatActivity
{
    /// <summary>
    /// Hands the delegate, the header flag and the title from NewIntent to OnCreate, because they
    /// are not put into the Intent.
    /// </summary>
    private static SecureDocumentsOverviewSelectModeActivityDelegate _pendingDelegate;
    private static bool _pendingShouldShowHeader;
    private static string _pendingTitle;

    private SecureDocumentsOverviewSelectModeActivityDelegate _delegate;
    private string _pageTitle;
    private TextView _titleTextView;
    private Button _okButton;

    public static Intent NewIntent(Context context, SecureDocumentsOverviewSelectModeActivityDelegate activityDelegate,
        bool shouldShowHeader, string pageTitle = null)
    {
        _pendingDelegate = activityDelegate;
        _pendingShouldShowHeader = shouldShowHeader;
        _pendingTitle = pageTitle;
        return new Intent(context, typeof(SecureDocumentsOverviewSelectModeActivity));
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

        _delegate = _pendingDelegate;
        _pageTitle = _pendingTitle;
        _pendingDelegate = null;
        SetContentView(Resource.Layout.activity_secure_documents_overview_select_mode);

        var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        SetSupportActionBar(toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);
        _titleTextView = toolbar.FindViewById<TextView>(Resource.Id.toolbar_generic_title_btn_text);
        _okButton = toolbar.FindViewById<Button>(Resource.Id.toolbar_generic_right_btn);
        _okButton.Text = ConfirmBoxTexts.GenericOkBtnTitle;
        _okButton.Click += OnOkClicked;

        // Unlinking has its own list, which shows the picked documents for confirmation.
        var arguments = _delegate.Arguments;
        SecureDocumentBaseFragment fragment = arguments.SelectingMode == SecureDocumentSelectingMode.RemoveAssociation
            ? new SecureDocumentRemoveAssociationFragment(true, arguments, _pendingShouldShowHeader)
            : new SecureDocumentOverviewFragment(true, arguments, _pendingShouldShowHeader);
        fragment.OnSelectionChanged += OnSelectionChanged;
        SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, fragment).Commit();
        SetOkButtonVisibility();
    }

    private void OnSelectionChanged(SecureDocumentSelectingResultModel result)
    {
        _delegate.Result = result;
        SetOkButtonVisibility();
    }

    /// <summary>
    /// The confirm button is shown only while at least one document is picked. Without a title of
    /// its own, the page says how many are picked.
    /// </summary>
    public void SetOkButtonVisibility()
    {
        var count = _delegate?.Result?.Documents.Count ?? 0;
        _okButton?.SetVisibility(count > 0);
        if (_titleTextView != null)
            _titleTextView.Text = _pageTitle ?? count switch
            {
                0 => SecureDocumentSelectingArguments.PickDocumentTitleText,
                1 => SecureDocumentSelectingArguments.PickedADocumentTitleText,
                _ => SecureDocumentSelectingArguments.PickedDocumentsTitleText(count)
            };
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        SetResult(Result.Ok);
        _delegate.OnComplete?.Invoke();
        Finish();
    }

    public override void OnBackPressed()
    {
        SetResult(Result.Canceled);
        base.OnBackPressed();
    }
}
