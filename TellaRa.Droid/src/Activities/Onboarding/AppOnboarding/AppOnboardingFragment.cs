/*
 * Builds the app onboarding step where the user accepts data access and enters a PIN twice.
 * OnCreateView inflates the layout and sets every label and placeholder from
 * AppOnboardingViewModel constants. It then wires the PIN fields and the checkbox so that each
 * edit or toggle is written straight into the shared OnboardingViewModel's AppOnboardingViewModel.
 * The fragment keeps no input state of its own. Validation of the acceptance is registered with
 * that view model's ControlValidationManager under the AcceptedDataAccess property name.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.ViewModels.Onboarding;

namespace TellaRa.Droid.Activities.Onboarding.AppOnboarding
{
	public class AppOnboardingFragment : Fragment
	{

		OnboardingViewModel _onboardingViewModel;

		public AppOnboardingFragment(OnboardingViewModel onboardingViewModel) 
		{
			_onboardingViewModel = onboardingViewModel;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var v = inflater.Inflate(Resource.Layout.onboarding_app, container, false);

			TextView appOnboardingTitle = v.FindViewById<TextView>(Resource.Id.appOnboardingTitle);

			TextView appOnboardingDescription = v.FindViewById<TextView>(Resource.Id.appOnboardingDescription);

			AulaCheckbox aulaCheckbox = v.FindViewById<AulaCheckbox>(Resource.Id.appOnboardingAcceptCondition);

			TextView appOnboardingPinTitle = v.FindViewById<TextView>(Resource.Id.appOnboardingPinTitle);

			TextView appOnboardingPinDescription = v.FindViewById<TextView>(Resource.Id.appOnboardingPinDescription);

			TextView appOnboardingPinLabel = v.FindViewById<TextView>(Resource.Id.appOnboardingPinLabel);

			EditText appOnboardingPinField = v.FindViewById<EditText>(Resource.Id.appOnboardingPinField);

			TextView appOnboardingPinLabelReentry = v.FindViewById<TextView>(Resource.Id.appOnboardingPinLabelReentry);

			EditText appOnboardingPinFieldReentry = v.FindViewById<EditText>(Resource.Id.appOnboardingPinFieldReentry);

			AulaValidationErrorTextLayout appOnboardingPinLabelValidation = v.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.appOnboardingValidatePinLayout);

			appOnboardingTitle.Text = AppOnboardingViewModel.DATA_ACCESS_TITLE;
			appOnboardingDescription.Text = AppOnboardingViewModel.DATA_ACCESS_DESCRIPTION;
			aulaCheckbox.Text = AppOnboardingViewModel.DATA_ACCESS_SWITCH_TEXT;
			appOnboardingPinTitle.Text = AppOnboardingViewModel.PINCODE_TITLE;
			appOnboardingPinDescription.Text = AppOnboardingViewModel.PINCODE_DESCRIPTION;
			appOnboardingPinLabel.Text = AppOnboardingViewModel.PINCODE_LABEL;
			appOnboardingPinLabelReentry.Text = AppOnboardingViewModel.PINCODE_LABEL_REENTRY;
			appOnboardingPinFieldReentry.Hint = AppOnboardingViewModel.PIN2_PLACEHOLDER;
			// Both PIN fields use the same grey hint colour, read from the resources of the MAUI
			// application context rather than from this fragment's context.
			appOnboardingPinFieldReentry.SetHintTextColor(Microsoft.Maui.ApplicationModel.Platform.AppContext.Resources.GetColor(Resource.Color.aulaGrey5));
			appOnboardingPinField.Hint = AppOnboardingViewModel.PIN1_PLACEHOLDER;
			appOnboardingPinField.SetHintTextColor(Microsoft.Maui.ApplicationModel.Platform.AppContext.Resources.GetColor(Resource.Color.aulaGrey5));
			// These handlers copy the whole field text on every change, so Pin and ValidationPin
			// always hold the latest text. After the user clears a field, they hold an empty
			// string.
			appOnboardingPinField.TextChanged += PinField_TextChanged;
			appOnboardingPinFieldReentry.TextChanged += RetypePinField_TextChanged;
			// OnSelectedChanged passes the checkbox's new bool state to the handler.
			aulaCheckbox.OnSelectedChanged += AulaCheckbox_Click;

			appOnboardingPinField.TextChanged += (sender, e) => { _onboardingViewModel.AppOnboardingViewModel.Pin = e.Text.ToString(); };
			appOnboardingPinLabelReentry.TextChanged += (sender, e) => { _onboardingViewModel.AppOnboardingViewModel.ValidationPin = e.Text.ToString(); };

			// The checkbox is registered under nameof the property, so the key is the exact
			// property name that AulaCheckbox_Click writes. SetupValidation then links the error
			// layout where validation messages for the checkbox are shown.
			_onboardingViewModel.AppOnboardingViewModel.ControlValidationManager.SubscribeValidation(aulaCheckbox, nameof(_onboardingViewModel.AppOnboardingViewModel.AcceptedDataAccess));
			aulaCheckbox.SetupValidation(appOnboardingPinLabelValidation);

			return v;

		}

		/// <summary>
		/// The handler casts sender to EditText, so it may only be attached to EditText controls.
		/// The handler below follows the same rule.
		/// </summary>
		void RetypePinField_TextChanged(object sender, TextChangedEventArgs e)
		{
			_onboardingViewModel.AppOnboardingViewModel.ValidationPin = ((EditText)sender).Text;
		}

		void PinField_TextChanged(object sender, TextChangedEventArgs e)
		{
			_onboardingViewModel.AppOnboardingViewModel.Pin = ((EditText)sender).Text;
		}

		/// <summary>
		/// Stores the reported state as AcceptedDataAccess, which is the property the validation
		/// subscription in OnCreateView is keyed to.
		/// </summary>
		void AulaCheckbox_Click(bool state)
		{
			_onboardingViewModel.AppOnboardingViewModel.AcceptedDataAccess = state;
		}
	}
}
