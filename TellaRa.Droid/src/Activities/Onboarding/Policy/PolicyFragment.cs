/*
 * Shows the onboarding policy step. It displays the data-ethics and privacy-policy texts with
 * clickable links, an alert when the privacy policy has changed, and an acceptance checkbox that
 * is bound to PolicyVM validation. Link taps go through a click-throttling helper. They open a
 * PDF, a general-terms details activity, or a portal web view, depending on the URL. A failed
 * validation scrolls the page to the checkbox.
 */
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using TellaRa.ViewModels.Onboarding;
using Android.Widget;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Droid.Utils;
using TellaRa.Plugins.ControlValidationManager;
using Android.Text.Method;
using Android.Text;
using Android.Content;
using TellaRa.Enums.profile;
using TellaRa.Droid.Activities.UserProfile.GeneralTerms;
using TellaRa.Droid.CustomViews.AulaPortalWebViewFragment;
using TellaRa.Droid.Utils.Document;
using Android.Graphics;

namespace TellaRa.Droid.Activities.Onboarding.Policy
{
    /// <summary>
    /// Reports every touch as handled without calling the LinkMovementMethod base, so link spans in
    /// a TextView using it never receive clicks.
    /// </summary>
    public class AulaLinkClickMovementMethod : LinkMovementMethod
    { 
        public override bool OnTouchEvent(TextView widget, ISpannable buffer, MotionEvent e)
        {
            return true; 
        }
    }

    public class PolicyFragment : Fragment
    {
        public ScrollView PolicyScrollView;
        private AulaCheckbox _aulaCheckbox;
        private OnboardingViewModel _onboardingViewModel;
        private RelativeLayout _progressBarOverlay;
        private bool _isFromProfile;

		private HandlingStressClickHelper _stressClickHelper =
			new HandlingStressClickHelper();

        /// <summary>
        /// The public parameterless constructor lets Android re-create the fragment. In that case
        /// no view model is set, and OnCreateView removes the fragment.
        /// </summary>
        public PolicyFragment()
        {
        }

        /// <summary>
        /// When isFromProfile is true, the acceptance checkbox is hidden.
        /// </summary>
        public PolicyFragment(OnboardingViewModel onboardingViewModel, bool isFromProfile = false)
        {
            _onboardingViewModel = onboardingViewModel;
            _isFromProfile = isFromProfile;
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_onboardingViewModel == null)
            {
                // Recreated by the system without its view model, so the page cannot be shown.
                ParentFragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
                return null;
            }

            var fragmentLayout = inflater.Inflate(Resource.Layout.onboarding_step_2_layout, container, false);
            PolicyScrollView = fragmentLayout.FindViewById<ScrollView>(Resource.Id.policyScrollView);
            _progressBarOverlay = fragmentLayout.FindViewById<RelativeLayout>(Resource.Id.progressBarOverlay);
            _aulaCheckbox = fragmentLayout.FindViewById<AulaCheckbox>(Resource.Id.aulaCheckBox);
            var aulaErrorLayout = fragmentLayout.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.aulaValidationErrorText);
            var privacyAlertContainer = fragmentLayout.FindViewById<LinearLayout>(Resource.Id.privacyAlertContainer);
            var privacyChangedAlertTitle = fragmentLayout.FindViewById<TextView>(Resource.Id.privacyChangedAlertTitle);
            var privacyChangedAlertDescription = fragmentLayout.FindViewById<TextView>(Resource.Id.privacyChangedAlertDescription);
            var title = fragmentLayout.FindViewById<TextView>(Resource.Id.dataEthicsTitle);
            var description = fragmentLayout.FindViewById<TextView>(Resource.Id.dataEthicsDescription);
            var privacyPolicyTitle = fragmentLayout.FindViewById<TextView>(Resource.Id.privacyPolicyTitle);
            var privacyPolicyDescription = fragmentLayout.FindViewById<TextView>(Resource.Id.privacyPolicyDescription);

            // The alert body is the HTML ChangesDescription of the current privacy policy. Without
            // the flag, the container is hidden entirely.
            if (_onboardingViewModel.PolicyVM.ShouldShowPrivacyPolicyAlert)
            {
                privacyAlertContainer.Visibility = ViewStates.Visible;
                privacyChangedAlertTitle.Text = PolicyViewModel.TEXT_PRIVACY_POLICY_HAS_CHANGED_TITLE;                
                privacyChangedAlertDescription.TextFormatted = AndroidHtmlUtils.FormatHtmlText(_onboardingViewModel.PolicyVM.PrivacyPolicy.ChangesDescription.Html);
            }
            else
            {
                privacyAlertContainer.Visibility = ViewStates.Gone;
            }

            title.Text = PolicyViewModel.TEXT_TITLE_DATA_ETHICS;
            PolicyScrollView.ContentDescription = PolicyViewModel.TEXT_TITLE_DATA_ETHICS;
            // OnLinkClicked receives the URL of each link span. The LinkMovementMethod assignment
            // below is what makes those spans respond to taps.
            description.TextFormatted = AndroidHtmlUtils.FormatHtmlText(PolicyViewModel.TEXT_DESCRIPTION_DATA_ETHICS, OnLinkClicked);
            description.MovementMethod = LinkMovementMethod.Instance;
            privacyPolicyTitle.Text = PolicyViewModel.TEXT_PAGE_TITLE_PRIVACY_POLICY;
            privacyPolicyDescription.TextFormatted = AndroidHtmlUtils.FormatHtmlText(_onboardingViewModel.PolicyVM.TextDataFullEthicsSummary, OnLinkClicked);
            privacyPolicyDescription.MovementMethod = LinkMovementMethod.Instance;
            privacyPolicyDescription.SetLinkTextColor(new Color(Resources.GetColor(Resource.Color.aula_link)));

            _aulaCheckbox.Text = PolicyViewModel.TEXT_RADIO_READ_AND_AGREE;
            _aulaCheckbox.OnSelectedChanged += AulaCheckbox_Click;
			// Hiding the checkbox does not skip the validation subscription below, so Accepted is
			// still validated against it.
			if (_isFromProfile)
			{
				_aulaCheckbox.Visibility = ViewStates.Gone;
			}
			// Binds the checkbox to the Accepted property. When validation fails, the view model
			// calls ScrollToCheckBox, which is assigned two lines below.
			_onboardingViewModel.PolicyVM.ControlValidationManager.SubscribeValidation(_aulaCheckbox, nameof(_onboardingViewModel.PolicyVM.Accepted));
            _aulaCheckbox.SetupValidation(aulaErrorLayout);
            _onboardingViewModel.PolicyVM.OnValidationFail = ScrollToCheckBox;

			return fragmentLayout;
        }

        /// <summary>
        /// Each tap runs through _stressClickHelper. Null or empty URLs are ignored, and the checks
        /// that follow pick exactly one destination.
        /// </summary>
        private void OnLinkClicked(string url)
        {
            _stressClickHelper.Run(
                async () =>
            {
                            if (string.IsNullOrEmpty(url))
                {
                    return;
                }

                GeneralTermsEnum? profileGeneralTermsEnumEnum = null;

                // This is a case-sensitive substring test, so "doc.pdf?x=1" counts as a PDF while
                // "DOC.PDF" does not.
                var isPdfFile = url.Contains(".pdf");

                if (isPdfFile)
                {
                    // The overlay stays visible while the document is resolved and opened, and is
                    // hidden once the await completes.
                    _progressBarOverlay.Visibility = ViewStates.Visible;
                    var pdfFileName = _onboardingViewModel.PolicyVM.GetPdfFileNameFromURL(url);
                    await DocumentHelper.OpenCorrespondingIntent(Context, url, pdfFileName);
                    _progressBarOverlay.Visibility = ViewStates.Gone;
                    return;
                }
                else
                {
                    // Only the two known page constants map to details pages. Any other URL leaves
                    // the value null and falls through to the web view.
                    profileGeneralTermsEnumEnum = url switch
                    {
                        PolicyViewModel.OPEN_NEW_PAGE_URL_DATA_ETHICS_DETAILS => GeneralTermsEnum.DataEthicsDetails,
                        PolicyViewModel.OPEN_NEW_PAGE_URL_PRIVACY_DETAILS => GeneralTermsEnum.PrivatePolicyDetails,
                        _ => null
                    };
                }

                if (profileGeneralTermsEnumEnum.HasValue)
                {
                    var intent = ProfileGeneralTermsDetailsActivity.NewIntent(Context, profileGeneralTermsEnumEnum.Value, _onboardingViewModel.PolicyVM);
                    StartActivity(intent);
                }
                else
                {
                    var fragment = AulaPortalWebViewActivity.NewIntent(Activity, url);
                    StartActivity(fragment);
                }
            });
        }

        /// <summary>
        /// Uses the checkbox's Y position within its parent as the vertical scroll offset, with a
        /// smooth animation.
        /// </summary>
        public void ScrollToCheckBox()
        {
            float checkBoxPosition = _aulaCheckbox.GetY();
            PolicyScrollView.SmoothScrollTo(0, (int)checkBoxPosition);
        }

        /// <summary>
        /// Copies the checkbox state into Accepted, the property that the validation subscription
        /// checks.
        /// </summary>
        private void AulaCheckbox_Click(bool state)
        {
            _onboardingViewModel.PolicyVM.Accepted = state;
        }

    }
}
