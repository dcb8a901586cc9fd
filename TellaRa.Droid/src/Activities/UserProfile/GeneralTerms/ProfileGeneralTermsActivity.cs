/*
 * Holds two activities for the profile's general terms. ProfileGeneralTermsActivity sets up a
 * plain toolbar, loads policy links off the main thread and places a PolicyFragment built on that
 * onboarding view model into the policy_fragment container. ProfileGeneralTermsDetailsActivity
 * shows one terms page: NewIntent stores the policy view model, plus a page view model chosen by
 * the GeneralTermsEnum, in static fields. OnCreate takes and clears those fields, and the page's
 * HTML is loaded into a DataPolicyWebView. Links tapped there open as documents when they contain
 * .pdf, and otherwise open in the portal web view activity.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Onboarding.Policy;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Onboarding;
using TellaRa.Droid.Utils.Document;
using TellaRa.Droid.ViewModels.Files;
using Android.Content;
using Android.Graphics;
using Android.OS;
using TellaRa.Enums.profile;
using TellaRa.ViewModels.Policy;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Views.DataPolicyWebView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.UserProfile.GeneralTerms;

[Activity(Theme = "@style/AulaDetailsPageMaterialTheme",
          ConfigurationChanges = ConfigChanges.Keyboard |
                                 ConfigChanges.KeyboardHidden |
                                 ConfigChanges.Orientation |
                                 ConfigChanges.ScreenLayout |
                                 ConfigChanges.ScreenSize,
          Exported = false)]
public class ProfileGeneralTermsActivity : AulaBaseAppCompatActivity
{
    private TextView _titleToolbar;
    private ViewGroup _leftBtnToolbar;
    private Toolbar _toolbar;

    private ProgressBar _progressBar;
    private ViewGroup _rightBtnToolbar;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // When the base class reports the app state as destroyed, setup stops before any layout is
        // inflated.
        if (State(savedInstanceState) is DeviceUtils.AppState.IsDestroyed)
            return;

        SetContentView(Resource.Layout.profile_general_terms_activity);

        BindView();
        CreateView();
        // Started on a thread-pool thread and not awaited, so OnCreate returns at once;
        // CreateFragment marshals every view change back to the main thread.
        _= Task.Run(CreateFragment);
    }
    
    private void BindView()
    {
        _progressBar = FindViewById<ProgressBar>(Resource.Id.generic_progressbar);
        _toolbar = FindViewById<Toolbar>(Resource.Id.main_tb);
        _titleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.top_toolbar_main_text_title);
        _leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.left_btn_tb);
        _rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.right_btn_tb);
    }
    
    private void CreateView()
    {
        _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.aula_white, Theme));
        _leftBtnToolbar.Visibility = ViewStates.Gone;
        _rightBtnToolbar.Visibility = ViewStates.Gone;
        _titleToolbar.Text = PolicyViewModel.TEXT_TITLE_PROFILE;
        // The accessibility description is the lower-cased title. It is copied from the text set
        // just above, so these two lines must keep their order.
        _titleToolbar.ContentDescription = _titleToolbar.Text.ToLower();
        _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.aula_black, Theme));
        // Both toolbar buttons are already Gone, and NoHideDescendants also keeps them and their
        // children out of accessibility services.
        _leftBtnToolbar.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
        _rightBtnToolbar.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
    }

    private async Task CreateFragment()
    {
        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            _progressBar.Visibility = ViewStates.Visible;
        });
        // The view model is built with a null argument, and only its PolicyVM is used here, to
        // load the policy links the fragment displays.
        OnboardingViewModel onboardingViewModel = new(null);
        await onboardingViewModel.PolicyVM.LoadPolicyLinks();

        // Checked after the await because the activity can change state while links load; when the
        // check fails, no fragment transaction runs.
        if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            return;

        ThreadingUtils.ExecuteOnMainThread(() =>
        {
            // Replace swaps out any fragment already in policy_fragment, and the progress bar is
            // hidden in the same main-thread step.
            var policyFragment = new PolicyFragment(onboardingViewModel, true);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.policy_fragment, policyFragment).Commit();
            _progressBar.Visibility = ViewStates.Gone;
        });
    }
}


[Activity(Theme = "@style/AulaDetailsPageMaterialTheme",
          ConfigurationChanges = ConfigChanges.Keyboard |
                                 ConfigChanges.KeyboardHidden |
                                 ConfigChanges.Orientation |
                                 ConfigChanges.ScreenLayout |
                                 ConfigChanges.ScreenSize,
          Exported = false)]
public class ProfileGeneralTermsDetailsActivity : AulaBaseAppCompatActivity
{
    /// <summary>
    /// Static so NewIntent can hand live objects to the activity without putting them into the
    /// Intent; they are set when the Intent is built and are taken in OnCreate.
    /// </summary>
    private static PolicyViewModel _staticPolicyVM;
    private static GeneralTermDetailsPageViewModel _staticPageViewModel;
    private TextView _leftBtnToolbarText;
    private TextView _rightBtnToolbarText;
    private TextView _titleToolbar;
    private Toolbar _toolbar;

    private PolicyViewModel _policyVM;
    private RelativeLayout _progressBarOverlay;
    readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
    private GeneralTermDetailsPageViewModel _pageViewModel;
    private DataPolicyWebView _dataPolicyWebView;

    public static Intent NewIntent(Context context, GeneralTermsEnum pageShown, PolicyViewModel policyVM)
    {
        Intent intent = new Intent(context, typeof(ProfileGeneralTermsDetailsActivity));
        _staticPolicyVM = policyVM;
        _staticPageViewModel = GeneralTermDetailsPageViewModel.Create(pageShown);
        return intent;
    }

    /// <summary>
    /// Copies the static hand-off fields into instance fields and clears them. Each NewIntent
    /// call's values are therefore consumed by one activity, and the static fields hold no
    /// references afterwards.
    /// </summary>
    private void BindIntentArguments()
    {
        _policyVM = _staticPolicyVM;
        _pageViewModel = _staticPageViewModel;
        _staticPolicyVM = null;
        _staticPageViewModel = null;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        if (State(savedInstanceState) is DeviceUtils.AppState.IsDestroyed)
            return;

        BindIntentArguments();

        SetContentView(Resource.Layout.profile_general_terms_details_activity);

        _toolbar = FindViewById<Toolbar>(Resource.Id.main_tb);
        _leftBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.top_toolbar_left_btn_tb_text);
        _rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.top_toolbar_right_btn_tb_text);
        _titleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.top_toolbar_main_text_title);
        _progressBarOverlay = FindViewById<RelativeLayout>(Resource.Id.generic_progressbar);
        _dataPolicyWebView = FindViewById<DataPolicyWebView>(Resource.Id.data_policy_webview);
        // Subscribed before any content is loaded, so links are handled from the first render.
        _dataPolicyWebView.OnUrlClicked += OnLinkClicked;
        
        _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.aula_white, Theme));
        _leftBtnToolbarText.Visibility = ViewStates.Gone;
        _rightBtnToolbarText.Visibility = ViewStates.Gone;
        _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.aula_black, Theme));
        
        // Queued on the main thread because LoadDataPolicy sets the toolbar title and the web view
        // content after its await.
        ThreadingUtils.ExecuteOnMainThread(async() => await LoadDataPolicy());
    }


    private async Task LoadDataPolicy()
    {
        await _pageViewModel.Load();
        _titleToolbar.Text = _pageViewModel.GetPageTitle();
        _dataPolicyWebView.SetHtmlContent(_pageViewModel.GetContent());
    }

    private void OnLinkClicked(string url)
    {
        _stressClickHelper.Run(() =>
        {
            // Null or empty URLs are ignored.
            if (string.IsNullOrEmpty(url))
                return;

            // This is a substring test: a link ending in /terms.pdf goes to DocumentHelper with a
            // file name that the policy view model derives from the URL. Links without .pdf open
            // in the portal web view activity.
            if (url.Contains(".pdf"))
            {
                // The overlay is shown before, and hidden after, the synchronous
                // OpenCorrespondingIntent call.
                _progressBarOverlay.Visibility = ViewStates.Visible;

                string pdfName = _policyVM.GetPdfFileNameFromURL(url);
                DocumentHelper.OpenCorrespondingIntent(this, url, pdfName);      
                
                _progressBarOverlay.Visibility = ViewStates.Gone;
                return;
            } 
                
            StartActivity(CustomViews.AulaPortalWebViewFragment.AulaPortalWebViewActivity.NewIntent(this, url));
        });
    }
}
