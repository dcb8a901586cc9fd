/*
 * Builds the display state and edit actions for one child's row in a guardian's daily presence
 * overview. It combines three sources: the remote result model for the day, the child's presence
 * configuration (which grants guardian permissions and lists the allowed pick-up types), and a
 * PresenceTemplate plus OpeningHours that callers set after construction. Read-only properties
 * turn these into texts, visibility flags, editability flags and time-picker bounds. Edit actions
 * either navigate through the page interface or send a request through the service manager. On
 * success they change the remote model and template in place and ask the page to reload this item,
 * so the getters show the new values.
 */
using System;
using I18NPortable;
using System.Threading.Tasks;
using TellaRa.DomainService.ComeGo;
using TellaRa.Models.Common;
using TellaRa.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.DataManager;
using TellaRa.DTOs;
using TellaRa.DTOs.ComeGo;
using TellaRa.DTOs.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.DTOs.ComeGo.PresenceDataViewModels;
using TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using TellaRa.Enums;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using CommonServiceLocator;

namespace TellaRa.ViewModels.ComeGo.ParentsDailyOverview
{
    /// <summary>
    /// Any edit needs a non-null PresenceTemplate and custody or extended access, on top of the
    /// per-module permission from the configuration. Instances compare equal by child institution
    /// profile id alone.
    /// </summary>
    public class ParentsDailyOverviewItemViewModel
    {
        /// <summary>
        /// Update methods change this model in place (Status, EntryTime, ExitTime, the IsDefault
        /// flags, SpareTimeActivity), so every getter below reflects local edits after a reload
        /// without a new fetch.
        /// </summary>
        private readonly ParentsDailyOverviewResultModel _dailyOverviewRemoteViewModel;
        /// <summary>
        /// Every use goes through ?., so with a null page, navigation, progress and reload calls do
        /// nothing while requests are still sent.
        /// </summary>
        private readonly IParentsDailyOverview _dailyOverviewPage;
        private readonly IComeGoServiceManager _comeGoServiceManager;
        /// <summary>
        /// Every permission check compares the ?. result with true, so a null configuration makes
        /// each permission false and leaves GetAvailablePickUpOptions empty.
        /// </summary>
        private readonly ComeGoConfigurationChildViewModel _configurationChildViewModel;
        /// <summary>
        /// Read once in the constructor, which therefore needs viewModel.InstitutionProfile to be
        /// non-null or it throws.
        /// </summary>
        public readonly string InstitutionCode;
        /// <summary>
        /// Empty until SetOpeningHoursAndRemarkText runs; every opening-hours property below,
        /// including the picker bounds, reads this list on each access.
        /// </summary>
        public List<OpeningHoursDto> OpeningHours { get; } = new();
        public static string PickUpTypesTitle => "COME_GO_PICKUP_TYPES".Translate();
        public static string StatusTitle => "COME_GO_DAILY_OVERVIEW_STATUS".Translate();
        public static string SleepIntervalTitle => "COME_GO_DAILY_OVERVIEW_SLEEP_INTERVAL".Translate();
        public static string SpareActivityTitle => "COME_GO_ACTIVITY_BACK_FROM_ACTIVITY".Translate();  
        static string CheckInTitle => "COME_GO_ACTIVITY_CHECKIN".Translate();
        static string CheckedInTitle => "COME_GO_ACTIVITY_CHECKIN_PAST_TENSE".Translate();
        public static string NotSpecifiedText  => "COME_GO_NOT_FILLED_OUT".Translate().ToUpperFirstCharacter();
        public static string TimesOutsideOpeningHoursWarningText => "COME_GO_WARNING_SPECIFIED_TIMES_OUTSIDE_OPENING_HOURS".Translate();
        public static string SicknessInfoText => "COME_GO_CHILDREN_SICKNESS_BODY_TEXT".Translate();
        public static string SicknessTitleText => "COME_GO_DAILY_OVERVIEW_SICKNESS_TITLE".Translate();
        public static string ArrivalDatePickerTitle => "PRESENCE_ARRIVAL_TIME".Translate();
        static string PickUpByDatePickerTitle => "COME_GO_PICK_UP_TIME_TITLE".Translate();
        static string GoHomeWithDatePickerTitle => "COME_GO_GO_HOME_WITH_TIME_TITLE".Translate();
        static string SendHomeDatePickerTitle => "COME_GO_SEND_HOME_TIME_TITLE".Translate();

        public static readonly int CheckInAndCheckOutTimeDifferenceInMinutes = 60;

        public ParentsDailyOverviewItemViewModel(ParentsDailyOverviewResultModel viewModel,
            ComeGoConfigurationChildViewModel childConfiguration, IParentsDailyOverview dailyOverviewPage,
            IComeGoServiceManager comeGoServiceManager)
        {
            _dailyOverviewRemoteViewModel = viewModel;
            // The remaining constructor arguments are only stored; PresenceTemplate and
            // OpeningHours must be set afterwards, before edits or bounds make sense.
            InstitutionCode = viewModel.InstitutionProfile.InstitutionCode;
            _dailyOverviewPage = dailyOverviewPage;
            _comeGoServiceManager = comeGoServiceManager;
            _configurationChildViewModel = childConfiguration;
        }

        /// <summary>
        /// A null template turns IsPresenceTemplateEditable false, which disables every edit path
        /// and makes IsValidForUpdate reject every time change.
        /// </summary>
        public PresenceDaySchedule PresenceTemplate { get; set; }
        /// <summary>
        /// Both conditions are re-evaluated on each access, so setting PresenceTemplate later makes
        /// the row editable without rebuilding it.
        /// </summary>
        bool IsPresenceTemplateEditable => ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(ChildInstProfileId) && PresenceTemplate != null;
        long ChildInstProfileId => _dailyOverviewRemoteViewModel.InstitutionProfile.Id;

        public ParentDailyOverviewInstitutionProfileDto InstitutionProfile
            => _dailyOverviewRemoteViewModel.InstitutionProfile;

        public ActivityTypeEnum? ActivityType
            => _dailyOverviewRemoteViewModel.ActivityType;

        /// <summary>
        /// Picks today's entry by comparing dates; when no entry matches, FirstOrDefault passes
        /// null to the domain service.
        /// </summary>
        public string OpeningHoursRemarksText
            => OpeningHoursInPresenceTemplateDomainService
                .GetHtmlFormattedOpeningHoursString(OpeningHours.FirstOrDefault(x => x.Date == DateTime.Today.Date));

        public bool IsClosedDay => OpeningHoursInPresenceTemplateDomainService.IsClosedDay(OpeningHours);

        public string ClosedDayText => OpeningHoursInPresenceTemplateDomainService.GetClosedDayText(OpeningHours);

        /// <summary>
        /// Today's open and close times, trimmed in GetOpeningAndClosing, are the outer limits for
        /// both time pickers.
        /// </summary>
        DateTime OpeningHoursOpenTime => OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursOpenTimeOrDefault(OpeningHoursOfCurrentDay);

        DateTime OpeningHoursCloseTime => OpeningHoursInPresenceTemplateDomainService.GetOpeningHoursCloseTimeOrDefault(OpeningHoursOfCurrentDay);

        OpeningHoursDto OpeningHoursOfCurrentDay => OpeningHoursInPresenceTemplateDomainService
            .GetOpeningHoursOfDate(OpeningHours, DateTime.Today);


        /// <summary>
        /// Recomputes the remark text on each access before asking the domain service whether to
        /// show it.
        /// </summary>
        public bool ShouldShowOpeningHoursRemark => OpeningHoursInPresenceTemplateDomainService
            .ShouldShowOpeningHours(OpeningHoursRemarksText, OpeningHours, DateTime.Today);

        public ImageViewModel ProfilePicture
        {
            // A new ImageViewModel is created on every get; with no institution profile an
            // uninitialised picture is returned.
            get
            {
                var picture = new ImageViewModel();

                var user = _dailyOverviewRemoteViewModel.InstitutionProfile;

                if (user == null)
                    return picture;

                picture.InitUser(user.ProfileId, user.Role, user.Name, user.ShortName,
                    user.ProfilePicture, user.Id);

                return picture;
            }
        }


        /// <summary>
        /// Checked-in and checked-out state come only from whether the actual times exist, not from
        /// Status.
        /// </summary>
        bool IsCheckedIn => _dailyOverviewRemoteViewModel.CheckInTime.HasValue;
        bool IsCheckedOut => _dailyOverviewRemoteViewModel.CheckOutTime.HasValue;

        public bool IsArrivalTimeEditable
        {
            get
            {
                // Arrival stays editable only before check-in and when DropOffTime is Editable;
                // the == true turns a null configuration into false.
                bool isEntryTimeEditable = !IsCheckedIn &&
                           _configurationChildViewModel?.PresenceConfiguration
                               .CheckIfGuardianHasPermissionForComeGoModules(
                                   PresenceModuleSettingsModule.DropOffTime,
                                   PresenceModuleSettingsPermission.Editable) == true;

                return isEntryTimeEditable && IsPresenceTemplateEditable;
            }
        }

        public bool IsExitTimeEditable
        {
            get
            {
                // Same rule as arrival, but the exit is locked by check-out and needs the
                // PickupTimes module permission.
                bool isExitTimeEditable = !IsCheckedOut &&
                                          _configurationChildViewModel?.PresenceConfiguration
                                              .CheckIfGuardianHasPermissionForComeGoModules(
                                                  PresenceModuleSettingsModule.PickupTimes,
                                                  PresenceModuleSettingsPermission.Editable) == true;

                return isExitTimeEditable && IsPresenceTemplateEditable;
            }
        }

        /// <summary>
        /// Switches to the past-tense label once a check-in time exists.
        /// </summary>
        public string ArriveTimeOrCheckedInTimeTitle => IsCheckedIn ? CheckedInTitle : CheckInTitle;


        public string LeaveTimeOrCheckedOutTimeTitle => GetCheckOutTitleLabelBasedOnType();

        public PresenceStatusEnum Status => _dailyOverviewRemoteViewModel.Status;

        /// <summary>
        /// Either the template or the remote model can raise the warning; it is hidden once the
        /// child has checked out.
        /// </summary>
        public bool ShouldShowTimesOutsideOpeningHoursWarning =>
            (PresenceTemplate?.IsPlannedTimesOutsideOpeningHours == true ||
             _dailyOverviewRemoteViewModel.IsPlannedTimesOutsideOpeningHours) && !IsCheckedOut;

        /// <summary>
        /// Shared guard for the planning sections: a closed day, a sick child or a reported absence
        /// hides arrival, exit, pick-up, sleep and spare-time sections.
        /// </summary>
        bool IsClosedDaysOrSickOrOnVacation => IsClosedDay || IsChildStatusSick || IsChildStatusAbsence;
        /// <summary>
        /// Unlike the sections guarded above, the status stays visible for a reported absence.
        /// </summary>
        public bool ShouldShowChildStatus => !IsClosedDay && !IsChildStatusSick;
        public bool ShouldShowArrivalOrCheckInInfoSection => !IsClosedDaysOrSickOrOnVacation;

        /// <summary>
        /// The exit section also needs either a real check-out or an explicitly chosen exit time; a
        /// default exit time alone keeps it hidden.
        /// </summary>
        public bool ShouldShowExitOrCheckOutTimeAndOutsideOpeningHoursWarningSection =>
            !IsClosedDaysOrSickOrOnVacation &&
            (IsCheckedOut || !_dailyOverviewRemoteViewModel.IsDefaultExitTime);

        /// <summary>
        /// Picker and self-decider label are mutually exclusive and follow the template's activity
        /// type, so a null template shows the picker.
        /// </summary>
        public bool ShouldShowExitTimePicker => !ShouldShowSelfDeciderTimeLabel;
        public bool ShouldShowSelfDeciderTimeLabel => PresenceTemplate?.ActivityType == ActivityTypeEnum.SELF_DECIDER;

        /// <summary>
        /// ExitWithText is empty for send-home and self-decider, so the person section appears only
        /// for pick-up-by or go-home-with with a named person.
        /// </summary>
        public bool ShouldShowPickUpPersonSection => !IsClosedDaysOrSickOrOnVacation && !string.IsNullOrEmpty(ExitWithText);
        public bool ShouldShowPickUpTypeSection => !IsClosedDaysOrSickOrOnVacation;

        /// <summary>
        /// Both pick-up editability flags lock after check-out and need the matching section to be
        /// visible.
        /// </summary>
        public bool IsPickUpTypeEditable => !IsCheckedOut && ShouldShowPickUpTypeSection && IsPresenceTemplateEditable;
        public bool IsPickUpPersonEditable => !IsCheckedOut && ShouldShowPickUpPersonSection && IsPresenceTemplateEditable;

        public bool IsChildStatusSick => Status == PresenceStatusEnum.Sick;

        public bool ShouldShowSickSection
        {
            get
            {
                // Needs the ReportSick Editable permission; as elsewhere, a null configuration
                // counts as no permission.
                bool guardianHasPermissionToEditSickState =
                    _configurationChildViewModel?.PresenceConfiguration
                        .CheckIfGuardianHasPermissionForComeGoModules(
                            PresenceModuleSettingsModule.ReportSick,
                            PresenceModuleSettingsPermission.Editable) == true;

                // Sickness stays switchable while the child is already sick, so the same switch
                // can turn it off again.
                return IsPresenceTemplateEditable && !IsChildStatusAbsence && !IsClosedDay &&
                       guardianHasPermissionToEditSickState;
            }
        }

        public bool IsChildStatusAbsence => Status == PresenceStatusEnum.ReportedAbsence;

        /// <summary>
        /// Chooses the present or past-tense leave label by activity type; a null or unlisted type
        /// falls back to the present-tense pick-up-by label.
        /// </summary>
        private string GetCheckOutTitleLabelBasedOnType()
        {
            return _dailyOverviewRemoteViewModel.ActivityType switch
            {
                ActivityTypeEnum.PICKED_UP_BY => IsCheckedOut
                    ? "COME_GO_DAILY_OVERVIEW_PICK_UP_BY_LEAVE_TIME_PAST".Translate()
                    : "COME_GO_DAILY_OVERVIEW_PICK_UP_BY_LEAVE_TIME".Translate(),
                ActivityTypeEnum.GO_HOME_WITH => IsCheckedOut
                    ? "COME_GO_DAILY_OVERVIEW_GO_HOME_WITH_LEAVE_TIME_PAST".Translate()
                    : "COME_GO_DAILY_OVERVIEW_GO_HOME_WITH_LEAVE_TIME".Translate(),
                ActivityTypeEnum.SEND_HOME => IsCheckedOut
                    ? "COME_GO_DAILY_OVERVIEW_SEND_HOME_LEAVE_TIME_PAST".Translate()
                    : "COME_GO_DAILY_OVERVIEW_SEND_HOME_LEAVE_TIME".Translate(),
                ActivityTypeEnum.SELF_DECIDER => IsCheckedOut
                    ? "COME_GO_DAILY_OVERVIEW_SELF_DECIDER_LEAVE_TIME_PAST".Translate()
                    : "COME_GO_DAILY_OVERVIEW_SELF_DECIDER_LEAVE_TIME".Translate(),
                _ => "COME_GO_DAILY_OVERVIEW_PICK_UP_BY_LEAVE_TIME".Translate()
            };
        }

        public string ActivityTypeOptionListTitle => "COME_GO_ACTIVITY_TYPE_OPTION_LIST_BOTTOM_SHEET_TITLE".Translate();

        /// <summary>
        /// Options are built fresh on each call, so the checkmark prefix added by
        /// MarkAlreadySelectedPickUpType never builds up across openings.
        /// </summary>
        public void ShowPickUpTypeOptions(object sourceView)
        {
            var availableOptions = GetAvailablePickUpOptions();
            MarkAlreadySelectedPickUpType(availableOptions);

            var bottomSheetService = ServiceLocator.Current.GetInstance<ICrossPlatformOptionListBottomSheetService>();
            bottomSheetService.ShowStaticOptions(sourceView: sourceView,
                payload: null,
                title: ActivityTypeOptionListTitle,
                options: availableOptions,
                onOptionSelected: OnPickUpOptionSelected);
        }

        private void OnPickUpOptionSelected(object payload, ActivityTypeEnum pickUpType)
        {
            // Passes true here, whereas EditExistingPickUpInformation opens the same form with
            // false.
            _dailyOverviewPage?.NavigateToPickUpInfoForm(this, pickUpType, true);
        }

        /// <summary>
        /// Options keep a fixed order (pick-up, go home with, self-decider, send home) and include
        /// only the types the configuration enables; a null configuration gives an empty list.
        /// </summary>
        private List<StaticOptionItem<ActivityTypeEnum>> GetAvailablePickUpOptions()
        {
            var options = new List<StaticOptionItem<ActivityTypeEnum>>();

            var presenceConfiguration = _configurationChildViewModel?.PresenceConfiguration;
            if (presenceConfiguration == null)
                return options;

            var activityMappings = new List<(bool isAvailable, ActivityTypeEnum activityType)>
            {
                (presenceConfiguration.PickUp, ActivityTypeEnum.PICKED_UP_BY),
                (presenceConfiguration.GoHomeWith, ActivityTypeEnum.GO_HOME_WITH),
                (presenceConfiguration.SelfDecider, ActivityTypeEnum.SELF_DECIDER),
                (presenceConfiguration.SendHome, ActivityTypeEnum.SEND_HOME)
            };

            activityMappings.ForEach(mapping =>
            {
                var (isAvailable, activityType) = mapping;
                if (isAvailable)
                    options.Add(new StaticOptionItem<ActivityTypeEnum>(activityType, activityType.ToFriendlyString()));
            });

            return options;
        }

        /// <summary>
        /// Marks the template's current type by putting StringUtils.CheckmarkChar and a space
        /// before its title; with a null template or a type not offered, nothing is marked.
        /// </summary>
        private void MarkAlreadySelectedPickUpType(List<StaticOptionItem<ActivityTypeEnum>> options)
        {
            var alreadySelectedOption = options
                .FirstOrDefault(x => x.Option == PresenceTemplate?.ActivityType);

            if (alreadySelectedOption != null)
            {
                alreadySelectedOption.Title = StringUtils.CheckmarkChar + " " + alreadySelectedOption.Title;
            }
        }

        /// <summary>
        /// Always offers exactly Edit and Delete, with Delete flagged as destructive; no title is
        /// shown.
        /// </summary>
        public void ShowSpareTimeActivityOptions(object sourceView)
        {
            var options = new List<StaticOptionItem<SpareTimeActivityAction>>
            {
                new(
                    SpareTimeActivityAction.Edit,
                    SpareTimeActivityActionHelper.ToFriendlyString(SpareTimeActivityAction.Edit)),
                new(
                    SpareTimeActivityAction.Delete,
                    SpareTimeActivityActionHelper.ToFriendlyString(SpareTimeActivityAction.Delete))
                    {
                        IsDestructive = true
                    }
            };

            var bottomSheetService = ServiceLocator.Current.GetInstance<ICrossPlatformOptionListBottomSheetService>();
            bottomSheetService.ShowStaticOptions(sourceView: sourceView,
                payload: null,
                title: null,
                options: options,
                onOptionSelected: OnSpareTimeActivityOptionSelected);
        }

        /// <summary>
        /// Edit navigates to the spare-time form with the current opening hours, template and
        /// profile; Delete confirms first and then sends the update.
        /// </summary>
        async void OnSpareTimeActivityOptionSelected(object payload, SpareTimeActivityAction selectedOption)
        {
            switch (selectedOption)
            {
                case SpareTimeActivityAction.Edit:
                    var argument = CreateSpareTimeActivityFormArgument();
                    _dailyOverviewPage?.NavigateToSpareTimeActivity(argument);
                    break;
                case SpareTimeActivityAction.Delete:
                    await DeleteSpareTimeActivity();
                    break;
            }
        }

        private SpareTimeActivityFormPageViewModel.SpareTimeActivityFormArgument CreateSpareTimeActivityFormArgument() =>
            new()
            {
                OpeningHours = OpeningHours,
                PresenceTemplate = PresenceTemplate,
                InstitutionProfile = InstitutionProfile
            };

        /// <summary>
        /// Order: template check, confirmation, progress bar, request, local clean-up and reload.
        /// The finally block also runs on the two early returns, so StopProgressBar is called even
        /// when StartProgressBar was not.
        /// </summary>
        async Task DeleteSpareTimeActivity()
        {
            try
            {
                if (PresenceTemplate == null)
                    return;

                if (!await ShowDeleteSpareTimeActivityWarningModal())
                    return;

                _dailyOverviewPage?.StartProgressBar();

                // Re-sends the template's current day values unchanged, with dates as yyyy-MM-dd
                // and times as 24-hour HH:mm (for example 07:30); only SpareTimeActivity changes,
                // to null.
                var updateModel = new UpdatePresenceDayRequestModel
                {
                    Id = PresenceTemplate.Id,
                    InstitutionProfileId = ChildInstProfileId,
                    ByDate = PresenceTemplate.ByDate.ToString("yyyy-MM-dd"),
                    DayOfWeek = (int)PresenceTemplate.DayOfWeek,
                    PresenceActivity = new UpdatePresenceDayActivityRequestModel
                    {
                        ActivityType = PresenceTemplate.ActivityType,
                        EntryTime = PresenceTemplate.EntryTime?.ToString("HH:mm"),
                        ExitTime = PresenceTemplate.ExitTime?.ToString("HH:mm")
                    },
                    Comment = PresenceTemplate.Comment,
                    SpareTimeActivity = null // Deleted from backend
                };

                // Called without picker times, so the type-specific block falls back to the
                // template's stored entry and exit times.
                BindTimesToUpdatePresenceDayRequestIfNeeded(updateModel);

                var isSpareTimeActivityDeletedWithSuccess = await _comeGoServiceManager.UpdateOneDayPresence(updateModel);
                if (isSpareTimeActivityDeletedWithSuccess)
                {
                    // Both copies are cleared so ShouldShowSpareActivity is false after the
                    // reload; on failure neither changes.
                    _dailyOverviewRemoteViewModel.SpareTimeActivity = null;
                    PresenceTemplate.SpareTimeActivity = null;
                    _dailyOverviewPage?.ReloadItemHandler(this);
                }
            }
            catch (Exception exception)
            {
                LogUtils.LogExceptionForReport(exception, "Exception deleting spare time activity in DeleteSpareTimeActivity");
            }
            finally
            {
                _dailyOverviewPage?.StopProgressBar();
            }
        }

        /// <summary>
        /// Returns the dialog service's result; DeleteSpareTimeActivity continues only when it is
        /// true.
        /// </summary>
        private static async Task<bool> ShowDeleteSpareTimeActivityWarningModal()
        {
            var options = new ConfirmBoxTexts()
            {
                Description = "DELETE_SPARE_TIME_ACTIVITY_WARNING_MODAL_TEXT".Translate(),
                OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
            };
            
            var dialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();
            return await dialogService.Show(options);
        }

        public void EditExistingPickUpInformation()
        {
            // Needs a template with an activity type; a self-decider plan opens the form only
            // while the exit time is still editable, and other types open it regardless.
            var shouldShowPickUpOptions =
                PresenceTemplate is { ActivityType: { } } &&
                (PresenceTemplate.ActivityType != ActivityTypeEnum.SELF_DECIDER || IsExitTimeEditable);

            if (shouldShowPickUpOptions)
            {
                _dailyOverviewPage?.NavigateToPickUpInfoForm(this, PresenceTemplate!.ActivityType!.Value, false);
            }
        }

        /// <summary>
        /// The location name takes precedence; the status text is used only when there is no
        /// location or it has no name.
        /// </summary>
        public string StatusText => _dailyOverviewRemoteViewModel.Location?.Name 
                                    ?? _dailyOverviewRemoteViewModel.Status.ToFriendlyString();

        public string DisplayChildName
        {
            get
            {
                // With metadata the name becomes "Name (Metadata)"; without it a null name becomes
                // an empty string.
                if (!String.IsNullOrEmpty(_dailyOverviewRemoteViewModel.InstitutionProfile.Metadata))
                {
                    return _dailyOverviewRemoteViewModel.InstitutionProfile.Name + " (" +
                           _dailyOverviewRemoteViewModel.InstitutionProfile.Metadata + ")";
                }

                return _dailyOverviewRemoteViewModel.InstitutionProfile.Name ?? "";
            }
        }

        /// <summary>
        /// Null ExitWith becomes empty, which keeps ShouldShowPickUpPersonSection false.
        /// </summary>
        string GoHomeWith => _dailyOverviewRemoteViewModel.ExitWith ?? String.Empty;

        public string CheckInTimeText
        {
            get
            {
                var time = DateUtils.GetTime(_dailyOverviewRemoteViewModel.CheckInTime);

                return time;
            }
        }

        public string CheckOutTimeText
        {
            get
            {
                var time = DateUtils.GetTime(_dailyOverviewRemoteViewModel.CheckOutTime);

                return time;
            }
        }

        string EntryTimeText
        {
            get
            {
                    // A default entry time is shown as the not-filled-out placeholder rather than
                    // as a clock time.
                    if (!_dailyOverviewRemoteViewModel.IsDefaultEntryTime)
                    {
                        var time = DateUtils.GetTime(_dailyOverviewRemoteViewModel.EntryTime);
                        return time;
                    }

                    return NotSpecifiedText;
            }
        }

        string ExitTimeText
        {
            get
            {
                // Self-decider rows show a window "start - end" instead of one exit time; a
                // default or missing ExitTime gives the placeholder, and a missing window bound
                // gives an empty string.
                if (ActivityType == ActivityTypeEnum.SELF_DECIDER)
                {
                    if ( _dailyOverviewRemoteViewModel.IsDefaultExitTime || _dailyOverviewRemoteViewModel?.ExitTime == null)
                    {
                        return NotSpecifiedText ?? "";
                    }
                    if (_dailyOverviewRemoteViewModel?.SelfDeciderStartTime == null || _dailyOverviewRemoteViewModel?.SelfDeciderEndTime == null )
                    {
                        return String.Empty;
                    }
                    return DateUtils.GetTime(_dailyOverviewRemoteViewModel.SelfDeciderStartTime) + " - " + DateUtils.GetTime(_dailyOverviewRemoteViewModel.SelfDeciderEndTime);
                }

                // For the other types a default or missing exit shows the placeholder; otherwise
                // the formatted exit time is shown.
                if (_dailyOverviewRemoteViewModel.IsDefaultExitTime || _dailyOverviewRemoteViewModel?.ExitTime == null)
                {
                    return NotSpecifiedText;
                }

                if (_dailyOverviewRemoteViewModel.ExitTime == null)
                {
                    return string.Empty;
                }
                return DateUtils.GetTime(_dailyOverviewRemoteViewModel.ExitTime) ?? "";
            }
        }

        /// <summary>
        /// Self-decider and unknown types have no exit picker title, which matches the picker being
        /// hidden for self-decider.
        /// </summary>
        public string ExitDatePickerTitle => _dailyOverviewRemoteViewModel.ActivityType switch
        {
            ActivityTypeEnum.PICKED_UP_BY => PickUpByDatePickerTitle,
            ActivityTypeEnum.GO_HOME_WITH => GoHomeWithDatePickerTitle,
            ActivityTypeEnum.SEND_HOME => SendHomeDatePickerTitle,
            _ => string.Empty
        };

        /// <summary>
        /// An actual check-in time takes precedence over the planned entry time or its placeholder.
        /// </summary>
        public string CheckInOrEntryTimeText => string.IsNullOrEmpty(CheckInTimeText) ? EntryTimeText : CheckInTimeText;

        #region Native Pickers Time information

        /// <summary>
        /// Once checked in the picker shows the actual check-in time; the ?? default is never
        /// reached because IsCheckedIn already ensured a value.
        /// </summary>
        public DateTime? ArrivalTimeOrCheckInTime => IsCheckedIn
            ? (DateUtils.TrimToHoursMinutes(_dailyOverviewRemoteViewModel.CheckInTime ?? default(DateTime)) as DateTime?)
            : ArrivalTime;

        /// <summary>
        /// A default entry takes its initial value from opening hours; otherwise the stored entry
        /// is trimmed to hours and minutes, or null if there is none.
        /// </summary>
        DateTime? ArrivalTime => _dailyOverviewRemoteViewModel.IsDefaultEntryTime
            ? OpeningHoursInPresenceTemplateDomainService.GetArrivalTimeInitialValue(OpeningHours)
            : (_dailyOverviewRemoteViewModel.EntryTime.HasValue
                ? DateUtils.TrimToHoursMinutes(_dailyOverviewRemoteViewModel.EntryTime.Value) as DateTime?
                : null);

        public DateTime? ExitTimeOrCheckOutTime => IsCheckedOut
            ? (DateUtils.TrimToHoursMinutes(_dailyOverviewRemoteViewModel.CheckOutTime ?? default(DateTime)) as DateTime?)
            : ExitTime;

        /// <summary>
        /// Uses SelfDeciderEndTime for self-decider plans and ExitTime otherwise; a default exit
        /// takes its initial value from opening hours.
        /// </summary>
        DateTime? ExitTime => _dailyOverviewRemoteViewModel.IsDefaultExitTime
            ? OpeningHoursInPresenceTemplateDomainService.GetExitTimeInitialValue(OpeningHours)
            : ((ActivityType == ActivityTypeEnum.SELF_DECIDER
                ? _dailyOverviewRemoteViewModel.SelfDeciderEndTime
                : _dailyOverviewRemoteViewModel.ExitTime) is DateTime exitTime
                ? DateUtils.TrimToHoursMinutes(exitTime) as DateTime?
                : null);

        /// <summary>
        /// The arrival range runs from opening time to the planned exit, or to closing when no exit
        /// exists. For example, opening 07:00, closing 17:00 and exit 15:00 give 07:00-15:00, and
        /// an exit of 18:00 is clamped to 17:00.
        /// </summary>
        public (DateTime Min, DateTime Max) GetArrivalTimePickerMinAndMax()
        {
            var (opening, closing) = GetOpeningAndClosing();

            DateTime bottomBound = opening;

            DateTime topBound = ExitTime.HasValue
                ? DateUtils.TrimToHoursMinutes(ExitTime.Value)
                : closing;

            return NormalizeBounds(bottomBound, topBound, opening, closing);
        }
         /// <summary>
         /// Turns the same bounds the picker uses into the "cannot be earlier/later than" texts, so
         /// the messages always match the enforced limits.
         /// </summary>
         public (string EarlierTime, string LaterTime) GetArrivalTimePickerMinAndMaxWarningText()
         {
             var bounds = GetArrivalTimePickerMinAndMax();

             string earlierTime = OpeningHoursInPresenceTemplateDomainService.FormatCannotBeEarlierThanTimeWarningText(bounds.Min);
             string laterTime = OpeningHoursInPresenceTemplateDomainService.FormatCannotBeLaterThanTimeWarningText(bounds.Max);

             return (earlierTime, laterTime);
         }

        /// <summary>
        /// The exit range runs from the planned arrival, or from opening when there is none, to
        /// closing. For example, an arrival of 06:30 with opening 07:00 is clamped to 07:00.
        /// </summary>
        public (DateTime Min, DateTime Max) GetExitTimePickerMinAndMax()
        {
            var (opening, closing) = GetOpeningAndClosing();

            DateTime bottomBound = ArrivalTime.HasValue
                ? DateUtils.TrimToHoursMinutes(ArrivalTime.Value)
                : opening;

            return NormalizeBounds(bottomBound, closing, opening, closing);
        }

        public (string EarlierTime, string LaterTime) GetExitTimePickerMinAndMaxWarningText()
        {
            var bounds = GetExitTimePickerMinAndMax();
            string earlierTime = OpeningHoursInPresenceTemplateDomainService.FormatCannotBeEarlierThanTimeWarningText(bounds.Min);
            string laterTime = OpeningHoursInPresenceTemplateDomainService.FormatCannotBeLaterThanTimeWarningText(bounds.Max);

            return (earlierTime, laterTime);
        }

        /// <summary>
        /// Both values come from today's opening hours through the domain service's or-default
        /// getters.
        /// </summary>
        private (DateTime Open, DateTime Close) GetOpeningAndClosing()
        {
            var opening = DateUtils.TrimToHoursMinutes(OpeningHoursOpenTime);
            var closing = DateUtils.TrimToHoursMinutes(OpeningHoursCloseTime);
            return (opening, closing);
        }

        /// <summary>
        /// Clamps the requested range into the opening hours; an inverted result falls back to the
        /// full opening range. For example, an exit of 06:00 with hours 07:00-17:00 gives min 07:00
        /// and max 06:00, which resets to 07:00-17:00.
        /// </summary>
        private static (DateTime Min, DateTime Max) NormalizeBounds(
            DateTime requestedMin,
            DateTime requestedMax,
            DateTime opening,
            DateTime closing)
        {
            var open = DateUtils.TrimToHoursMinutes(opening);
            var close = DateUtils.TrimToHoursMinutes(closing);

            var min = DateUtils.TrimToHoursMinutes(requestedMin);
            var max = DateUtils.TrimToHoursMinutes(requestedMax);

            if (DateUtils.IsTimeBefore(min, open))
            {
                min = open;
            }

            if (DateUtils.IsTimeAfter(max, close))
            {
                max = close;
            }

            if (DateUtils.IsTimeBefore(max, min))
            {
                min = open;
                max = close;
            }

            return (min, max);
        }

        #endregion

        /// <summary>
        /// An actual check-out time takes precedence over the planned exit text.
        /// </summary>
        public string CheckOutOrExitTimeText => string.IsNullOrEmpty(CheckOutTimeText) ? ExitTimeText : CheckOutTimeText;


        public string LocationSymbol => _dailyOverviewRemoteViewModel.Location?.Symbol ?? string.Empty;

        /// <summary>
        /// Shows the placeholder while the type is unset or is pick-up-by with no person named;
        /// otherwise the type's friendly name.
        /// </summary>
        public string ExitTypeText => IsPickUpTypeDefaultValue ? NotSpecifiedText : _dailyOverviewRemoteViewModel.ActivityType?.ToFriendlyString() ?? string.Empty;

        bool IsPickUpTypeDefaultValue => _dailyOverviewRemoteViewModel.ActivityType is null ||
                                         (_dailyOverviewRemoteViewModel.ActivityType is ActivityTypeEnum.PICKED_UP_BY &&
                                          string.IsNullOrEmpty(_dailyOverviewRemoteViewModel.ExitWith));

        /// <summary>
        /// Only pick-up-by and go-home-with have a person title, present or past tense by
        /// check-out; other types give an empty string.
        /// </summary>
        string PickUpByTitle => _dailyOverviewRemoteViewModel.ActivityType switch
        {
            ActivityTypeEnum.PICKED_UP_BY => IsCheckedOut ? "COME_GO_ACTIVITY_PICK_UP_PAST".Translate() : "COME_GO_ACTIVITY_PICK_UP".Translate(),
            ActivityTypeEnum.GO_HOME_WITH => IsCheckedOut ? "COME_GO_ACTIVITY_GO_HOME_WITH_PAST".Translate() : "COME_GO_DAILY_OVERVIEW_GO_HOME_WITH_TITLE".Translate(),
            _ => string.Empty
        };

        public string ExitWithText => _dailyOverviewRemoteViewModel.ActivityType switch
        {
            ActivityTypeEnum.PICKED_UP_BY or ActivityTypeEnum.GO_HOME_WITH => GoHomeWith,
            _ => string.Empty
        };

        /// <summary>
        /// Shown only when at least one interval exists and the day is not closed, sick or absent.
        /// </summary>
        public bool ShouldShowSleepIntervals =>
            _dailyOverviewRemoteViewModel.SleepIntervals.Any() && !IsClosedDaysOrSickOrOnVacation;

        /// <summary>
        /// One interval per line, in the order the remote model holds them.
        /// </summary>
        public string SleepIntervalTimeContentString =>
            String.Join("\n",
                _dailyOverviewRemoteViewModel.SleepIntervals.Select(x => x.Interval).ToList());

        public bool HasMultipleSleepIntervals => _dailyOverviewRemoteViewModel.SleepIntervals.Count > 1;

        public bool ShouldShowSpareActivity =>
            !IsClosedDaysOrSickOrOnVacation
            && _dailyOverviewRemoteViewModel.SpareTimeActivity is not null;
        public string SpareActivityTimeContent =>
            $"{DateUtils.GetTime(_dailyOverviewRemoteViewModel.SpareTimeActivity?.StartTime)} - {DateUtils.GetTime(_dailyOverviewRemoteViewModel.SpareTimeActivity?.EndTime)}";
        
        public string SpareActivityCommentContent => _dailyOverviewRemoteViewModel.SpareTimeActivity?.Comment ?? string.Empty;
        /// <summary>
        /// Editable only while shown, with the SpareTimeActivity permission, before the activity's
        /// end time has passed, and while the template is editable; the property pattern both
        /// checks for null and captures EndTime.
        /// </summary>
        public bool IsSpareTimeActivityEditable => 
            ShouldShowSpareActivity
            && _configurationChildViewModel?.PresenceConfiguration.CheckIfGuardianHasPermissionForComeGoModules(
                PresenceModuleSettingsModule.SpareTimeActivity,
                PresenceModuleSettingsPermission.Editable) == true
            && _dailyOverviewRemoteViewModel.SpareTimeActivity is { EndTime: var endTime } 
            && DateUtils.IsTimeAfter(endTime, DateTime.Now)
            && IsPresenceTemplateEditable;

        public string CommentContent => _dailyOverviewRemoteViewModel.Comment ?? string.Empty;
        /// <summary>
        /// Falls back to the placeholder when ExitTypeText is empty; otherwise uses the
        /// type-specific person title, which is empty for send-home and self-decider.
        /// </summary>
        public string PickUpPersonText => string.IsNullOrEmpty(ExitTypeText) ? NotSpecifiedText : PickUpByTitle;
        
        #region Accessibility Texts
        
        /// <summary>
        /// Each accessibility text joins a section title and its current value with a space.
        /// </summary>
        public string StatusAccessibilityText => $"{StatusTitle} {StatusText}";
        public string CheckInAccessibilityText => $"{ArriveTimeOrCheckedInTimeTitle}";
        public string CheckOutAccessibilityText => $"{LeaveTimeOrCheckedOutTimeTitle}";

        public string PickUpTypeAccessibilityText => $"{PickUpTypesTitle} {ExitTypeText}";
        public string PickUpPersonAccessibilityText => $"{PickUpPersonText} {ExitWithText}";
        public string SleepScheduleAccessibilityText => $"{SleepIntervalTitle} {SleepIntervalTimeContentString}";
        public string SpareActivityAccessibilityText => $"{SpareActivityTitle} {SpareActivityTimeContent}";
        public string SicknessSwitchAccessibilityText => $"{SicknessTitleText} {(IsChildStatusSick ? "PRESENCE_SICK".Translate() : "PRESENCE_NOT_SICK".Translate())}";
        #endregion

        #region UPDATE LOGIC.

        /// <summary>
        /// Replaces the contents of the same list instance, so objects already holding it, such as
        /// a spare-time form argument, see the new hours.
        /// </summary>
        public void SetOpeningHoursAndRemarkText(List<OpeningHoursDto> openingHours)
        {
            OpeningHours.Clear();
            OpeningHours.AddRange(openingHours);
        }

        /// <summary>
        /// Any status other than Sick becomes Sick, and Sick becomes Present; for example
        /// ReportedAbsence switches to Sick.
        /// </summary>
        public async Task ToggleSickness()
        {
            try
            {
                _dailyOverviewPage?.StartProgressBar();
                var currentState = _dailyOverviewRemoteViewModel.Status;
                PresenceStatusEnum newState = (_dailyOverviewRemoteViewModel.Status == PresenceStatusEnum.Sick ? PresenceStatusEnum.Present : PresenceStatusEnum.Sick);

                var isStatusUpdatedWithSuccess =
                    await _comeGoServiceManager.UpdateStatusByInstitutionProfileIds([ChildInstProfileId],
                        (int)newState);

                // The status changes locally only when the service reports success; an exception
                // skips the reload, but the progress bar still stops.
                _dailyOverviewRemoteViewModel.Status = isStatusUpdatedWithSuccess ? newState : currentState;

                _dailyOverviewPage?.ReloadItemHandler(this);
            }
            catch (Exception exception)
            {
                LogUtils.LogExceptionForReport(exception, "Exception setting sickness in ToggleSickness");
            }
            finally
            {
                _dailyOverviewPage?.StopProgressBar();
            }
        }

        /// <summary>
        /// Only the arrival is passed; the exit side is filled from current values during
        /// validation and from the template in the type-specific block.
        /// </summary>
        public async Task UpdateArrivalTime(DateTime arrivalTime)
        {
            await UpdatePresenceTime(arrivalTime: arrivalTime, null);
        }

        public async Task UpdateExitTime(DateTime exitTime)
        {
            await UpdatePresenceTime(null, exitTime);
        }

        /// <summary>
        /// Order: validate (which may show a dialog), progress bar, request, local update on
        /// success. The reload in finally always resets the row, so a rejected or failed change
        /// puts the picker back to the stored time.
        /// </summary>
        private async Task UpdatePresenceTime(DateTime? arrivalTime = null, DateTime? exitTime = null)
        {
            try
            {
                if (!await ValidateTimesAndShowError(arrivalTime, exitTime))
                    return;

                _dailyOverviewPage?.StartProgressBar();

                var updatePresenceRequest = CreateUpdatePresenceRequestForTimes(arrivalTime, exitTime);
                var isPresenceUpdatedWithSuccess = await _comeGoServiceManager.UpdateOneDayPresence(updatePresenceRequest);

                if (isPresenceUpdatedWithSuccess)
                {
                    UpdateLocalTimes(arrivalTime, exitTime);
                }
            }
            catch (Exception exception)
            {
                LogUtils.LogExceptionForReport(exception, "Exception setting arrival time and exit time in UpdatePresenceTime");
            }
            finally
            {
                _dailyOverviewPage?.ReloadItemHandler(this);
                _dailyOverviewPage?.StopProgressBar();
            }
        }

        private async Task<bool> ValidateTimesAndShowError(DateTime? arrivalTime, DateTime? exitTime)
        {
            // Missing sides are filled from current values; for self-decider the exit compared is
            // SelfDeciderStartTime. For example, a new arrival of 16:00 against a planned exit of
            // 15:00 fails and shows the dialog.
            var validationTimeToCheck = arrivalTime ?? ArrivalTime;
            var exitTimeToCheck = exitTime ?? 
                                  (ActivityType != ActivityTypeEnum.SELF_DECIDER 
                                      ? ExitTime 
                                      : _dailyOverviewRemoteViewModel.SelfDeciderStartTime);
        
            var (isValid, shouldShowError) = IsValidForUpdate(validationTimeToCheck, exitTimeToCheck);
        
            if (!isValid && shouldShowError)
            {
                var options = new ConfirmBoxTexts()
                {
                    Description = "COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT".Translate()
                };
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(options);
            }
        
            return isValid;
        }

        private (bool IsValid, bool ShouldShowErrorMessage) IsValidForUpdate(
            DateTime? arrivalTime,
            DateTime? exitTime)
        {
            // A non-editable template or no time at all fails silently with no dialog; only an
            // exit before the arrival asks for the message.
            if (!IsPresenceTemplateEditable || (!arrivalTime.HasValue && !exitTime.HasValue))
                return (false, false);

            if (arrivalTime.HasValue && exitTime.HasValue && 
                DateUtils.IsTimeBefore(exitTime.Value, arrivalTime.Value))
            {
                return (false, true);
            }

            return (true, false);
        }

        private UpdatePresenceDayRequestModel CreateUpdatePresenceRequestForTimes(DateTime? arrivalTime, DateTime? exitTime)
        {
            // PresenceTemplate is dereferenced without a check; this is reached only after
            // IsValidForUpdate passed, which requires a non-null template.
            var updatePresenceRequest = new UpdatePresenceDayRequestModel
            {
                Id = PresenceTemplate.Id,
                InstitutionProfileId = ChildInstProfileId,
                ByDate = PresenceTemplate.ByDate.ToString("yyyy-MM-dd"),
                DayOfWeek = (int)PresenceTemplate.DayOfWeek,
                PresenceActivity = new UpdatePresenceDayActivityRequestModel
                {
                    ActivityType = PresenceTemplate.ActivityType,
                    EntryTime = arrivalTime?.ToString("HH:mm"),
                    ExitTime = exitTime?.ToString("HH:mm")
                },
                Comment = PresenceTemplate.Comment,
                SpareTimeActivity = PresenceTemplate.SpareTimeActivity == null
                    ? null
                    : new SpareTimeActivityViewModel(PresenceTemplate.SpareTimeActivity).ToRequestModel(),
            };

            BindTimesToUpdatePresenceDayRequestIfNeeded(updatePresenceRequest, arrivalTime, exitTime);

            return updatePresenceRequest;
        }

        /// <summary>
        /// Adds the block for the template's activity type, using the new time when given and the
        /// template's stored time otherwise; with no activity type nothing is added.
        /// </summary>
        private void BindTimesToUpdatePresenceDayRequestIfNeeded(UpdatePresenceDayRequestModel request, DateTime? arrivalTime = null, DateTime? exitTime = null)
        {
            var activityType = PresenceTemplate?.ActivityType;
            if (activityType == null)
                return;

            var entryTime = arrivalTime?.ToString("HH:mm") ?? PresenceTemplate.EntryTime?.ToString("HH:mm");
            var exitTimeToUse = exitTime?.ToString("HH:mm") ?? PresenceTemplate.ExitTime?.ToString("HH:mm");
            var exitWith = PresenceTemplate.ExitWith;

            switch (activityType)
            {
                case ActivityTypeEnum.PICKED_UP_BY:
                    request.PresenceActivity.Pickup = new UpdatePresenceDayPickedUpActivityRequestModel
                    {
                        EntryTime = entryTime,
                        ExitTime = exitTimeToUse,
                        ExitWith = exitWith
                    };
                    break;

                case ActivityTypeEnum.GO_HOME_WITH:
                    request.PresenceActivity.GoHomeWith = new UpdatePresenceDayGoHomeWithActivityRequestModel
                    {
                        EntryTime = entryTime,
                        ExitTime = exitTimeToUse,
                        ExitWith = exitWith
                    };
                    break;

                case ActivityTypeEnum.SEND_HOME:
                    request.PresenceActivity.SendHome = new UpdatePresenceDaySendHomeActivityRequestModel
                    {
                        EntryTime = entryTime,
                        ExitTime = exitTimeToUse
                    };
                    break;

                case ActivityTypeEnum.SELF_DECIDER:
                    // Self-decider always sends the template's stored window, so the exitTime
                    // argument is never used for this type.
                    request.PresenceActivity.SelfDecider = new UpdatePresenceDaySelfDeciderActivityRequestModel
                    {
                        EntryTime = entryTime,
                        ExitStartTime = PresenceTemplate.SelfDeciderStartTime?.ToString("HH:mm"),
                        ExitEndTime = PresenceTemplate.SelfDeciderEndTime?.ToString("HH:mm")
                    };
                    break;
            }
        }
        /// <summary>
        /// Only the side that was changed is written locally.
        /// </summary>
        private void UpdateLocalTimes(DateTime? arrivalTime, DateTime? exitTime)
        {
            if (arrivalTime != null)
            {
                UpdateLocalArrivalTime(arrivalTime.Value);
            }

            if (exitTime != null)
            {
                UpdateLocalExitTime(exitTime.Value);
            }
        }

        private void UpdateLocalExitTime(DateTime exitTime)
        {
            // Keeps the date of the stored exit and takes only the clock time from the picker.
            // With no stored ExitTime, the picker value supplies the date as well.
            var timeAsDateTime = DateUtils.CombineDateAndTime(_dailyOverviewRemoteViewModel.ExitTime ?? exitTime, exitTime);
            _dailyOverviewRemoteViewModel.ExitTime = timeAsDateTime;
            if (PresenceTemplate != null)
            {
                PresenceTemplate.ExitTime = exitTime;
            }

            // Clearing the flag makes ExitTimeText and ExitTime read the stored value, and lets
            // the exit section appear.
            _dailyOverviewRemoteViewModel.IsDefaultExitTime = false;
        }

        private void UpdateLocalArrivalTime(DateTime arrivalTime)
        {
            // Same rule as for the exit: the stored date is kept and only the time of day is
            // replaced; with no stored EntryTime the picker value supplies the date as well.
            var timeAsDateTime = DateUtils.CombineDateAndTime(_dailyOverviewRemoteViewModel.EntryTime ?? arrivalTime, arrivalTime);
            _dailyOverviewRemoteViewModel.EntryTime = timeAsDateTime;
            if (PresenceTemplate != null)
            {
                PresenceTemplate.EntryTime = timeAsDateTime;
            }

            // Clearing the flag makes EntryTimeText and ArrivalTime read the stored value instead
            // of the placeholder or the opening-hours initial value.
            _dailyOverviewRemoteViewModel.IsDefaultEntryTime = false;
        }

        /// <summary>
        /// Sends no request; the reload alone puts the picker back to the stored arrival value.
        /// </summary>
        public void CancelArrivalTime()
        {
            _dailyOverviewPage?.ReloadItemHandler(this);
        }

        /// <summary>
        /// Sends no request; the reload alone puts the picker back to the stored exit value.
        /// </summary>
        public void CancelExitTime()
        {
            _dailyOverviewPage?.ReloadItemHandler(this);
        }

        /// <summary>
        /// Rows for the same child are equal even when their data differs, which keeps them
        /// consistent with GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            return obj is ParentsDailyOverviewItemViewModel other &&
                   ChildInstProfileId == other.ChildInstProfileId;
        }

        public override int GetHashCode()
        {
            return ChildInstProfileId.GetHashCode();
        }
        #endregion
    }
}
