/*
 * Backs the screen for editing one day of a child's come/go presence and sending the change to the
 * server. The constructor copies the day schedule, builds the four pickup activity options, marks
 * the one matching the schedule's activity type through PickingActivity, and wraps any spare time
 * activity. LoadConfiguration should run next: it loads the child's presence configuration, which
 * the permission flags read, and drops the activity types it disables. UpdateDayPresence validates
 * the chosen activity and this model, builds the request, lets the chosen activity fill its part,
 * and, for a repeating template, asks the user to confirm any overlap before sending.
 */
using TellaRa.Plugins.ControlValidationManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DataManager;
using TellaRa.DomainService.ComeGo;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.ComeGo;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Models.Common;
using TellaRa.Models.ProfileModels;
using TellaRa.Services;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using CommonServiceLocator;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo
{
    /// <summary>
    /// Validated by ValidatorManager.Validate(this, ...), which reads the validation attributes on
    /// its properties, such as IsTrue on EndTimeIsAfterStartTimeValidation.
    /// </summary>
    public class ParentsTimeDetailViewModel : BaseViewModel, IViewModelValidation
    {
        public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

        public List<BaseActivityTypeViewModel> Activities { get; set; } = new List<BaseActivityTypeViewModel>();
        public DateTime? PrefilledStartTime;
        public DateTime? PrefilledEndTime;

        public const int MinuteDifference = 5;
        public const int DATETIME_PICKER_DIFFERENCE = 5;

        /// <summary>
        /// These getters translate on every read, so the text follows the current language.
        /// </summary>
        public static string TEXT_ACTIVITY_PICKER_LABEL => "COME_GO_PICKUP_TYPES".Translate().ToUpper();
        public static string TEXT_ACTIVITY_PICKER_LABEL_ACCESSBILITY => "COME_GO_PICKUP_TYPES".Translate();

        public static string TEXT_ACCOMPANY_PICKUP_LABEL => "COME_GO_CREATE_PICK_UP_ACCOMPANY".Translate().ToUpper();
        public static string TEXT_ACCOMPANY_PICKUP_LABEL_ACCESSBILITY => "COME_GO_CREATE_PICK_UP_ACCOMPANY".Translate();

        public static string SELECT_TIME => "SELECT".Translate();
        public string InstitutionCode;

        public string TEXT_ACCOMPANY_GO_GOME_WITH_LABEL => string.Format("COME_GO_CREATE_PICK_UP_ACCOMPANY_CHILD".Translate(), FullName);
        public static string OVERLAP_WARNING_TEXT_WITH_END_DATE => "COME_GO_OVERLAP_TEMPLATE_WARNING_WITH_END_DATE".Translate();
        public static string OVERLAP_WARNING_TEXT_NO_END_DATE => "COME_GO_OVERLAP_TEMPLATE_WARNING_NO_END_DATE".Translate();

        public static string EDIT_SINGLE_DAY => "COME_GO_PRESENCE_TEMPLATE_EDIT_SINGLE_DAY".Translate();
        public static string EDIT_WHOLE_TEMPLATE => "COME_GO_PRESENCE_TEMPLATE_EDIT_WHOLE_TEMPLATE".Translate();

        /// <summary>
        /// Passes whenever no spare time activity is chosen; otherwise both dates must be set and
        /// the end must come after the start, so a start of 14:00 with an end of 13:30 fails with
        /// this error key.
        /// </summary>
        [IsTrue(ErrorMessageKey ="COME_GO_EXIT_TIME_MUST_BE_AFTER_ENTRY_TIME_TEXT")]
        public bool EndTimeIsAfterStartTimeValidation =>
            IsSpareTimeSelected ?
                SpareTimeActivity?.EndDate != null && SpareTimeActivity?.StartDate != null &&
                DateUtils.IsTimeAfter((DateTime)SpareTimeActivity.EndDate, (DateTime)SpareTimeActivity.StartDate) : true;

        /// <summary>
        /// The date part 1/1/1 only carries a time of day; the bounds run from 05:00 to 23:59.
        /// </summary>
        public static DateTime CheckInOutMinTime =>
            new DateTime(1, 1, 1, 5, 0, 0);
        public static DateTime CheckInOutMaxTime =>
            new DateTime(1, 1, 1, 23, 59, 0);

        public DateTime RepeatedMinTime => ByDate;

        private readonly ComeGoConfigurationDataManager _configurationDataManager;
        private readonly ComeGoServiceManager _comeGoServiceManager;
        public long ActiveChildId;

        /// <summary>
        /// Starts as an empty model so the permission properties can be read before
        /// LoadConfiguration replaces it.
        /// </summary>
        private PresenceConfigurationResultModel _configuration = new PresenceConfigurationResultModel();

        /// <summary>
        /// Returned by PickingActivity when no entry in Activities is flagged IsSelected; null once
        /// a real activity has been picked.
        /// </summary>
        private ParentsTimeDetailNoActivityViewModel _noActivityViewModel;

        /// <summary>
        /// Empty means no overlapping template; written by GetTemplateOverlappingPeriodText and
        /// read by CheckOverlappingPeriod.
        /// </summary>
        private string _overlapPeriodWarningText = string.Empty;

        public ParentsTimeDetailViewModel(PresenceDayScheduleViewModel daySchedule, long activeChildId, string institutionCode)
        {
            InstitutionCode = institutionCode;
            ActiveChildId = activeChildId;
            Title = DateUtils.GetDateAndFullMonth(daySchedule.ByDate).ToUpper();
            _comeGoServiceManager = new ComeGoServiceManager();
            _configurationDataManager = ServiceLocator.Current.GetInstance<ComeGoConfigurationDataManager>();
            Id = daySchedule.Id;
            DayOfWeek = daySchedule.DayOfWeek;
            ByDate = daySchedule.ByDate;
            Comment = daySchedule.Comment;
            FullName = daySchedule.FullName;

            // Adding all Activities
            Activities = new List<BaseActivityTypeViewModel>()
            {
                new ParentsTimeDetailActivityTypePickedUpByViewModel(activeChildId, FullName),
                new ParentsTimeDetailActivityTypeGoHomeWithViewModel(activeChildId, FullName),
                new ParentsTimeDetailActivityTypeSelfDeciderViewModel(),
                new ParentsTimeDetailActivityTypeSendHomeViewModel()
            };
            // Pre-selecting data from the API
            PickingActivity = Activities.FirstOrDefault(act => act.ActivityType == daySchedule.ActivityType);
            // If no activity matches the API type, FirstOrDefault gives null, the setter stores a
            // fresh no-activity model, and BindDataFromApi runs on whatever the getter then
            // returns.
            PickingActivity.BindDataFromApi(new ActivityTypeMappingArguments(daySchedule));

            // SpareTime Activity if any
            if (daySchedule.SpareTimeActivity != null)
            {
                SpareTimeActivity = new SpareTimeActivityViewModel(daySchedule.SpareTimeActivity);
            }

            // Prefilled from the schedule but only sent when RepeatTemplate is true.
            ExpiresAt = daySchedule.RepeatToDate;
        }

        public bool IsRepeating { get; set; }

        public bool ShouldShowActivityPicker => Activities.Any();

        /// <summary>
        /// Reads _configuration, so it reflects the child's real permissions only after
        /// LoadConfiguration has replaced the empty model.
        /// </summary>
        public bool ShouldShowSpareTime => _configuration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.SpareTimeActivity, PresenceModuleSettingsPermission.Editable);

        public async Task LoadConfiguration()
        {
            // The found id equals ActiveChildId itself, so this lookup acts as a check: First
            // throws InvalidOperationException when the profile has no such child.
            var institutionProfileId = TellaRa.Services.Singleton.ProfileManager.Instance.Profile.Children.First(c => c.InstProfileId == ActiveChildId).InstProfileId;
            var comeGoConfiguration = await _configurationDataManager.FetchData(false);

            if (comeGoConfiguration == null)
                return;

            // A null result keeps the current configuration for the permission checks; returning
            // here also skips the activity filtering.
            var presenceConfiguration = comeGoConfiguration.GetConfigurationForChild(institutionProfileId)?.PresenceConfiguration;

            // Returning here keeps the earlier configuration and leaves all activities in place.
            if (presenceConfiguration == null)
                return;

            _configuration = presenceConfiguration;

            // Each First expects the type still to be in the list, which holds one of each type
            // from the constructor.
            if (!_configuration.GoHomeWith)
                Activities.Remove(Activities.First(x => x.ActivityType == ActivityTypeEnum.GO_HOME_WITH));
            if (!_configuration.PickUp)
                Activities.Remove(Activities.First(x => x.ActivityType == ActivityTypeEnum.PICKED_UP_BY));
            if (!_configuration.SelfDecider)
                Activities.Remove(Activities.First(x => x.ActivityType == ActivityTypeEnum.SELF_DECIDER));
            if (!_configuration.SendHome)
                Activities.Remove(Activities.First(x => x.ActivityType == ActivityTypeEnum.SEND_HOME));

            // Removing the selected activity leaves it flagged but outside Activities, so the
            // getter falls back to the placeholder field, which is null after a real pick.
            // Example: a SEND_HOME day with SendHome disabled now selects the first remaining
            // activity, or a no-activity model if none remain.
            if (PickingActivity == null || PickingActivity is ParentsTimeDetailNoActivityViewModel)
            {
                if (Activities.Any())
                {
                    PickingActivity = Activities.First();
                }
                else
                {
                    PickingActivity = new ParentsTimeDetailNoActivityViewModel();
                }
            }
        }

        /// <summary>
        /// Hidden unless the guardian has Editable permission on the drop-off time module.
        /// </summary>
        public bool HideEntryTime =>
            !_configuration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.DropOffTime, PresenceModuleSettingsPermission.Editable);

        public bool HidePickUpTime =>
            !_configuration.CheckIfGuardianHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupTimes, PresenceModuleSettingsPermission.Editable);

        public string Title { get; set; }
        /// <summary>
        /// Builds a new recipient model on each read from the profile's child with ActiveChildId.
        /// </summary>
        public ProfileRecipientViewModel ActiveChild => RecipientViewModel.CreateFrom(
            TellaRa.Services.Singleton.ProfileManager.Instance.Profile.Children.First(c => c.InstProfileId == ActiveChildId));

        public SpareTimeActivityViewModel SpareTimeActivity { get; private set; }
        /// <summary>
        /// The selection is the existence of SpareTimeActivity itself.
        /// </summary>
        public bool IsSpareTimeSelected
        {
            get => SpareTimeActivity != null;
            set
            {
                // Setting true again keeps the existing instance and its entered times; setting
                // false discards them.
                if (value && SpareTimeActivity == null)
                    SpareTimeActivity = new SpareTimeActivityViewModel();
                else if(!value)
                    SpareTimeActivity = null;
            }
        }
        /// <summary>
        /// The selection lives in the IsSelected flags of Activities, with _noActivityViewModel as
        /// the fallback when none is flagged.
        /// </summary>
        public BaseActivityTypeViewModel PickingActivity
        {
            get => Activities.FirstOrDefault(x => x.IsSelected) ?? _noActivityViewModel;
            set
            {
                if (value == null)
                {
                    _noActivityViewModel = new ParentsTimeDetailNoActivityViewModel();
                    return;
                }
                if (value is ParentsTimeDetailNoActivityViewModel noActivity)
                {
                    _noActivityViewModel = noActivity;
                    return;
                }
                _noActivityViewModel = null;

                // A value outside Activities clears the placeholder but changes no flags, so the
                // getter may then return null.
                if (!Activities.Contains(value))
                    return;

                Activities.ForEach(act => act.IsSelected = false);

                // Cannot be null here because Contains has just confirmed the value is in the
                // list.
                Activities.FirstOrDefault(x => x == value).IsSelected = true;
            }
        }
        public long? Id { get; set; }
        public PresenceDayOfWeek DayOfWeek { get; set; }
        public DateTime ByDate { get; set; }
        public string Comment { get; set; }
        public string FullName { get; set; }
        public bool RepeatTemplate { get; set; }
        public DateTime? ExpiresAt { get; set; }

        public async Task<bool> UpdateDayPresence()
        {
            // Both validations run before either result is checked; only the activity's errors are
            // shown in a popup here.
            var chosenActivityValidationResult = await ValidatorManager.Validate(PickingActivity, showInErrorPopup: false);
            var validationResult = await ValidatorManager.Validate(this, false, true);

            if (!chosenActivityValidationResult.Success)
            {
                await ValidatorManager.ShowValidationErrorPopup(chosenActivityValidationResult);
                return false;
            }
            else if (!validationResult.Success)
                return false;

            // update suggestions for picked-up-by activity
            if (PickingActivity is ParentsTimeDetailActivityTypePickedUpByViewModel pickUp)
            {
                // Runs before the overlap check, so suggestions are updated even when the user
                // later cancels.
                await pickUp.UpdateSuggestionsForPickUp();
            }

            // A repeat end date is sent only with a template; a single-day edit sends no expiry.
            var repeatToDate = RepeatTemplate ? ExpiresAt : null;

            // Instantiating the request model
            var request = new UpdatePresenceDayRequestModel
            {
                Id = Id,
                ByDate = ByDate.ToString("yyyy-MM-dd"),
                DayOfWeek = (int)DayOfWeek,
                Comment = Comment,
                InstitutionProfileId = ActiveChildId,
                RepeatTemplate = RepeatTemplate,
                ExpiresAt = DateUtils.GetDateStringFormatForRequestApi(repeatToDate)
            };

            // Adding the SpareTime Activity if any
            if (IsSpareTimeSelected)
            {
                // Only added when a spare time activity exists, so the request leaves
                // SpareTimeActivity unset otherwise.
                request.SpareTimeActivity = SpareTimeActivity.ToRequestModel();
            }

            // Adding the Picked Activity (even if there is no picked activity, because it is the "No Activity" ViewModel)
            if (PickingActivity != null)
            {
                // The activity writes its own fields into the request; ref also lets it assign a
                // new instance, and the configuration is passed along for its use.
                PickingActivity.BindDataToApi(ref request, _configuration);
            }

            // Fetched after the request is built; for a non-repeating edit this just clears the
            // warning.
            await GetTemplateOverlappingPeriodText(repeatToDate);

            // Cancelling the overlap dialog returns false and nothing is sent.
            if (!await CheckOverlappingPeriod())
            {
                return false;
            }

            // The service manager's boolean result becomes the caller's result.
            return await _comeGoServiceManager.UpdateOneDayPresence(request);
        }

        private async Task<bool> CheckOverlappingPeriod()
        {
            // The dialog is shown only when a warning text exists; with none, the check passes
            // straight away.
            return string.IsNullOrEmpty(_overlapPeriodWarningText) || await ShowModalOfOverlappingPeriod();
        }

        private async Task<bool> ShowModalOfOverlappingPeriod()
        {
            ConfirmBoxTexts texts = new ConfirmBoxTexts(_overlapPeriodWarningText)
            {
                CancelBtnTxt = "CONFIRMBOX_CANCEL_BTN".Translate(),
                OKBtnTxt = "CONFIRMBOX_OK_BTN".Translate()
            };

            // The dialog's boolean result is returned unchanged as the decision to continue.
            return await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(texts);
        }

        /// <summary>
        /// Sets the warning text used by CheckOverlappingPeriod; the server is asked only for
        /// repeating templates, over ByDate to expiresAt.
        /// </summary>
        private async Task GetTemplateOverlappingPeriodText(DateTime? expiresAt)
        {
            if (!RepeatTemplate)
            {
                _overlapPeriodWarningText = string.Empty;
                return;
            }

            var overlappingPeriod = await _comeGoServiceManager.GetOverlappingPresenceTemplates(
                request: new GetOverlappingPresenceTemplatesRequest
                {
                    InstitutionProfileId = ActiveChildId,
                    StartDate = DateUtils.GetDateStringFormatForRequestApi(ByDate),
                    EndDate = DateUtils.GetDateStringFormatForRequestApi(expiresAt)
                }
            );

            // The domain service turns the server's overlapping templates into the warning text;
            // an empty result lets the update go ahead without a dialog.
            _overlapPeriodWarningText = ParentsTimesDetailDomainService.GetOverlapPeriodWarningText(overlappingPeriod);
        }
    }
}
