/*
 * Holds the controls of one editable consent row, together with the row's position and response
 * view model. The list handler stores this holder in the row view's Tag and in each switch's Tag.
 * The constructor finds each control by resource id and points both tooltip buttons at the
 * response's tooltip URL. It also hooks all four switches to one callback that shows or hides the
 * shared error layout after validation. The switch change handlers read Position to find the
 * response within its institution profile.
 */
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.TooltipButton;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.ViewModels.Consent;
using Android.Widget;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace TellaRa.Droid.Activities.UserProfile.Consents.ViewHolders
{
    public class SingleConsentEditHolder : Object
    {
        // Data Stuff
        public int Position;
        // Data Object
        public SingleConsentResponseViewModel SingleConsentResponseViewModel;
        // UI Elements
        public LinearLayout LargeConsentTextLinearLayout { get; set; }
        public TextView ConsentDescriptionTextView { get; set; }
        public TextView SmallConsentTextView { get; set; }
        public ThreeStateSwitch SmallConsentSwitch { get; set; }
        public ThreeStateSwitch ThirdConsentSwitch { get; set; }
        public ThreeStateSwitch SecondConsentSwitch { get; set; }
        public ThreeStateSwitch FirstConsentSwitch { get; set; }
        public LinearLayout ConsentLinearLayout { get; set; }
        public TooltipButton ConsentTooltipButtonSmall { get; set; }
        public TooltipButton ConsentTooltipButtonLarge { get; set; }
        public AulaValidationErrorTextLayout ErrorTextLayout { get; set; }

        /// <summary>
        /// The list handler builds a new holder on each edit-mode bind, so the values passed here
        /// belong to the row currently shown.
        /// </summary>
        public SingleConsentEditHolder(View view, int position, SingleConsentResponseViewModel singleConsentResponseViewModel)
        {
            Position = position;
            SingleConsentResponseViewModel = singleConsentResponseViewModel;
            LargeConsentTextLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.LargeConsentTextLinearLayout);
            ConsentDescriptionTextView = view.FindViewById<TextView>(Resource.Id.ConsentDescriptionTextView);
            SmallConsentTextView = view.FindViewById<TextView>(Resource.Id.SmallConsentTextView);
            SmallConsentSwitch = view.FindViewById<ThreeStateSwitch>(Resource.Id.SmallConsentSwitch);
            ThirdConsentSwitch = view.FindViewById<ThreeStateSwitch>(Resource.Id.ThirdConsentSwitch);
            SecondConsentSwitch = view.FindViewById<ThreeStateSwitch>(Resource.Id.SecondConsentSwitch);
            FirstConsentSwitch = view.FindViewById<ThreeStateSwitch>(Resource.Id.FirstConsentSwitch);
            ConsentLinearLayout = view.FindViewById<LinearLayout>((Resource.Id.ConsentLinearLayout));
            ConsentTooltipButtonSmall = view.FindViewById<TooltipButton>(Resource.Id.ConsentTooltipButtonSmall);
            ConsentTooltipButtonLarge = view.FindViewById<TooltipButton>(Resource.Id.ConsentTooltipButtonLarge);
            // Both tooltip buttons get the same URL; the list handler shows only one of them for a
            // given row.
            ConsentTooltipButtonLarge.Setup(singleConsentResponseViewModel.SharingContactInformationTooltipUrl);
            ConsentTooltipButtonSmall.Setup(singleConsentResponseViewModel.SharingContactInformationTooltipUrl);
            ErrorTextLayout = view.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.ConsentListItemErrorLayout);

            // All four switches report to the same error layout, so the latest validation result
            // from any of them decides whether the error line shows.
            SmallConsentSwitch.OnAfterValidateChanged += HideErrorTextAfterSwitchSelected;
            ThirdConsentSwitch.OnAfterValidateChanged += HideErrorTextAfterSwitchSelected;
            SecondConsentSwitch.OnAfterValidateChanged += HideErrorTextAfterSwitchSelected;
            FirstConsentSwitch.OnAfterValidateChanged += HideErrorTextAfterSwitchSelected;
        }

        public void HideErrorTextAfterSwitchSelected(bool isShow)
        {
            // True shows the error line; false sets it to Gone, which also removes its space from
            // the layout.
            ErrorTextLayout.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
