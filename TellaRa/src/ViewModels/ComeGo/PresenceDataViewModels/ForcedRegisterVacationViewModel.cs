/*
 * Lets a guardian or employee answer a vacation registration request for one child, day by day,
 * optionally with entry and exit times. An instance is built either from a notification or from an
 * existing registration, and then LoadRegisterVacationRequestData fills it. That call builds the
 * week-grouped day list, fetches the presence configuration, applies opening hours and aligns each
 * week's whole-week cell with its day cells. VacationDateList is the shared state that the
 * whole-week helpers, validation and SendRequestVacation all read and change in place.
 * PresenceConfiguration is static, so every instance sees the most recently loaded value.
 */
using TellaRa.Models.Common;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;
using TellaRa.Models.Notification.Api;
using TellaRa.Enums.Notifications;
using CommonServiceLocator;
using TellaRa.Services.CrossPlatform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using TellaRa.Interfaces;
using TellaRa.Enums.ComeGo;
using TellaRa.DTOs.Calendar.Vacation;
using TellaRa.Models.Calendar.Vacation;
using TellaRa.ViewModels.Notification.NotificationAreaViewModels;
using TellaRa.Models.ProfileModels;
using TellaRa.DTOs.ComeGo;

namespace TellaRa.ViewModels.ComeGo.PresenceDataViewModels
{
	/// <summary>
	/// The two constructors differ in where the day list comes from: the notification path leaves
	/// it empty so it is generated later, and the existing-registration path builds it from the
	/// stored response days.
	/// </summary>
	public class ForcedRegisterVacationViewModel : BaseViewModel, IViewModelValidation, IVacationRequestWholeWeekSynchronization
	{
		#region UI thingys
		
		public static string PAGE_TITLE => "PRESENCE_REGISTER_VACATION_REQUEST_VIEW_TITLE".Translate().ToUpper();
		
		public static string TEXT_VACATION_REGISTRATION_TITLE => "CALENDAR_REQUEST_VACATION_TITLE".Translate();

		public static string TEXT_VACATION_FULL_PERIOD => "MOBILE_PRESENCE_REGISTER_VACATION_NEEDS_CARE_WHOLE_PERIOD".Translate();

		public static string TEXT_SAVE_BUTTON => "BUTTON_SAVE".Translate();
		public static string TEXT_DELETE_BUTTON => "DELETE".Translate();

		public static string TEXT_EDIT_BUTTON => "BUTTON_EDIT".Translate();

		public static string TEXT_DEADLINE_TITLE => "CALENDAR_DEADLINE_VIEW_LABEL_TITLE".Translate();

		public static string TEXT_FROM_TITLE => "FROM".Translate();

		public static string TEXT_CANCEL_BUTTON => "CANCEL".Translate().ToUpper();

		public static string TEXT_TO_TITLE => "POSTS_CREATE_LABEL_TO".Translate();

		public static string WARNING_VACATION_REQUEST_ANSWERED => "CALENDAR_WARNING_VACATION_REQUEST_ANSWERED".Translate();

		public static string OVER_DEADLINE_OR_NOT_ALLOWED_TO_EDIT_VACATION_REGISTRATION_TEXT => "OVER_DEADLINE_OR_NOT_ALLOWED_TO_EDIT_VACATION_REGISTRATION_TEXT".Translate();

		public static string NOTE_TITLE_TEXT => "CALENDAR_VACATION_NOTE_TITLE".Translate();

		public static string NOTE_TEXT => "VACATION_REQUEST_NOTE".Translate();
		#endregion
		
		/// <summary>
		/// Holds the request name plus the child's name on the notification path, or the stored
		/// registration title with its first character upper-cased.
		/// </summary>
		public string TitleTxt;
		private readonly CalendarServiceManager _calendarServiceManager;
		private readonly NotificationServiceManager _notificationServiceManager;
		private readonly ComeGoServiceManager _comeGoServiceManager;
		/// <summary>
		/// Always true on the notification path; on the existing-registration path it is copied
		/// from the stored registration.
		/// </summary>
		public bool IsMissingAnswer;
		/// <summary>
		/// Only the notification constructor sets this to true, so for existing registrations
		/// BackButtonText shows the cancel text.
		/// </summary>
		public readonly bool ShouldUseBackBehaviourForComingFromNotification;
		/// <summary>
		/// Stays null on the notification path, which is why its readers below use null-conditional
		/// access.
		/// </summary>
		public VacationRegistrationResponseForGuardianDto _existingVacationRegistration;

		/// <summary>
		/// Leaves VacationDateList empty, so LoadVacationDateList later generates the weeks from
		/// StartDate and EndDate.
		/// </summary>
		public ForcedRegisterVacationViewModel(NotificationCalendarViewModel notification)
		{
			_calendarServiceManager = new CalendarServiceManager();
			_notificationServiceManager = new NotificationServiceManager();
			_comeGoServiceManager = new ComeGoServiceManager();
			Notification = notification;
			ResponseDeadline = notification.ResponseDeadline;
			// The child is looked up by the same id among both the child profiles and the
			// relations, and RelatedProfile prefers the child values field by field.
			RelatedChild = new RelatedProfile(GetChildProfileFromId(Notification.RelatedChildInstitutionProfileId), GetRelatedProfileFromId(Notification.RelatedChildInstitutionProfileId));
			ChildInstitutionProfileId = Notification.RelatedChildInstitutionProfileId;
			IsMissingAnswer = true;
			IsPresenceTimesRequired = Notification.IsPresenceTimesRequired;
			// RelatedChild must already be set because RelatedChildName reads it. For example,
			// request name "Summer" and child "Anna" give "Summer - Anna"; an empty name gives the
			// translated title, a space, and the child's name.
			TitleTxt = !string.IsNullOrEmpty(Notification.VacationRequestName) ? Notification.VacationRequestName + " - " + RelatedChildName : TEXT_VACATION_REGISTRATION_TITLE + " " + RelatedChildName;
			ShouldUseBackBehaviourForComingFromNotification = true;
		}

		/// <summary>
		/// The order matters. Opening hours use the date range of the list built first, and the
		/// whole-week sync runs last so week cells reflect template times and opening hours already
		/// placed on the days.
		/// </summary>
		public async Task LoadRegisterVacationRequestData()
		{
			await LoadVacationDateList();
			await LoadPresenceConfiguration(RelatedChildInstitutionCode);
			await LoadOpeningHours();
			SetWholeWeekValuesForAllLoadedWeeks();
		}
		
		private void SetWholeWeekValuesForAllLoadedWeeks()
		{
			for (int index = 0; index < VacationDateList.Count; index++)
			{
				// Only weeks with more than one entry are synced; the reference day is the first
				// open individual day, or the week's first entry when every day is closed.
				if (VacationDateList[index]?.VacationDates?.Count > 1)
					SyncWholeWeekCellWithDateCells(index, GetSelectableDateViewmodelsInSection(index).FirstOrDefault() ?? VacationDateList[index].VacationDates[0]);
			}
		}

		/// <summary>
		/// Copies the come-go notification fields into a calendar notification; Expires is not set
		/// on this path.
		/// </summary>
		public static ForcedRegisterVacationViewModel FromNotificationComeGoViewModel(NotificationComeGoViewModel notification)
		{
			return new ForcedRegisterVacationViewModel(new NotificationCalendarViewModel()
			{
				IsPresenceTimesRequired = notification.IsPresenceTimesRequired,
				StartDate = notification.StartDate,
				EndDate = notification.EndDate,
				NoteToGuardians = notification.NoteToGuardians,
				ResponseDeadline = notification.ResponseDeadline,
				VacationRegistrationResponseId = notification.VacationRegistrationResponseId,
				RelatedChildInstitutionProfileId = notification.RelatedChildInstitutionProfileId,
				VacationRequestName = notification.VacationRequestName
			});
		}

		/// <summary>
		/// Used when an earlier response is reopened; the stored response days become the day list,
		/// so LoadVacationDateList keeps them instead of generating new weeks.
		/// </summary>
		public ForcedRegisterVacationViewModel(VacationRegistrationResponseForGuardianDto existingVacationRegistration)
		{
			_existingVacationRegistration = existingVacationRegistration;
			_calendarServiceManager = new CalendarServiceManager();
			_notificationServiceManager = new NotificationServiceManager();
			_comeGoServiceManager = new ComeGoServiceManager();
			Notification = new NotificationCalendarViewModel()
			{
				IsPresenceTimesRequired = _existingVacationRegistration.VacationRegistration.IsPresenceTimesRequired,
				NoteToGuardians = _existingVacationRegistration.VacationRegistration.NoteToGuardian,
				StartDate = _existingVacationRegistration.VacationRegistration.StartDate,
				EndDate = _existingVacationRegistration.VacationRegistration.EndDate,
				Expires = _existingVacationRegistration.VacationRegistration.ResponseDeadline,
				VacationRegistrationResponseId = _existingVacationRegistration.VacationRegistrationResponse.VacationRegistrationResponseId,
				ResponseDeadline = _existingVacationRegistration.VacationRegistration.ResponseDeadline
			};

			ResponseDeadline = _existingVacationRegistration.VacationRegistration.ResponseDeadline;
			NoteFromGuardian = _existingVacationRegistration.VacationRegistrationResponse.Comment;
			TitleTxt = _existingVacationRegistration.VacationRegistration.Title.ToUpperFirstCharacter();
			IsPresenceTimesRequired = Notification.IsPresenceTimesRequired;
			IsMissingAnswer = existingVacationRegistration.VacationRegistration.IsMissingAnswer;
			RelatedChild = new RelatedProfile(GetChildProfileFromId(_existingVacationRegistration.VacationRegistrationResponse.ChildId), GetRelatedProfileFromId(_existingVacationRegistration.VacationRegistrationResponse.ChildId));
			// Only the current profile's own children can match; with no match the property
			// receives the default of the id type.
			ChildInstitutionProfileId = ProfileManager.Instance.Profile.Children.Select(child => child.InstProfileId).FirstOrDefault(id => id == _existingVacationRegistration.VacationRegistrationResponse.ChildId);

			var existingDates = new List<GuardianRegisterVacationIntervals>();
			// Each stored response day is wrapped as an interval before being grouped into weeks.
			_existingVacationRegistration.VacationRegistrationResponse.Days.ToList().ForEach(x => { existingDates.Add(new GuardianRegisterVacationIntervals(x)); });
			VacationDateList = GenerateExistingVacationDateList(existingDates.ToArray());
		}

		private async Task LoadVacationDateList()
		{
			// An existing list is reused so stored answers are not replaced by freshly generated
			// empty weeks.
			var resultVacationWeeks = VacationDateList.Any()
				? VacationDateList
				: WeekVacationDate.GenerateWeekVacationDateList(StartDate, EndDate, IsPresenceTimesRequired);

			// Schedule templates are fetched only when times are required and the child's profile
			// id is known.
			if (RelatedChild.ChildInstitutionProfileId.HasValue && IsPresenceTimesRequired)
			{
				// The request starts no earlier than today, e.g. a start three days ago becomes
				// today's date, while a future start is kept as it is.
				var start = StartDate.Date > DateTime.Now.Date ? StartDate : DateTime.Now.Date;
				var schedulesRequest = new PresenceSchedulesRequestModel(RelatedChild.ChildInstitutionProfileId.Value.ToSingleElementList(), start, EndDate);
				var presenceTemplate = await _comeGoServiceManager.GetPresenceSchedules(schedulesRequest);
				// A null or empty result leaves the weeks untouched.
				if (presenceTemplate != null && presenceTemplate.Any())
				{
					resultVacationWeeks = SetTemplateTimesOnVacationDays(presenceTemplate, resultVacationWeeks);
				}
			}
			VacationDateList = resultVacationWeeks;
		}

		private List<WeekVacationDate> SetTemplateTimesOnVacationDays(List<ChildComeGoInfoViewModel> presenceTemplate, List<WeekVacationDate> generatedVacationWeeks)
		{
			// Only the first child's templates are used; an empty fallback makes every lookup
			// below return null, so days keep their times.
			var sunToSatTemplates = presenceTemplate?.FirstOrDefault()?.DayTemplates ?? new List<TellaRa.DTOs.ComeGo.PresenceDataViewModels.PresenceDaySchedule>();
			var resultVacationWeeks = new List<WeekVacationDate>();

			foreach (var vacationWeek in generatedVacationWeeks)
			{
				// Past days are skipped and keep whatever times they already had.
				foreach (var generatedVacationDay in vacationWeek.VacationDates.Where(x => x.Date.Date >= DateTime.Today))
				{
					var presenceDayTemplate = sunToSatTemplates.FirstOrDefault(x => x.ByDate.Date == generatedVacationDay.Date.Date);
					MergeEntryAndExitTimes(presenceDayTemplate, generatedVacationDay);
				}
				// Weeks are added as the same objects, so the days are changed in place.
				resultVacationWeeks.Add(vacationWeek);
			}
			return resultVacationWeeks;
		}

		private static void MergeEntryAndExitTimes(TellaRa.DTOs.ComeGo.PresenceDataViewModels.PresenceDaySchedule presenceDayTemplate, VacationDateRegisterViewModel vacationDay)
		{
			// Only values present in the template overwrite the day; a missing template changes
			// nothing but the baseline.
			if (presenceDayTemplate?.EntryTime.HasValue == true)
				vacationDay.EntryTime = presenceDayTemplate.EntryTime.Value;
			if (presenceDayTemplate?.ExitTime.HasValue == true)
				vacationDay.ExitTime = presenceDayTemplate.ExitTime.Value;
			
			// Records the merged times as the baseline that whole-week comparison and reset read
			// later.
			vacationDay.UpdatePreviousValues();
		}

		private async Task<bool> LoadOpeningHours()
		{
			var openingHours = new List<OpeningHoursDto>();
			// Entries with a default Date are dropped so they cannot become the start of the
			// requested range.
			IReadOnlyList<VacationDateRegisterViewModel> sortedVacationDates = VacationDateList.SelectMany(x => x.VacationDates).OrderBy(y => y.Date).Where(date => date.Date != default).ToList();
			DateTime? from = sortedVacationDates.FirstOrDefault()?.Date;
			DateTime? to = sortedVacationDates.LastOrDefault()?.Date;
			// Without any dated entry no request is made and the method returns false.
			if (from != null)
			{
				// Employees and other users fetch opening hours through different calls with the
				// same arguments.
				if (ProfileManager.Instance.IsEmployee())
				{
					List<OpeningHoursDto> institutionOpeningHours = await ParentsComeGoViewModel.GetOpeningHoursAsEmployee(RelatedChildInstitutionCode, from.Value, to.Value);
					if (institutionOpeningHours != null) openingHours.AddRange(institutionOpeningHours);
				}
				else
				{
					List<OpeningHoursDto> institutionOpeningHours = await ParentsComeGoViewModel.GetOpeningHours(RelatedChildInstitutionCode, from.Value, to.Value);
					if (institutionOpeningHours != null) openingHours.AddRange(institutionOpeningHours);
					
				}
			}

			// Returns true only when at least one opening-hours entry was applied to the days.
			if (openingHours?.Any() == true)
			{
				SetOpeningHoursOnVacationDates(openingHours);
				return true;
			}

			return false;
		}

		private InstitutionProfileChild GetChildProfileFromId(long? childId)
		{
			// A null id becomes -1, so it matches only a profile whose id is -1.
			return ProfileManager.Instance?.AllChildrenInstitutionProfiles?.FirstOrDefault(x => x?.InstitutionProfileId == childId.GetValueOrDefault(-1));
		}
        private RelationProfile GetRelatedProfileFromId(long? childId)
        {
            // Same lookup as above, but among the relations of the current institution profile.
            return ProfileManager.Instance?.Profile.InstitutionProfile?.Relations.FirstOrDefault(x => x?.InstitutionProfileId == childId.GetValueOrDefault(-1));
        }

        /// <summary>
        /// WeekVacationDate does the grouping into weeks, using IsPresenceTimesRequired, so that
        /// property must be set before this is called.
        /// </summary>
        public List<WeekVacationDate> GenerateExistingVacationDateList(GuardianRegisterVacationIntervals[] existingVacationRegistration)
		{
			return WeekVacationDate.SortGuardianRegisterVacationIntervalsListPrWeek(existingVacationRegistration, IsPresenceTimesRequired);
		}

		#region Data Getter

		/// <summary>
		/// Falls back to the current time when there is no deadline, though
		/// ShouldShowResponseDeadline hides it in that case.
		/// </summary>
		public string DeadlineDateString => DateUtils.GetFullDateIncludingWeekName(ResponseDeadline ?? DateTime.Now);

		public string FromDateString => DateUtils.GetFullDateIncludingWeekName(StartDate);

		public string ToDateString => DateUtils.GetFullDateIncludingWeekName(EndDate);

		public string NoteToGuardians => Notification.NoteToGuardians;

		public bool IsPresenceTimesRequired { get; set; }
		public bool ShouldShowResponseDeadline => ResponseDeadline.HasValue;

		public NotificationCalendarViewModel Notification { get; }

		[AulaInnerValidation]
		public List<WeekVacationDate> VacationDateList { get; private set; } = new List<WeekVacationDate>();

		public string NoteFromGuardian { get; set; } = "";

		public string BackButtonText => !ShouldUseBackBehaviourForComingFromNotification ? TEXT_CANCEL_BUTTON : string.Empty;

		public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

		/// <summary>
		/// Static, so a value loaded for one instance is seen by all of them; only employees ever
		/// load it.
		/// </summary>
		private static PresenceConfigurationResultModel PresenceConfiguration { get; set; }

		/// <summary>
		/// Requires the notification to carry a start date; EndDate below has the same requirement.
		/// </summary>
		public DateTime StartDate => Notification.StartDate.Value;

		public DateTime EndDate => Notification.EndDate.Value;

		public DateTime? ResponseDeadline { get; set; }
		public RelatedProfile RelatedChild { get; set; }
		public string RelatedChildName => RelatedChild?.ChildName ?? "";
		public string RelatedChildMetadata => RelatedChild?.ChildMetadata ?? "";
		public string RelatedChildInstitutionCode => RelatedChild?.ChildInstitutionCode ?? "";
		public long? ChildInstitutionProfileId { get; set; }

		#endregion

		/// <summary>
		/// Builds the payload: sorted individual days with a decision, with times kept only for
		/// coming days when times are required. For example, a day marked not coming with an 08:00
		/// entry is sent with no times and IsComing false.
		/// </summary>
		private List<GuardianRegisterVacationIntervals> GetVacationIntervals()
		{
			return VacationDateList
				.SelectMany(x => x.VacationDates).OrderBy(date => date.Date)
				.Where(date => !date.IsWholeWeekSelection && date.IsComing.HasValue)
				.Select(date => new GuardianRegisterVacationIntervals
				{
					Date = date.Date,
					EntryTime = IsPresenceTimesRequired && date.IsComing == true ? date.EntryTime : (DateTime?)null,
					ExitTime = IsPresenceTimesRequired && date.IsComing == true ? date.ExitTime : (DateTime?)null,
					IsComing = date.IsComing == true
				})
				.ToList();
		}

		/// <summary>
		/// Passes for a null note or one of up to 250 characters; a 251-character note fails.
		/// </summary>
		[IsTrue(ErrorMessageKey = "PRESENSE_RESPOND_TO_FORCED_VACATION_REGISTRATION_NOTE_IS_TOO_LONG")]
		public bool WarningNoteIsTooLong => NoteFromGuardian?.Count() == null || NoteFromGuardian.Count() < 251;
		
		/// <summary>
		/// Marked heavy, so it is checked in the heavy validation pass; every individual day needs
		/// a yes or no, and whole-week cells are ignored.
		/// </summary>
		[IsTrue(ErrorMessageKey = "COME_GO_REGISTER_VACATION_PLEASE_PICK_DECISION", HeavyValidationAttribute = true)]
		public bool ShowIsComingAreNotSelectedValidation => VacationDateList.SelectMany(x => x.VacationDates).Where(date => !date.IsWholeWeekSelection).All(x => x.IsComing != null);

		/// <summary>
		/// Reloads the registration by response id; when it has already been answered, the presence
		/// alert is deleted and a warning is shown. Callers receive true to stop editing.
		/// </summary>
		public async Task<bool> IsVacationRequestAnswered()
		{
			ForcedRegisterVacationViewModel vacationRegistration = await _comeGoServiceManager.GetExistingVacationRequest(Notification.VacationRegistrationResponseId.GetValueOrDefault(-1));
			var isAnswered = !vacationRegistration.IsMissingAnswer;
			if (isAnswered)
			{
				await _notificationServiceManager.DeleteNotifications(CreateDeleteNotifications(), NotificationArea.Presence, NotificationType.Alert);
				await ServiceLocator.Current
							.GetInstance<ICrossPlatformDialogService>()
							.Show(new ConfirmBoxTexts(WARNING_VACATION_REQUEST_ANSWERED));
			}
			return isAnswered;
		}

		private DeleteNotificationParameter[] CreateDeleteNotifications()
		{
			// Keys follow the pattern event type, response id, notification type; the alert and
			// badge keys differ only in the last part.
			var alertKey = $"{NotificationEventType.VacationResponseRequired}:{Notification.VacationRegistrationResponseId.GetValueOrDefault()}:{NotificationType.Alert}";
			var badgeKey = $"{NotificationEventType.VacationResponseRequired}:{Notification.VacationRegistrationResponseId.GetValueOrDefault()}:{NotificationType.Badge}";
			var deleteNotificationForAlert = new DeleteNotificationParameter(ProfileManager.Instance.InstitutionProfileId.GetValueOrDefault(), Notification.VacationRegistrationResponseId.GetValueOrDefault(), alertKey);
			var deleteNotificationForBadge = new DeleteNotificationParameter(ProfileManager.Instance.InstitutionProfileId.GetValueOrDefault(), Notification.VacationRegistrationResponseId.GetValueOrDefault(), badgeKey);
			return new[] { deleteNotificationForAlert, deleteNotificationForBadge };
		}
		
		/// <summary>
		/// Runs heavy validation on the view model, then on each day (stopping at the first
		/// failure), then normal validation, and only then sends. Calendar notifications are
		/// deleted only after the server reports success.
		/// </summary>
		public async Task<bool> SendRequestVacation()
		{
			var vacationDays = VacationDateList.SelectMany(vacationWeek => vacationWeek.VacationDates);
			var isWeekValid = await ValidateViewModelHeavy();
			if(isWeekValid == false)
				return false;
			foreach (var date in vacationDays)
			{
				// Whole-week cells are validated here too, since the list is not filtered.
				var isDateValid = await date.ValidateViewModelHeavy();
				if (isDateValid == false)
					return false;
			}

			var shouldContinue = await ValidateViewModel();
			if (!shouldContinue) return false;

			var vacationRegistration = GetVacationIntervals();
			var viewModel = new RespondToVacationRegistrationRequestRequestDto
			{
				VacationRegistrationResponseId = Notification.VacationRegistrationResponseId,
				ChildId = RelatedChild?.ChildInstitutionProfileId,
				Days = vacationRegistration.ToArray(),
				Comment = NoteFromGuardian
			};
			
			shouldContinue = await _calendarServiceManager.RespondToVacationRegistrationRequest(viewModel);
			if (shouldContinue)
				await _notificationServiceManager.DeleteNotifications(CreateDeleteNotifications(), NotificationArea.Calendar, NotificationType.Alert);
			return shouldContinue;
		}
		
		/// <summary>
		/// Returns the dialog's answer, true for confirm.
		/// </summary>
		public async Task<bool> ShowLeaveScreenWarning() =>
			await ServiceLocator.Current
			                    .GetInstance<ICrossPlatformDialogService>()
			                    .Show(new ConfirmBoxTexts
			                    {
				                    Description = "COME_GO_REGISTER_VACATION_LEAVE_SCREEN_WARNING".Translate(),
				                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
			                    });

		/// <summary>
		/// The hash depends only on the note and the day list, so instances with equal note and
		/// dates hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return Utils.GenerateHashCode(NoteFromGuardian, VacationDateList);
		}

		/// <summary>
		/// The comment field is enabled only when some individual day is either marked not coming
		/// or is a closed day.
		/// </summary>
		public bool ShouldDisabledCommentField => VacationDateList == null ? true : HasVacationDatesRequiringComments == false;

		private bool HasVacationDatesRequiringComments {
			get { return VacationDateList.Any(weekVacation => weekVacation.VacationDates.Where(IsIndividualDaySelection).Any(IsVacationDayRequiringComment)); }
		}

		private static bool IsVacationDayRequiringComment(VacationDateRegisterViewModel vacationDate)
		{
			// A day with no decision yet does not require a comment.
			return vacationDate.IsComing == false || vacationDate.IsCloseDay;
		}
		private static bool IsIndividualDaySelection(VacationDateRegisterViewModel vacationDate) => !vacationDate.IsWholeWeekSelection;


		#region Responsive stuffs

		public bool ShouldRightButtonBeHiddenBecauseUserHasNoCustody
		{
			get
			{
				// Employees lose the button when they lack edit permission for vacation; other
				// users lose it when they have no custody of the child.
				return ProfileManager.Instance.IsEmployee() ? CanSpecifyVacation == false : IsUserHasNoCustodyForCurrentChild;
			}
		}

		public bool ShouldShowWarningInfoView
		{
			get
			{
				// For employees the warning shows only when an existing registration is explicitly
				// not editable; without one it stays hidden.
				return ProfileManager.Instance.IsEmployee() ? _existingVacationRegistration?.VacationRegistration?.IsEditable == false : IsUserHasNoCustodyForCurrentChild || IsOverDeadline;
			}
		}

		public bool IsOverDeadline
		{
			get
			{
				if (ResponseDeadline.HasValue)
				{
					// Compares today's midnight with the deadline: a deadline of today at 10:00 is
					// not yet over, while one from yesterday at 23:59 is.
					return DateTime.Compare(DateTime.Today.ToUniversalTime(), ResponseDeadline.Value.ToUniversalTime()) > 0;
				}
				return false;
			}
		}

		private bool IsUserHasNoCustodyForCurrentChild
		{
			get
			{
				// Users who are not guardians are never treated as lacking custody.
				if (!ProfileManager.Instance.IsGuardian()) return false;
				if (ChildInstitutionProfileId == null)
				{
					// Falls back to the child id of the stored response when no own child matched
					// during construction.
					if (_existingVacationRegistration?.VacationRegistrationResponse?.ChildId != null)
					{
						return !ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(_existingVacationRegistration.VacationRegistrationResponse.ChildId.GetValueOrDefault());
					}
					return false;
				}

				return !ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(ChildInstitutionProfileId.GetValueOrDefault());

			}
		}

		private async Task LoadPresenceConfiguration(string institutionCode)
		{
			// Non-employees never load a configuration, so the static value stays unchanged for
			// them.
			if (!ProfileManager.Instance.IsEmployee()) return;

			PresenceConfiguration = await _comeGoServiceManager.GetPresenceConfiguration(institutionCode ?? String.Empty);
		}
		/// <summary>
		/// Non-employees may always specify vacation; employees need a loaded configuration
		/// granting edit permission on the vacation module, and a missing one means false.
		/// </summary>
		public bool CanSpecifyVacation => ProfileManager.Instance.IsEmployee() ? PresenceConfiguration?.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.Vacation, PresenceModuleSettingsPermission.Editable)
		                                                                        ?? false : true;
		#endregion Responsive stuffs

		#region Whole week logic

		/// <summary>
		/// Restores the whole-week cell at index 0 to its recorded baseline; used when the user
		/// cancels an overwrite.
		/// </summary>
		private void ResetToPreviousState(int section)
		{
			if (VacationDateList[section].VacationDates.Any() && HasWholeWeekCell(section))
			{
				var wholeWeekCell = VacationDateList[section].VacationDates[0];
				wholeWeekCell.IsComing = wholeWeekCell.PreviousIsComing;
				wholeWeekCell.EntryTime = wholeWeekCell.PreviousEntryTime;
				wholeWeekCell.ExitTime = wholeWeekCell.PreviousExitTime;
			}
		}

		/// <summary>
		/// Applies a whole-week choice to every enabled day cell. When a new time would replace
		/// different earlier times, the user must confirm first; cancelling restores the week cell
		/// and returns false. Otherwise the method returns true.
		/// </summary>
		public async Task<bool> SetAllDayCellsInWeek(int section, VacationDateRegisterViewModel viewModel)
		{
			var allDataToUpdate = VacationDateList[section].VacationDates.Where(date => date.IsCellEnabled && !date.IsWholeWeekSelection).ToList();
			if (allDataToUpdate.Any())
			{
				if (DiffersFromPreviousTimes(section, viewModel))
				{
					if (await ServiceLocator.Current
					                        .GetInstance<ICrossPlatformDialogService>()
					                        .Show(new ConfirmBoxTexts
					                         {
						                         Title = "WARNING_MODAL".Translate(),
						                         Description = "COME_GO_VACATION_CONFIRM_OVERWRITE".Translate(),
						                         CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
					                         })) // true = OK, false = Cancel
						UpdateData(allDataToUpdate, viewModel);
					else
					{
						ResetToPreviousState(section);
						return false;
					}
				}
				else
					UpdateData(allDataToUpdate, viewModel);
			}
			return true;
		}

		/// <summary>
		/// The decision is copied only when set. A missing or default time falls back to the day's
		/// own previous value, and the result then becomes the new baseline.
		/// </summary>
		private void UpdateData(List<VacationDateRegisterViewModel> allDataToUpdate, VacationDateRegisterViewModel viewModel)
		{
			allDataToUpdate.ForEach(dateToUpdate =>
			{
				if (viewModel.IsComing.HasValue)
					dateToUpdate.IsComing = viewModel.IsComing;
				if (viewModel.EntryTime.HasValue && viewModel.EntryTime.Value != default(DateTime))
					dateToUpdate.EntryTime = viewModel.EntryTime;
				else if (dateToUpdate.PreviousEntryTime.HasValue)
					dateToUpdate.EntryTime = dateToUpdate.PreviousEntryTime;
				if (viewModel.ExitTime.HasValue && viewModel.ExitTime.Value != default(DateTime))
					dateToUpdate.ExitTime = viewModel.ExitTime;
				else if (dateToUpdate.PreviousExitTime.HasValue)
					dateToUpdate.ExitTime = dateToUpdate.PreviousExitTime;
				dateToUpdate.UpdatePreviousValues();
			});
		}

		/// <summary>
		/// True when any enabled day's baseline time differs from a non-null new time; null times
		/// in the choice never trigger the warning.
		/// </summary>
		private bool DiffersFromPreviousTimes(int section, VacationDateRegisterViewModel viewModel) =>
			VacationDateList[section]
				.VacationDates.Where(date => date.IsCellEnabled && !date.IsWholeWeekSelection)
				.Any(date => (date.PreviousEntryTime != viewModel.EntryTime && viewModel.EntryTime != null) || (date.PreviousExitTime != viewModel.ExitTime && viewModel.ExitTime != null));

		/// <summary>
		/// Derives the week cell from its open days. For example, three days all coming at 08:00,
		/// with the changed day at 08:00, give a shared entry of 08:00; if one day has 09:00, the
		/// shared entry is null. Returns true when the week cell was rewritten.
		/// </summary>
		public bool SyncWholeWeekCellWithDateCells(int section, VacationDateRegisterViewModel changedModel)
		{
			var viewModelList = GetSelectableDateViewmodelsInSection(section);
			// The count check matters because All on an empty list is true, which would mark an
			// all-closed week as both coming and not coming.
			var isAllComing = viewModelList.Count != 0 && viewModelList.All(x => x.IsComing == true);
			var isAllNotComing = viewModelList.Count != 0 && viewModelList.All(x => x.IsComing == false);
			DateTime? sharedEntryTime = null;
			DateTime? sharedExitTime = null;

			if (isAllComing && IsPresenceTimesRequired)
			{
				sharedEntryTime = !viewModelList.Any(x => x.EntryTime != changedModel.EntryTime) ? changedModel.EntryTime : null;
				sharedExitTime = !viewModelList.Any(x => x.ExitTime != changedModel.ExitTime) ? changedModel.ExitTime : null;
			}


			if (ShouldWeekCellChange(section, sharedEntryTime, sharedExitTime))
			{
				SetWeekCell(section, isAllComing, isAllNotComing, sharedEntryTime, sharedExitTime);
				return true;
			}
			return false;
		}

		private bool ShouldWeekCellChange(int section, DateTime? sharedEntryTime, DateTime? sharedExitTime)
		{
			var weekCell = VacationDateList[section].VacationDates[0];

			// Weeks with five or fewer entries never have their week cell changed. Without
			// required times the cell is always rewritten; otherwise only when its times are
			// missing or differ from the shared ones.
			if (VacationDateList[section].VacationDates.Count > 5 &&
			    (!IsPresenceTimesRequired ||
			    weekCell.EntryTime == null ||
			    weekCell.ExitTime == null ||
			    sharedEntryTime != weekCell.EntryTime ||
			    sharedExitTime != weekCell.ExitTime))
				return true;

			return false;
		}

		private void SetWeekCell(int section, bool isCommingAllWeek, bool isNotCommingAllWeek, DateTime? sharedEntryTime, DateTime? sharedExitTime)
		{
			var weekCell = VacationDateList[section].VacationDates[0];
			if (isCommingAllWeek)
				weekCell.IsComing = true;
			if (isNotCommingAllWeek)
				weekCell.IsComing = false;
			// Mixed or undecided days leave the week cell with no decision.
			if (isCommingAllWeek == false && isNotCommingAllWeek == false)
				weekCell.IsComing = null;
			// Times are written only when required, and may be null when the days disagree.
			if (IsPresenceTimesRequired)
			{
				weekCell.EntryTime = sharedEntryTime;
				weekCell.ExitTime = sharedExitTime;
			}
			weekCell.UpdatePreviousValues();
		}

		/// <summary>
		/// Closed days and the whole-week cell are excluded, so they never block an all-coming or
		/// all-not-coming result.
		/// </summary>
		private List<VacationDateRegisterViewModel> GetSelectableDateViewmodelsInSection(int section)
		{
			return VacationDateList[section].VacationDates.Where(x => !x.IsWholeWeekSelection && !x.IsCloseDay).ToList();
		}

		/// <summary>
		/// Returns positions of enabled cells only, keeping each cell's original index within the
		/// week.
		/// </summary>
		public IndexPath[] GetIndexPathDayCellsInWeek(int section)
		{
			return VacationDateList[section]
				.VacationDates
				.Select((data, index) => (data, index))
				.Where(date => date.data.IsCellEnabled)
				.Select(data => new IndexPath(section, data.index))
				.ToArray();
		}

		public bool HasWholeWeekCell(int section)
		{
			return VacationDateList[section].VacationDates.Any(date => date.IsWholeWeekSelection);
		}
		#endregion

		/// <summary>
		/// Each opening-hours entry is attached to the individual day with the same date, and a
		/// later entry for the same date overwrites an earlier one. Whole-week cells then receive a
		/// synthetic range.
		/// </summary>
		public void SetOpeningHoursOnVacationDates(List<OpeningHoursDto> openingHours)
		{
			var viewModelCells = VacationDateList.SelectMany(x => x.VacationDates).Where(x => x.IsWholeWeekSelection == false);
			if (openingHours != null && openingHours.Any())
			{
				foreach (var opening in openingHours)
				{
					var dayViewModel = viewModelCells.FirstOrDefault(x => x.Date.Date == opening.Date.Date);
					if (dayViewModel != null)
						dayViewModel.OpeningHoursDtoForDate = opening;
				}
			}

			// Min and Max compare the time strings themselves, not parsed times; empty values are
			// left out.
			var minOpenTime = openingHours.Where(oh => !string.IsNullOrEmpty(oh.OpenTime)).Min(oh => oh.OpenTime);
			var maxCloseTime = openingHours.Where(oh => !string.IsNullOrEmpty(oh.CloseTime)).Max(oh => oh.CloseTime);
			VacationDateList.SelectMany(x => x.VacationDates).Where(x => x.IsWholeWeekSelection).ForEach(x => x.OpeningHoursDtoForDate = SetOpeningHoursDtoForWholeWeekSelection(x, maxCloseTime, minOpenTime));
		}

		/// <summary>
		/// Builds default-type opening hours spanning the earliest opening and latest closing
		/// across the loaded days.
		/// </summary>
		private OpeningHoursDto SetOpeningHoursDtoForWholeWeekSelection(VacationDateRegisterViewModel vacationDate, string maxCloseTime, string minOpenTime)
		{
			return new OpeningHoursDto
			{
				Date = vacationDate.Date,
				InstitutionCode = RelatedChildInstitutionCode,
				OpenTime = minOpenTime,
				CloseTime = maxCloseTime,
				Type = OpeningHoursType.DefaultOpeningHours
			};
		}

		/// <summary>
		/// Takes each display field from the child profile when it is non-empty, and otherwise from
		/// the relation profile.
		/// </summary>
		public class RelatedProfile
		{
			public RelatedProfile(InstitutionProfileChild child, RelationProfile related)
			{
				ChildName = string.IsNullOrEmpty(child?.FullName) ? related?.FullName : child.FullName;
				ChildMetadata = string.IsNullOrEmpty(child?.Metadata) ? related?.Metadata : child.Metadata;
				ChildInstitutionCode = string.IsNullOrEmpty(child?.InstitutionCode) ? related?.Institution?.InstitutionCode : child.InstitutionCode;
				// The id comes from the child whenever one exists, even if other fields came from
				// the relation.
				ChildInstitutionProfileId = child != null ? child.InstitutionProfileId : related?.InstitutionProfileId;
			}

			public string ChildName { get; set; }
			public string ChildMetadata { get; set; }
			public string ChildInstitutionCode { get; set; }
			public long? ChildInstitutionProfileId { get; set; }
		}
	}
}
