/*
 * Backs the detail screen for one calendar feed configuration held in ItemViewModel. It exposes
 * the feed links in raw and webcal form, picks texts by item type and signed-in role, and offers
 * delete, refresh and copy actions. Server calls go through one CalendarServiceManager per
 * instance, while dialogs and toasts use the dialog service resolved through ServiceLocator at
 * each call. Deleting and refreshing are both keyed by the current Configuration.Id. A refresh
 * writes back into ItemViewModel.Configuration, which the feed properties read on every access.
 */
using TellaRa.Models.Common;
using TellaRa.Resx;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using CommonServiceLocator;

using I18NPortable;

using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation;

/// <summary>
/// Shows an existing feed's links; every feed property assumes ItemViewModel.Configuration is not
/// null.
/// </summary>
public class CalendarSynchronisationDetailedOverviewViewModel
{
	/// <summary>
	/// Created in the constructor; the delete and refetch calls both go through this one instance.
	/// </summary>
	private readonly CalendarServiceManager _calendarServiceManager;
	
	/// <summary>
	/// Static and evaluated on each read, so role-based texts follow the profile signed in at that
	/// moment rather than at construction.
	/// </summary>
	private static bool IsLoggedInAsEmployee => ProfileManager.Instance.IsEmployee();
	/// <summary>
	/// Depends on the runtime type of the item, not on the viewer's role.
	/// </summary>
	private bool IsChildCalendarSyncDetail => ItemViewModel is ChildCalendarSynchronisationConfigurationViewModel;
	
	public static string CalendarSynchronisationDetailedOverviewTitle => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_TITLE.Translate();
	public static string CalendarSynchronisationDetailedOverviewEditButton => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_EDIT_BUTTON.Translate();
	
	public static string CalendarSynchronisationDetailedOverviewYearFeedTitle => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_YEAR_TITLE.Translate();
	private static string CalendarSynchronizationDetailedOverviewYearFeedDescriptionEmployee => AppResources.CALENDAR_SYNCHRONIZATION_DETAILED_YEAR_DESCRIPTION_EMPLOYEE.Translate();
	private static string CalendarSynchronizationDetailedOverviewYearFeedDescriptionGuardian => AppResources.CALENDAR_SYNCHRONIZATION_DETAILED_YEAR_DESCRIPTION_GUARDIAN.Translate();
	private static string CalendarSynchronizationDetailedOverviewYearFeedDescriptionChild => AppResources.CALENDAR_SYNCHRONIZATION_DETAILED_YEAR_DESCRIPTION_CHILD.Translate();

	public static string CalendarSynchronisationDetailedOverviewWeekFeedTitle => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_WEEK_TITLE.Translate();
	public static string CalendarSynchronisationDetailedOverviewWeekFeedDescription => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_WEEK_DESCRIPTION.Translate();
	public static string CalendarSynchronisationDetailedOverviewDownloadText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_DOWNLOAD.Translate();
	public static string CalendarSynchronisationDetailedOverviewDownloadSpecificText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_DOWNLOAD_SPECIFIC.Translate();
	public static string CalendarSynchronisationDetailedOverviewCopyText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_COPY.Translate();
	public static string CalendarSynchronisationDetailedOverviewDeleteButton => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_DELETE_BUTTON.Translate();

	private static string CalendarSynchronisationDetailedOverviewModalTextConfirm => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_MODAL_CONFIRM.Translate();
	private static string CalendarSynchronisationDetailedOverviewModalTextQuestion => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_MODAL_QUESTION.Translate();
	private static string CalendarSynchronisationDetailedOverviewModalToastSuccess => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_TOAST_SUCCESS.Translate();
	private static string CalendarSynchronisationDetailedOverviewCopiedText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_COPY_TEXT.Translate();
	
	/// <summary>
	/// Question comes before the confirmation line, the reverse of the consent warning's order.
	/// </summary>
	static string DeleteFeedModalText => CalendarSynchronisationDetailedOverviewModalTextQuestion +
	                                     Environment.NewLine +
	                                     CalendarSynchronisationDetailedOverviewModalTextConfirm;
	
	/// <summary>
	/// Built once per instance, so the texts use the language active when the view model was
	/// created.
	/// </summary>
	private readonly ConfirmBoxTexts _confirmBox = new()
	{
		Title = AppResources.WARNING_MODAL.Translate(),
		Description = DeleteFeedModalText,
		OKBtnTxt = AppResources.BUTTON_YES.Translate(),
		CancelBtnTxt = AppResources.MESSAGE_CANCEL.Translate(),
	};

	private static string CalendarSynchronisationDetailedOverviewRemarkEmployee => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_REMINDER_TEXT_EMPLOYEE.Translate();
	private static string CalendarSynchronisationDetailedOverviewRemarkGuardian => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_REMINDER_TEXT_PARENT.Translate();
	public static string CalendarSynchronisationDetailedOverviewRemark => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_DETAILED_OVERVIEW_REMINDER_TEXT_REMARK.Translate();
	/// <summary>
	/// Only two outcomes: any profile that is not an employee gets the guardian remark, whatever
	/// else it is.
	/// </summary>
	public static string CalendarSynchronisationDetailedOverviewRemarkText => IsLoggedInAsEmployee ? CalendarSynchronisationDetailedOverviewRemarkEmployee : CalendarSynchronisationDetailedOverviewRemarkGuardian;

	public CalendarSynchronisationDetailedOverviewViewModel(CalendarSynchronisationConfigurationItemViewModel itemViewModel)
	{
		// Stored without a null check; every feed, picture and name property dereferences it.
		ItemViewModel = itemViewModel;
		_calendarServiceManager = new CalendarServiceManager();
	}

	public ImageViewModel ProfilePicture => ItemViewModel.ProfilePicture;
	public string DisplayName => ItemViewModel.DisplayName;

	/// <summary>
	/// Raw links are kept for download and copy; the Webcal forms below are for opening in a
	/// calendar app.
	/// </summary>
	public string YearFeed => ItemViewModel.Configuration.OneYearFeed;
	public string WeekFeed => ItemViewModel.Configuration.OneWeekFeed;
	public string WeekFeedWebcalUrl => GetCalendarFeedWebcalURL(ItemViewModel.Configuration.OneWeekFeed);
	public string YearFeedWebcalUrl => GetCalendarFeedWebcalURL(ItemViewModel.Configuration.OneYearFeed);

	/// <summary>
	/// Returns true only when the user confirmed and the delete call returned true; the success
	/// toast shows only then.
	/// </summary>
	public async Task<bool> DeleteFeedModal()
	{
		// The service is resolved at call time; the dialog shows the question line, then the
		// confirmation line, with Yes and Cancel buttons.
		var answer = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(_confirmBox);

		if (!answer)
			return false;

		var deleted = await DeleteCalendarSynchronisationConfiguration();

		if (!deleted)
			return false;

        ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
			.ShowToast(CalendarSynchronisationDetailedOverviewModalToastSuccess, CustomViews.AulaToast.AulaToastType.Success);

        // answer can only be true here, so this always returns true.
        return answer;
	}

	private Task<bool> DeleteCalendarSynchronisationConfiguration()
	{
	    // Reads Configuration.Id at call time, so after a refresh the delete targets the refreshed
	    // configuration's Id.
	    return _calendarServiceManager.DeleteCalendarSynchronisationConfiguration(ItemViewModel.Configuration.Id);
	}

	/// <summary>
	/// Keeps the old configuration when the lookup returns null, so the screen never loses its
	/// links.
	/// </summary>
	public async Task GetUpdatedCalendarSynchronisationConfigurationAsync()
	{
		// The lookup uses the current Id; any non-null result replaces the configuration, and the
		// link properties read the new values from then on.
		ItemViewModel.Configuration = await _calendarServiceManager.GetFeedConfigurationById(ItemViewModel.Configuration.Id) ?? ItemViewModel.Configuration;
	}
	
	/// <summary>
	/// The copied toast appears before the clipboard write finishes or could fail.
	/// </summary>
	public async Task CopyTextToClipboardAsync(string url)
	{
	    // The caller chooses which string to pass, raw or webcal, and it is written to the
	    // clipboard unchanged.
	    ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
	        .ShowToast(CalendarSynchronisationDetailedOverviewCopiedText, CustomViews.AulaToast.AulaToastType.Success);
	    await Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync(url);
	}

	static string GetCalendarFeedWebcalURL(string urlToConvert)
	{
		return Regex.Replace(urlToConvert, "https://", "webcal://", RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// A child's feed wins over the viewer's role; otherwise anyone not signed in as an employee
	/// gets the guardian text.
	/// </summary>
	public string GetCalendarSyncYearFeedText()
	{
		// An employee viewing a child's feed gets the child text, because this check runs before
		// the role check.
		if (IsChildCalendarSyncDetail)
			return CalendarSynchronizationDetailedOverviewYearFeedDescriptionChild;
		
		if (!IsLoggedInAsEmployee)
			return CalendarSynchronizationDetailedOverviewYearFeedDescriptionGuardian;
		return CalendarSynchronizationDetailedOverviewYearFeedDescriptionEmployee;
	}

	public CalendarSynchronisationConfigurationItemViewModel ItemViewModel { get; }
}
