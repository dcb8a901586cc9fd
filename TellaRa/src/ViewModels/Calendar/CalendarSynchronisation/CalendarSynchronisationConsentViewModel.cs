/*
 * Backs the calendar synchronisation consent screen: it exposes translated labels, holds a
 * PolicyAccepted flag seeded from the passed model, and saves it.
 * SetCalendarSynchronisationConsent first runs ValidatorManager on the view model, then asks for
 * confirmation when consent is being withdrawn, and only then sends the flag to
 * CalendarServiceManager. ConsentModel is static, so every instance shares it and each new
 * instance replaces it.
 */
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Models.Common;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Resx;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;

using CommonServiceLocator;

using I18NPortable;

using System;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation;

public class CalendarSynchronisationConsentViewModel : BaseViewModel
{
	public static string CalendarSynchronisationTitle => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_TITLE.Translate();
	public static string WhatIsCalendarSyncTitle => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_WHAT_IS_CONSENT_TITLE.Translate();
	public static string WhatIsCalendarSyncDescription => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_DECLARATION_DESCRIPTION.Translate();
	public static string ConsentTitle => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_DECLARATION_TITLE.Translate();
	public static string ConsentDescription => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_WHAT_IS_CONSENT_DESCRIPTION.Translate();
	public static string ConsentCheckboxText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_CHECKBOX_TEXT.Translate();
	public static string ConsentCheckboxErrorText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_CHECKBOX_ERROR_TEXT.Translate();
	public static string EditConsentText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_EDIT_BUTTON.Translate();
	public static string ConsentUpdatedToast => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_TOAST.Translate();
	public static string SaveButtonText => AppResources.CONFIRMBOX_OK_BTN.Translate().ToUpper();
    public bool CheckboxChecked { get; set; }
    public ControlValidationManager ControlValidationManager { get; } = new();

    private CalendarServiceManager _calendarServiceManager;

	/// <summary>
	/// Static and shared: it holds the model passed to whichever instance was constructed last.
	/// </summary>
	public static CalendarSynchronisationModel ConsentModel;
	public readonly bool IsEdit;


	public CalendarSynchronisationConsentViewModel(CalendarSynchronisationModel model, bool isEdit = false)
	{
		_calendarServiceManager = new CalendarServiceManager();
		ConsentModel = model;
		IsEdit = isEdit;
		// Starting from the stored value means an edit screen opens with the current consent
		// state.
		PolicyAccepted = model.PolicyAccepted;
	}
	
	/// <summary>
	/// Returns false if validation fails or the user cancels the dialog, and otherwise returns the
	/// service result. For example, in edit mode with the box unticked, CanSaveChanges is still
	/// true, so the call reaches the confirmation dialog.
	/// </summary>
	public async Task<bool> SetCalendarSynchronisationConsent()
	{
		var validation = await ValidatorManager.Validate(this);
		
		if (!validation.Success)
			return validation.Success;

		// Only a false flag needs confirmation; accepting consent goes straight to the update.
		if (!PolicyAccepted) 
		{
			var answer = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
				.Show(new ConfirmBoxTexts
				{
					Title = AppResources.WARNING_MODAL.Translate(),
					Description = AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_CONFIRM.Translate()
								  + Environment.NewLine
								  + AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_QUESTION.Translate(),
					CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
				});
			
			if (!answer)
				return false;
		}

		// The flag is sent as it stands, so true grants consent and false withdraws it.
		return await _calendarServiceManager.UpdateCalendarSynchronisationConsent(PolicyAccepted);
	}

	public override int GetHashCode()
	{
		// The hash depends on PolicyAccepted alone, so toggling the checkbox changes it and two
		// instances with the same flag hash equally.
		return Utils.GenerateHashCode(PolicyAccepted);
	}
    public bool PolicyAccepted { get; set; }

    /// <summary>
    /// On first setup (IsEdit false), the box must be ticked to pass. In edit mode this is always
    /// true, so unticking is allowed and leads to the withdrawal dialog.
    /// </summary>
    [IsTrue(
        ErrorMessageKey = nameof(AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CONSENT_CHECKBOX_ERROR_TEXT)
        )]
    public bool CanSaveChanges => PolicyAccepted || IsEdit;
}
