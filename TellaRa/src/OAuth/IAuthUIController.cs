namespace TellaRa.OAuth
{
	/// <summary>
	/// Screens and dialogs the sign-in flow drives.
	/// </summary>
	public interface IAuthUIController
	{
		void StartOnboarding();

		void EnterPincode();

		void DisplayErrorMessage(string errorTitle, string errorMessage, string OkButtonText);

		/// <summary>
		/// Displays an error message, with a custom okButton and a cancel button.
		/// </summary>
		/// <param name="errorTitle">Error title.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <param name="OkButtonText">OK button text.</param>
		/// <param name="cancelText">Cancel button text.</param>
		void DisplayErrorMessageWithLink(string errorTitle, string errorMessage, string OkButtonText, string cancelText);

		/// <summary>
		/// Offers a step-up sign-in the user can decline.
		/// </summary>
		void WarningSuggestStepUp(string title, string message, string ok, string cancel);

		/// <summary>
		/// Shows that a step-up sign-in is needed to continue.
		/// </summary>
		void WarningStepupIsNeeded(string title, string message, string ok, string cancel);

		/// <summary>
		/// Opens the one-time password page.
		/// </summary>
		void StartOTPPage();

		void HideLoginOptions();

		void LoadLoginOptions();

		/// <summary>
		/// ShowSpinner and HideSpinner should be called in pairs.
		/// </summary>
		void ShowSpinner();

		void HideSpinner();
	}
}
