/*
 * Drives the screen that creates or updates one profile's calendar feed configuration.
 * LoadAvailableEventTypes fills EventTypeItems from the service, and it must run before saving
 * because the list starts empty. SetCalendarSynchronisationConfiguration validates, then sends an
 * update request when the wrapped item already has a configuration and a create request otherwise.
 * Both requests use the event types that are currently selected.
 */
using TellaRa.Models.Calendar.CalendarSynchronisation;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Resx;
using TellaRa.Services.CrossPlatform;
using TellaRa.Enums.Calendar;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;

using CommonServiceLocator;

using I18NPortable;

using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Calendar.CalendarSynchronisation;

public class CalendarSynchronisationCreationViewModel : IViewModelValidation
{
	public static string CalendarSynchronisationCreateTitle => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_TITLE.Translate();
	public static string CalendarSynchronisationCreateDescription => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_DESCRIPTION.Translate();
	public static string CalendarSynchronisationCreateDescriptionExisting => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_DESCRIPTION_EXISTING.Translate();
	public static string CalendarSynchronisationTypes => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_TYPES.Translate();
	public static string CalendarSynchronisationTypesDescription => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_TYPES_DESCRIPTION.Translate();
	public static string CalendarSynchronisationCreateButton => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_BUTTON_CREATE.Translate();
	public static string CalendarSynchronisationErrorText => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_ERROR_TEXT.Translate();
	public static string CalendarSynchronisationCreatedToast => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_CRETED_TOAST.Translate();
	public static string CalendarSynchronisationUpdatedToast => AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_UPDATED_TOAST.Translate();
	public static string CalendarSynchronisationSaveButton => AppResources.BUTTON_SAVE.Translate();
    public CalendarSynchronisationConfigurationItem feedConfiguration { get; set; }

    [IsTrue(
	    ErrorMessageKey = nameof(AppResources.CALENDAR_TOOLBAR_CALENDAR_SYNCHRONIZATION_CREATE_ERROR_TEXT)
	    )]
    public bool ConfigurationIsSet => EventTypeItems.Any(x => x.IsSelected);
    public ImageViewModel ProfilePicture => _configuration.ProfilePicture;
    public string DisplayName => _configuration.DisplayName;
    /// <summary>
    /// Items are appended and never cleared, so each call to LoadAvailableEventTypes adds another
    /// full set.
    /// </summary>
    public List<CalendarSynchronizationConfigurationSelectionItem> EventTypeItems = new();
    public ControlValidationManager ControlValidationManager { get; } = new();

    private CalendarServiceManager _calendarServiceManager;
	private CalendarSynchronisationConfigurationItemViewModel _configuration;

	public CalendarSynchronisationCreationViewModel(CalendarSynchronisationConfigurationItemViewModel itemViewModel)
	{
		_configuration = itemViewModel;
		_calendarServiceManager = new CalendarServiceManager();
	}

	/// <summary>
	/// Fetches the event types the service offers and wraps each one as a selectable item. Each
	/// item is pre-ticked when the existing configuration already filters on it.
	/// </summary>
	public async Task LoadAvailableEventTypes()
	{
		var eventTypes = await _calendarServiceManager.GetEventTypesForCalendarFeed();

		foreach (var eventType in eventTypes)
		{
			// A missing configuration gives false through the null-conditional chain, so a new
			// feed starts with nothing ticked. Matching compares the string form of the event type
			// against the stored filter strings.
			bool isSelected = _configuration.Configuration?.Filters.Contains(EventTypeUtils.ToEventTypeString(eventType)) ?? false;
			var item = new CalendarSynchronizationConfigurationSelectionItem(eventType, isSelected);
			EventTypeItems.Add(item);
		}
	}
	/// <summary>
	/// Returns false when no event type is selected. Otherwise it returns the result of the update
	/// or create call.
	/// </summary>
	public async Task<bool> SetCalendarSynchronisationConfiguration()
	{
		var validation = await ValidatorManager.Validate(this);

		if (!validation.Success)
			return validation.Success;

		if (_configuration.HasConfiguration)
		{
			// The success toast is shown before the request is awaited, so it appears whatever the
			// service returns.
			ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
				.ShowToast(CalendarSynchronisationUpdatedToast, CustomViews.AulaToast.AulaToastType.Success);
			
			return await _calendarServiceManager.UpdateCalendarSynchronisationConfiguration(GenerateUpdateConfigurationRequest());
		}

		ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
			.ShowToast(CalendarSynchronisationCreatedToast, CustomViews.AulaToast.AulaToastType.Success);
		
		return await _calendarServiceManager.CreateCalendarSynchronisationConfiguration(GenerateCreateConfigurationRequest());
	}

	private CreateCalendarSynchronizationConfigurationRequest GenerateCreateConfigurationRequest()
	{
		// A guardian profile gets a weekly feed; any other profile gets false.
		return new CreateCalendarSynchronizationConfigurationRequest()
		{
			InstitutionProfileId = _configuration.InstitutionProfileId,
			Weekly = ProfileManager.Instance.IsGuardian(),
			Filters = EventTypeItems.Where(x => x.IsSelected).Select(y => y.ConfigurationEventType).ToList()
		};
	}

	/// <summary>
	/// This is reached only when HasConfiguration is true, which is why Configuration.Id is read
	/// without a null check.
	/// </summary>
	private UpdateCalendarSynchronizationConfigurationRequest GenerateUpdateConfigurationRequest()
	{
		return new UpdateCalendarSynchronizationConfigurationRequest()
		{
			CalendarFeedConfigurationId = _configuration.Configuration.Id,
			Filters = EventTypeItems.Where(x => x.IsSelected).Select(y => y.ConfigurationEventType).ToList()
		};
	}
}
