/*
 * Holds looked-up views for the consent list's institution-profile rows and for its onboarding
 * text block. Both classes derive from Java.Lang.Object, so an instance can be stored in an
 * Android View's Tag and reused when a row is recycled. Each constructor resolves its child views
 * by resource id once. The onboarding holder also fills in its title and description from the view
 * model's constants, so those texts need no later bind.
 */
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels.Consent;
using Java.Lang;
using Object = Java.Lang.Object;

namespace TellaRa.Droid.Activities.UserProfile.Consents.ViewHolders
{
    /// <summary>
    /// Controls for one institution profile: its title, name and image, the all-on/all-off radio
    /// buttons with their labels, and the container for the single consent rows.
    /// </summary>
    public class ConsentListViewHolder : Object
    {
        public TextView InstProfTitleTextView { get; set; }
        public TextView InstProfNameTextView { get; set; }
        public AulaImageAbbreviation InstProfImageImageView { get; set; }
        public LinearLayout AllOnOffLinearLayout { get; set; }
        public TextView AllOnOffTextTextView { get; set; }
        public RadioButton AllOffRadioBtn { get; set; }
        public RadioButton AllOnRadioBtn { get; set; }
        public TextView AllOffTextView { get; set; }
        public TextView AllOnTextView { get; set; }
        public LinearLayout SingleConsentsLinearLayout { get; set; }

        public ConsentListViewHolder(View view)
        {
            InstProfTitleTextView = view.FindViewById<TextView>(Resource.Id.instProfTitleTextView);
            InstProfNameTextView = view.FindViewById<TextView>(Resource.Id.instProfNameTextView);
            InstProfImageImageView = view.FindViewById<AulaImageAbbreviation>(Resource.Id.instProfImageImageView);
            AllOnOffLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.AllOnOffLinearLayout);
            AllOnOffTextTextView = view.FindViewById<TextView>(Resource.Id.AllOnOffTextTextView);
            AllOffRadioBtn = view.FindViewById<RadioButton>(Resource.Id.AllOffRadioBtn);
            AllOnRadioBtn = view.FindViewById<RadioButton>(Resource.Id.AllOnRadioBtn);
            SingleConsentsLinearLayout = view.FindViewById<LinearLayout>((Resource.Id.SingleConsentsLinearLayout));
            AllOffTextView = view.FindViewById<TextView>(Resource.Id.AllOffTextView);
            AllOnTextView = view.FindViewById<TextView>(Resource.Id.AllOnTextView);
        }

    }

    // Viewholders for consents list
    public class OnboardingTextsViewHolder: Object
    {
        public TextView _consentTitle;
        public TextView _consentContent;

        /// <summary>
        /// Both texts are set here, when the holder is built, rather than on each bind.
        /// </summary>
        public OnboardingTextsViewHolder(View view)
        {
            _consentTitle = view.FindViewById<TextView>(Resource.Id.ConsentTitleTextView);
            _consentContent = view.FindViewById<TextView>(Resource.Id.ConsentContentTextView);
            _consentTitle.Text = ConsentViewModel.TEXT_ONBOARDING_TITLE;
            _consentContent.Text = ConsentViewModel.TEXT_ONBOARDING_DESCRIPTION;
        }
    }

}
