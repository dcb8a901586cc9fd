/*
 * Loads one child's presence template for a chosen date and the department's presence
 * configuration, then builds the pickup activity choices and the view's show, hide and edit flags
 * from them. The view is driven through IComeGoEmployeeEditTimesInterface: the constructor starts
 * FetchData without awaiting it, and SetupData is called only once both fetches and InitTypeList
 * have run. Saving goes through UpdateTimes, which asks the view to BindUpdateData and then reads
 * the private request fields filled by the public Update*Model methods. UpdatePresenceModel
 * attaches only the sub-models already set, so it has to run after the activity-specific updates.
 * Vacations take a separate path through UpdateVacation and AddVacation.
 */
using TellaRa.Enums.ComeGo;
using I18NPortable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Services.CrossPlatform;
using TellaRa.ServiceManagers;
using TellaRa.Models.Common;
using TellaRa.Interfaces;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using TellaRa.DTOs.ComeGo;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.DTOs.ComeGo.EmployeeWeekOverview;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.ComeGo.PickupResponsible;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.DTOs.ComeGo.UpdatePresenceDay;
using CommonServiceLocator;
using TellaRa.Enums;
using TellaRa.DomainService.ComeGo;

namespace TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.EditTimes
{
    public class ComeGoEmployeeEditTimesViewModel : BaseViewModel
    {
        #region Private fields

        /// <summary>
        /// Created in the constructor and used for every fetch and save call in this class except
        /// the vacation delete, which uses CalendarServiceManager.
        /// </summary>
        private ComeGoServiceManager _comeGoServiceManager;

        /// <summary>
        /// Both are null until FetchData has loaded them, so the Initial* properties and
        /// InitTypeList may only be used after SetupData has been called.
        /// </summary>
        private PresenceConfigurationResultModel _presenceConfigurationResultModel;
        private EmployeeWeekOverviewPresenceDto _presenceRegistrationFutureDateModel;

        private DateTime _selectedDate;

        private EmployeeWeekOverviewChildActivitiesDto _employeeWeekOverviewChildActivitiesDto;

        private string _departmentId;

        private IComeGoEmployeeEditTimesInterface _IComeGoEmployeeEditTimesInterface;

        private DateTime _vacationStartDate;
        private DateTime _vacationEndDate;
        private string _vacationComment;
        private string _comment;

        #endregion

        #region Services

        private ComeGoEmployeeEditTimesDomainService ComeGoEmployeeEditTimesDomainService;

        #endregion

        #region Const

        public static string PAGE_TITLE => "COME_GO_EMPLOYEE_WEEK_OVERVIEW_EDIT_TIMES_TITLE".Translate().ToUpper();
        public const int MaxTextLength = 250;

        public static string VACATION_LABEL => "ACTIVITY_LIST_STATUS_VACATION".Translate().ToUpper();
        public static string SECTION_TITLE => "COME_GO_EDIT_ACTIVITY_FORM_CHECK_OUT_INFO_TITLE".Translate().ToUpper();

        public static string TEXT_TIMES_ARRIVE_LABEL => "PRESENCE_ARRIVAL_TIME".Translate().ToUpper();
        public static string TEXT_TIMES_SEND_HOME => "COME_GO_ACTIVITY_CHECK_OUT".Translate().ToUpper();
        public static string TEXT_ACCOMPANY_PICKUP_LABEL => "COME_GO_CREATE_PICK_UP_ACCOMPANY".Translate().ToUpper();

        public static string TEXT_TIMES_DEPARTURE_TO_LABEL => "PRESENCE_DEPARTURE_TIME_TO".Translate().ToUpper();
        public static string TEXT_TIMES_DEPARTURE_FROM_LABEL => "PRESENCE_DEPARTURE_TIME_FROM".Translate().ToUpper();
        public static string TEXT_TIMES_DEPARTURE_LABEL => "PRESENCE_DEPARTURE_TIME".Translate().ToUpper();

        public static string TEXT_ACTIVITY_PICKER_LABEL => "COME_GO_PICKUP_TYPES".Translate().ToUpper();
        public static string TEXT_ACTIVITY_GO_HOME_WITH => "COME_GO_ACTIVITY_GO_HOME_WITH".Translate().ToUpper();


        public static string BUTTON_SAVE => "BUTTON_SAVE".Translate().ToUpper();
        public static string BUTTON_CANCEL => "CANCEL".Translate().ToUpper();
        public static string VACATION_REMARK => "PRESENCE_VACATION_NOTE".Translate().ToUpper();
        public static string VACATION_START => "COME_GO_ACTIVITY_EDIT_FORM_VACATION_START_FROM_TITLE".Translate().ToUpper();
        public static string VACATION_END => "COME_GO_ACTIVITY_EDIT_FORM_VACATION_END_TITLE".Translate().ToUpper();
        public static string ABSENCE_HEADER => "COME_GO_EDIT_ACTIVITY_FORM_LEAVE_TYPE_TITLE".Translate().ToUpper();

        public static string SPARE_TIME_TITLE => "PRESENCE_TIMES_DETAILS_FREE_ACTIVITY".Translate().ToUpper();
        public static string SPARE_TIME_SWITCH_TITLE => "PRESENCE_TIMES_DETAILS_FREE_ACTIVITY_SWITCH_TITLE".Translate().ToUpper();
        public static string SPARE_TIME_FROM => "PRESENCE_DEPARTURE_TIME_FROM".Translate().ToUpper();
        public static string SPARE_TIME_TO => "PRESENCE_DEPARTURE_TIME_TO".Translate().ToUpper();
        /// <summary>
        /// Only the label part is uppercased; the max-characters hint keeps its translated casing.
        /// </summary>
        public static string SPARE_TIME_REMARK => $"{"ACTIVITY_LIST_STATUS_SPARE_TIME_ACTIVITY_REMARK".Translate().ToUpper()} {"COME_GO_COMMENT_MAX_CHARACTERS".Translate()}";


        /// <summary>
        /// The length hint comes from PresenceDayScheduleViewModel, so this label and that view
        /// model show the same limit.
        /// </summary>
        public static string DAILY_REMARK => $"{"COME_GO_ACTIVITY_BACK_FROM_ACTIVITY_COMMENT".Translate().ToUpper()} {PresenceDayScheduleViewModel.COMMENT_MAX_TEXT_ALLOW}";

        public static string DAILY_REMARK_PLACEHOLDER => $"{"PRESENCE_COMMENT_PLACE_HOLDER".Translate()}...";
        public static string PICKUP_TYPE_PLACEHOLDER => $"{"SELECT".Translate()}";

        public static string SAVE_BUTTON_TEXT => "BUTTON_SAVE".Translate();
        /// <summary>
        /// These are instance properties because the IsTrue attributes below name them through
        /// ErrorMessageGeneratorProperty to get their error text.
        /// </summary>
        public string PickUpResponsibleNameTooShort => "COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2".Translate();
        public string PickUpResponsibleNameTooLong => "COME_GO_CREATE_PICK_UP_RESPONSIBLE_MAX_IS_100".Translate();
        public string ActivityTypeIsNotSelectedText => "COME_GO_EMPLOYEE_WEEK_OVERVIEW_EDIT_TIMES_NO_ACTIVITY_SELECTED".Translate();
        #endregion
        #region childData

        public string GetChildName => _employeeWeekOverviewChildActivitiesDto.Child.Name;
        public string GetChildMetadata => $"({_employeeWeekOverviewChildActivitiesDto.Child.Metadata})";
        public ImageViewModel ProfileImage => new ImageViewModel(_employeeWeekOverviewChildActivitiesDto.Child);

        /// <summary>
        /// Fallback spare-time start of 13:00 when the template has no spare-time activity. Only
        /// the hour and minute carry meaning; the date is year 1.
        /// </summary>
        private static DateTime _defaultCheckInTime
        {
            get
            {
                return new DateTime(1, 1, 1, 13, 0, 0);
            }
        }

        /// <summary>
        /// Fallback spare-time end of 14:00, used the same way as the check-in default.
        /// </summary>
        private static DateTime _defaultCheckOutTime
        {
            get
            {
                return new DateTime(1, 1, 1, 14, 0, 0);
            }
        }
        #endregion

        #region Observable

        public BaseActivityTypeViewModel PickingActivity { get; private set; }

        /// <summary>
        /// A missing activity type becomes -1. InitTypeList casts this back to ActivityTypeEnum,
        /// and unless a listed activity has that value, SetPickingActivity finds no match and
        /// PickingActivity stays null.
        /// </summary>
        public int InitialPickingActivity =>
            _presenceRegistrationFutureDateModel.ActivityType == null ? -1 : (int)_presenceRegistrationFutureDateModel.ActivityType;

        public DateTime? InitialArrivalTime => _presenceRegistrationFutureDateModel.EntryTime;
        public DateTime? InitialDepartureTime => _presenceRegistrationFutureDateModel.ExitTime;

        /// <summary>
        /// Validation rule read by ValidatorManager. It checks the private request models, not the
        /// pickers, so the Update*Model calls must come before validation. For SELF_DECIDER, both
        /// exit start and exit end must be non-empty; a null _selfDeciderModel also fails. For
        /// SEND_HOME, an exit time is required only when departure time is editable. Every other
        /// activity type, and no selection, passes.
        /// </summary>
        [IsTrue(ErrorMessageKey = "COME_GO_TIME_NEEDS_TO_BE_SPECIFIED_TEXT")]
        public bool IsDepartureTimeCorrect
        {
            get
            {
                if(PickingActivity?.ActivityType == ActivityTypeEnum.SELF_DECIDER)
                {
                    if (string.IsNullOrEmpty(_selfDeciderModel?.ExitEndTime) || string.IsNullOrEmpty(_selfDeciderModel?.ExitStartTime))
                    {
                        return false;
                    }
                    return true;
                }
                else if(PickingActivity?.ActivityType == ActivityTypeEnum.SEND_HOME && CanEditDepartureTime)
                {
                    if (string.IsNullOrEmpty(_sendHomeModel?.ExitTime))
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// With no vacation on the template, both vacation pickers start on the selected date.
        /// </summary>
        public DateTime InitialVacationStart => _presenceRegistrationFutureDateModel.Vacation?.StartDateTime ?? _selectedDate;
        public DateTime InitialVacationEnd => _presenceRegistrationFutureDateModel.Vacation?.EndDateTime ?? _selectedDate;
        /// <summary>
        /// The remark is taken from the HTML form of the description, or an empty string when there
        /// is no vacation or no description.
        /// </summary>
        public string InitialVacationRemarkText => _presenceRegistrationFutureDateModel.Vacation?.Description?.Html ?? "";
        public bool InitialSpareTimeEnabled => _presenceRegistrationFutureDateModel.SpareTimeActivity != null;
        /// <summary>
        /// Falls back to the 13:00 and 14:00 defaults when the template has no spare-time activity.
        /// </summary>
        public DateTime InitialSpareTimeStart => DateUtils.CombineDateAndTime(new DateTime(1, 1, 1), _presenceRegistrationFutureDateModel.SpareTimeActivity?.StartTime ?? _defaultCheckInTime);
        public DateTime InitialSpareTimeEnd => DateUtils.CombineDateAndTime(new DateTime(1, 1, 1), _presenceRegistrationFutureDateModel.SpareTimeActivity?.EndTime ?? _defaultCheckOutTime);
        public string InitialDailyRemarkText => _presenceRegistrationFutureDateModel.Comment;
        public string InitialSpareTimeRemarkText => _presenceRegistrationFutureDateModel.SpareTimeActivity?.Comment ?? "";


        /// <summary>
        /// The length check applies only when the domain service reports that pickup type can
        /// neither be viewed nor hidden. An empty name passes and only a length of 1 fails. For
        /// example, "A" gives false, while "" and "Al" give true.
        /// </summary>
        [IsTrue(ErrorMessageGeneratorProperty = nameof(PickUpResponsibleNameTooShort))]
        public bool IsPickUpTypeEnabledAndNotTooShort
        {
            get
            {
                if (this.ComeGoEmployeeEditTimesDomainService.CanViewPickupType() == false && this.ComeGoEmployeeEditTimesDomainService.ShouldHidePickupType() == false)
                {
                    if (_pickUpModel != null)
                    {
                        if (_pickUpModel?.ExitWith.Length < 2 && _pickUpModel?.ExitWith.Length != 0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Under the same domain-service condition, a pickup name of 100 characters passes and 101
        /// fails.
        /// </summary>
        [IsTrue(ErrorMessageGeneratorProperty = nameof(PickUpResponsibleNameTooLong))]
        public bool IsPickUpTypeEnabledAndNotTooLong
        {
            get
            {
                if (this.ComeGoEmployeeEditTimesDomainService.CanViewPickupType() == false && this.ComeGoEmployeeEditTimesDomainService.ShouldHidePickupType() == false)
                {
                    if (_pickUpModel != null)
                    {
                        if (_pickUpModel?.ExitWith.Length > 100)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Each of these flags is computed on every read by the domain service built in FetchData.
        /// None is cached.
        /// </summary>
        public bool CanViewPickupType => this.ComeGoEmployeeEditTimesDomainService.CanViewPickupType();
        public bool CanEditPickupType => this.ComeGoEmployeeEditTimesDomainService.CanEditPickupType();
        public bool ShouldHidePickupType => this.ComeGoEmployeeEditTimesDomainService.ShouldHidePickupType();

        public bool CanViewArrivalTime => this.ComeGoEmployeeEditTimesDomainService.CanViewArrivalTime();
        public bool ShouldHideArrivalTime => this.ComeGoEmployeeEditTimesDomainService.ShouldHideArrivalTime();

        public bool CanViewDepartureTime => this.ComeGoEmployeeEditTimesDomainService.CanViewDepatureTime();
        public bool CanEditDepartureTime => this.ComeGoEmployeeEditTimesDomainService.CanEditDepatureTime();
        public bool ShouldHideDepartureTime => this.ComeGoEmployeeEditTimesDomainService.ShouldHideDepatureTime();

        public bool ShouldHideDailyRemark => this.ComeGoEmployeeEditTimesDomainService.ShouldHideDailyRemark();
        public bool CanViewDailyRemark => this.ComeGoEmployeeEditTimesDomainService.CanViewDailyRemark();

        public bool CanViewVacation => this.ComeGoEmployeeEditTimesDomainService.CanViewVacation();
        public bool ShouldHideVacation => this.ComeGoEmployeeEditTimesDomainService.ShouldHideVacation();

        public bool CanEditSpareTimeActivity => this.ComeGoEmployeeEditTimesDomainService.CanEditSpareTime();
        public bool ShouldHideSpareTimeActivity => this.ComeGoEmployeeEditTimesDomainService.ShouldHideSpareTime();
        public bool CanEditVacation => this.ComeGoEmployeeEditTimesDomainService.CanEditVacation();


        /// <summary>
        /// Seeded from the template in FetchData and changed by the view. HandleDeleteVacation
        /// compares it with the loaded vacation to decide whether the vacation must be deleted.
        /// </summary>
        private bool _isOnVacation;

        public bool IsOnVacation
		{
            get =>_isOnVacation;
            set => _isOnVacation = value;
		}

		/// <summary>
		/// PossibleActivitySource is the configuration-filtered choice list. OriginalSource always
		/// holds all four activity types, and both lists share the same item instances.
		/// </summary>
		public List<BaseActivityTypeViewModel> PossibleActivitySource { get; set; } = new List<BaseActivityTypeViewModel>();
        public List<BaseActivityTypeViewModel> OriginalSource { get; set; } = new List<BaseActivityTypeViewModel>();
        #endregion

        /// <summary>
        /// FetchData is started but not awaited, so the constructor returns before any data is
        /// loaded. The view learns that loading is done through StartLoading/StopLoading and
        /// SetupData.
        /// </summary>
        public ComeGoEmployeeEditTimesViewModel(DateTime selectedDate, EmployeeWeekOverviewChildActivitiesDto employeeWeekOverviewChildActivitiesDto, string departmentId, IComeGoEmployeeEditTimesInterface comeGoEmployeeEditTimesInterface)
        {
            _comeGoServiceManager = new ComeGoServiceManager();
            _selectedDate = selectedDate;
            _employeeWeekOverviewChildActivitiesDto = employeeWeekOverviewChildActivitiesDto;
            _departmentId = departmentId;
            _IComeGoEmployeeEditTimesInterface = comeGoEmployeeEditTimesInterface;

            FetchData();
        }


        #region Edit vacation settings

        public DateTime VacationStartDate
        {
            get => _vacationStartDate;
            set => _vacationStartDate = value;
        }

        public DateTime VacationEndDate
        {
            get => _vacationEndDate;
            set => _vacationEndDate = value;
        }

        public string VacationComment
        {
            get => _vacationComment;
            set => _vacationComment = value;
        }

        #endregion

        #region Edit Comment

        public string Comment
        {
            get => _comment;
            set => _comment = value;
        }

        #endregion

        /// <summary>
        /// Runs these steps in order: fetch the template for the child and date (formatted
        /// yyyy-MM-dd), fetch the department configuration, build the domain service, build the
        /// activity list, then seed IsOnVacation. Any exception is only written to debug output,
        /// and SetupData is then skipped. StopLoading runs in every case.
        /// </summary>
        private async Task FetchData()
        {
            _IComeGoEmployeeEditTimesInterface.StartLoading();

            try
            {
                this._presenceRegistrationFutureDateModel = await _comeGoServiceManager.GetTemplateForDate(new Models.ComeGo.EmployeeWeekOverview.PresenceRegistrationRequestModel(this._employeeWeekOverviewChildActivitiesDto.Child.Id, this._selectedDate.ToString("yyyy-MM-dd")));

                if (this._presenceRegistrationFutureDateModel.Vacation != null)
                {
                    // Only the vacation end is converted to UTC; the start is left as received.
                    this._presenceRegistrationFutureDateModel.Vacation.EndDateTime = this._presenceRegistrationFutureDateModel.Vacation.EndDateTime.ToUniversalTime();
                }

                this._presenceConfigurationResultModel = await _comeGoServiceManager.GetPresenceConfiguration(_departmentId);

                // Init services
                this.ComeGoEmployeeEditTimesDomainService = new ComeGoEmployeeEditTimesDomainService(this._presenceConfigurationResultModel.DashboardModuleSettings.First(x => x.PresenceDashboardContext == PresenceModuleSettingsDashboardContext.EmployeeDashboardSettings));

                // Must run after both fetches, because it reads the template's activity data and
                // the configuration's enabled activity types.
                this.InitTypeList();
                this.IsOnVacation = this._presenceRegistrationFutureDateModel.IsOnVacation;
                _IComeGoEmployeeEditTimesInterface.SetupData();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                _IComeGoEmployeeEditTimesInterface.StopLoading();
            }
        }

        /// <summary>
        /// Builds one view model per activity type and fills the one matching the template's saved
        /// activity with its stored times and names. It then derives the configuration-filtered
        /// list and selects the initial activity. ToList copies only references, so data bound into
        /// OriginalSource items also appears in PossibleActivitySource.
        /// </summary>
        private void InitTypeList()
        {
            this.OriginalSource = new List<BaseActivityTypeViewModel>
            {
                new ParentsTimeDetailActivityTypePickedUpByViewModel(
                    this._employeeWeekOverviewChildActivitiesDto.Child.Id,
                    this._employeeWeekOverviewChildActivitiesDto.Child.Name
                ),
                new ParentsTimeDetailActivityTypeGoHomeWithViewModel(
                    this._employeeWeekOverviewChildActivitiesDto.Child.Id,
                    this._employeeWeekOverviewChildActivitiesDto.Child.Name
                ),
                new ParentsTimeDetailActivityTypeSelfDeciderViewModel(),
                new ParentsTimeDetailActivityTypeSendHomeViewModel()
            };

            if(_presenceRegistrationFutureDateModel.ActivityType == ActivityTypeEnum.PICKED_UP_BY)
            {
                BindDataFromApiToPickUp(new WeekOverviewFutureDateModel(this._presenceRegistrationFutureDateModel));
            }
            else if(_presenceRegistrationFutureDateModel.ActivityType == ActivityTypeEnum.GO_HOME_WITH)
            {
                BindDataFromApiToGoHome(new WeekOverviewFutureDateModel(this._presenceRegistrationFutureDateModel));
            }
            else if (_presenceRegistrationFutureDateModel.ActivityType == ActivityTypeEnum.SELF_DECIDER)
            {
                BindDataFromApiToSelfDecider(new WeekOverviewFutureDateModel(this._presenceRegistrationFutureDateModel));
            }
            else if (_presenceRegistrationFutureDateModel.ActivityType == ActivityTypeEnum.SEND_HOME)
            {
                BindDataFromApiToSendHome(new WeekOverviewFutureDateModel(this._presenceRegistrationFutureDateModel));
            }

            // Works on a copy so that the removals below leave OriginalSource complete.
            this.PossibleActivitySource = this.OriginalSource.ToList();
            if (!this._presenceConfigurationResultModel.GoHomeWith)
                this.PossibleActivitySource.Remove(this.PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.GO_HOME_WITH));
            if (!this._presenceConfigurationResultModel.PickUp)
                this.PossibleActivitySource.Remove(this.PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.PICKED_UP_BY));
            if (!this._presenceConfigurationResultModel.SelfDecider)
                this.PossibleActivitySource.Remove(this.PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.SELF_DECIDER));
            if (!this._presenceConfigurationResultModel.SendHome)
                this.PossibleActivitySource.Remove(this.PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.SEND_HOME));

            // The saved activity is selected only if it survived filtering. For example, a
            // template with SEND_HOME under a configuration with SendHome off leaves
            // PickingActivity null, and VerifyDataBeforeUploading will then ask for a choice when
            // pickup type is editable.
            this.SetPickingActivity((ActivityTypeEnum)this.InitialPickingActivity);

        }

        /// <summary>
        /// When a converted time is null, the existing value is kept instead of being cleared.
        /// </summary>
        private void BindDataFromApiToSendHome(WeekOverviewFutureDateModel arguments)
        {
            var presenceType = this.OriginalSource.OfType<ParentsTimeDetailActivityTypeSendHomeViewModel>().FirstOrDefault();
            presenceType.EntryTime = DateUtils.GetTimeCommonType(arguments.EntryTime) ?? presenceType.EntryTime;
            presenceType.ExitTime = DateUtils.GetTimeCommonType(arguments.ExitTime) ?? presenceType.ExitTime;
        }
        private void BindDataFromApiToSelfDecider(WeekOverviewFutureDateModel arguments)
        {
            var presenceType = this.OriginalSource.OfType<ParentsTimeDetailActivityTypeSelfDeciderViewModel>().FirstOrDefault();
            // The template's self-decider window fills ExitStartTime and ExitEndTime, which
            // IsDepartureTimeCorrect later requires through the request model.
            presenceType.ExitStartTime = DateUtils.GetTimeCommonType(arguments.SelfDeciderStartTime) ?? presenceType.ExitStartTime;
            presenceType.ExitEndTime = DateUtils.GetTimeCommonType(arguments.SelfDeciderEndTime) ?? presenceType.ExitEndTime;
        }
        public void BindDataFromApiToPickUp(WeekOverviewFutureDateModel arguments)
        {
            var presenceType = this.OriginalSource.OfType<ParentsTimeDetailActivityTypePickedUpByViewModel>().FirstOrDefault();
            // A blank or whitespace-only saved name leaves no suggestion selected.
            presenceType.PickupName = string.IsNullOrWhiteSpace(arguments.ExitWith) ? null : new PresencePickupSuggestionViewModel(arguments.ExitWith);
            // EntryTime takes the converted value even when that value is null, while ExitTime
            // keeps its current value in that case.
            presenceType.EntryTime = DateUtils.GetTimeCommonType(arguments.EntryTime);
            presenceType.ExitTime = DateUtils.GetTimeCommonType(arguments.ExitTime) ?? presenceType.ExitTime;
        }
        public void BindDataFromApiToGoHome(WeekOverviewFutureDateModel arguments)
        {
            var presenceType = this.OriginalSource.OfType<ParentsTimeDetailActivityTypeGoHomeWithViewModel>().FirstOrDefault();
            // Only the display name from ExitWith is filled in. The other fields are null and the
            // role is Employee.
            presenceType.GoHomeWithChild = new ProfileRecipientViewModel(null, arguments.ExitWith, null, null, null, PortalRole.Employee);
            presenceType.EntryTime = DateUtils.GetTimeCommonType(arguments.EntryTime);
            presenceType.ExitTime = DateUtils.GetTimeCommonType(arguments.ExitTime) ?? presenceType.ExitTime;
        }

        /// <summary>
        /// No match, including a null argument when no item has a null type, leaves the previous
        /// PickingActivity in place.
        /// </summary>
        public void SetPickingActivity(ActivityTypeEnum? @enum)
        {
            var activity = this.PossibleActivitySource.FirstOrDefault(x => x.ActivityType == @enum);
            if (activity != null)
                this.PickingActivity = activity;
        }

        #region Setup AulaPresenceDayRegistration Save Data

        /// <summary>
        /// Request pieces filled by the Update*Model methods, then read by GenerateUpdateModel and
        /// by the validation properties. They persist between save attempts until ResetModels
        /// clears them.
        /// </summary>
        private TellaRa.DTOs.ComeGo.UpdatePresenceDay.SpareTimeActivityRequestModel _spareTimeActivity;
        private UpdatePresenceDayActivityRequestModel _presenceActivity;
        private UpdatePresenceDayPickedUpActivityRequestModel _pickUpModel;
        private UpdatePresenceDaySelfDeciderActivityRequestModel _selfDeciderModel;
        private UpdatePresenceDaySendHomeActivityRequestModel _sendHomeModel;
        private UpdatePresenceDayGoHomeWithActivityRequestModel _goHomeWithModel;
        #endregion

        /// <summary>
        /// UpdateTimes calls this when verification fails, so a retried save starts without stale
        /// sub-models.
        /// </summary>
        private void ResetModels()
		{
            this._spareTimeActivity = null;
            this._presenceActivity = null;
            this._pickUpModel = null;
            this._selfDeciderModel = null;
            this._sendHomeModel = null;
            this._goHomeWithModel = null;
		}

        /// <summary>
        /// The request is assembled from the request fields as they stand right after
        /// BindUpdateData, before verification runs. If the user declines deleting the vacation,
        /// the method returns without saving and without clearing the request fields. SaveTimes is
        /// reached only after UpdateOneDayPresence completes.
        /// </summary>
        public async Task UpdateTimes()
        {
            this._IComeGoEmployeeEditTimesInterface.StartLoading();

            this._IComeGoEmployeeEditTimesInterface.BindUpdateData();

            var model = this.GenerateUpdateModel();


            if (!await VerifyDataBeforeUploading())
            {
                this.ResetModels();
                this._IComeGoEmployeeEditTimesInterface.StopLoading();
                return;
            }

            if (!await HandleDeleteVacation())
            {
                this._IComeGoEmployeeEditTimesInterface.StopLoading();
                return;
            }

            await this._comeGoServiceManager.UpdateOneDayPresence(model);
            this._IComeGoEmployeeEditTimesInterface.StopLoading();
            this._IComeGoEmployeeEditTimesInterface.SaveTimes();
        }

        /// <summary>
        /// Returns true when there is nothing to delete, which is every case except this one: the
        /// vacation is editable, one exists, and IsOnVacation is now false. In that case a
        /// confirmation is shown. Cancel returns false and stops the save. Confirm deletes the
        /// calendar event by the vacation's Id and then returns true.
        /// </summary>
        private async Task<bool> HandleDeleteVacation()
        {
            if (!(CanEditVacation && _presenceRegistrationFutureDateModel.Vacation != null && !IsOnVacation))
            {
                return true;
            }

            bool confirm = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts
            {
                Description = "ACTIVITY_LIST_CHANGE_STATUS_CHILDREN_ON_VACATION".Translate(),
                CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle
            });
            if (!confirm)
            {
                return false;
            }

            await new CalendarServiceManager().DeleteEvent(_presenceRegistrationFutureDateModel.Vacation.Id, null);
            return true;
        }

        /// <summary>
        /// Reads VacationStartDate, VacationEndDate and VacationComment through
        /// GenerateVacationModel. No validation or confirmation happens on this path.
        /// </summary>
        public async Task UpdateVacation()
        {
            this._IComeGoEmployeeEditTimesInterface.StartLoading();

            this._IComeGoEmployeeEditTimesInterface.BindVacationData();

            var model = this.GenerateVacationModel();

            await this._comeGoServiceManager.AddVacation(model);

            this._IComeGoEmployeeEditTimesInterface.StopLoading();
            this._IComeGoEmployeeEditTimesInterface.SaveVacation();
        }



        /// <summary>
        /// Start and end are converted to the API time format. A missing comment is sent as an
        /// empty string.
        /// </summary>
        public void UpdateSpareTimeModel(DateTime spareTimeStartTime,
            DateTime spareTimeEndTime,
            string comment="")
        {
            this._spareTimeActivity = new TellaRa.DTOs.ComeGo.UpdatePresenceDay.SpareTimeActivityRequestModel();
            this._spareTimeActivity.StartDate = DateUtils.GetApiTimeFormat(spareTimeStartTime);
            this._spareTimeActivity.EndDate = DateUtils.GetApiTimeFormat(spareTimeEndTime);
            this._spareTimeActivity.Comment = comment;
        }

        /// <summary>
        /// ExitWith is the value that the two pickup-name length validators check.
        /// </summary>
        public void UpdatePickUpModel(string entryTime,
            string exitTime,
            string exitWith)
        {
            this._pickUpModel = new UpdatePresenceDayPickedUpActivityRequestModel()
            {
                EntryTime = entryTime,
                ExitTime = exitTime,
                ExitWith = exitWith
            };
        }

        public void UpdateSelfDeciderModel(string entryTime,
            string exitEndTime,
            string exitStartTime)
        {
            this._selfDeciderModel = new UpdatePresenceDaySelfDeciderActivityRequestModel()
            {
                EntryTime = entryTime,
                ExitEndTime = exitEndTime,
                ExitStartTime = exitStartTime
            };
        }

        public void UpdateSendHomeWithModel(string entryTime,
            string exitTime)
        {
            this._sendHomeModel = new UpdatePresenceDaySendHomeActivityRequestModel()
            {
                EntryTime = entryTime,
                ExitTime = exitTime
            };
        }

        public void UpdateGoHomeWithModel(string entryTime,
            string exitTime,
            string exitWith)
        {
            this._goHomeWithModel = new UpdatePresenceDayGoHomeWithActivityRequestModel()
            {
                EntryTime = entryTime,
                ExitTime = exitTime,
                ExitWith = exitWith
            };
        }

        /// <summary>
        /// Any activity-specific model already set is attached, so those update calls must come
        /// first. If more than one was set since the last reset, all of them are attached.
        /// </summary>
        public void UpdatePresenceModel (string EntryTime, string ExitTime, ActivityTypeEnum? activityTypeEnum)
        {
            this._presenceActivity = new UpdatePresenceDayActivityRequestModel
            {
                ActivityType = activityTypeEnum,
                EntryTime = EntryTime,
                ExitTime = ExitTime
            };
            if(this._pickUpModel != null)
            {
                this._presenceActivity.Pickup = this._pickUpModel;
            }
            if(this._selfDeciderModel != null)
            {
                this._presenceActivity.SelfDecider = this._selfDeciderModel;
            }
            if(this._sendHomeModel != null)
            {
                this._presenceActivity.SendHome = this._sendHomeModel;
            }
            if(this._goHomeWithModel != null)
            {
                this._presenceActivity.GoHomeWith = this._goHomeWithModel;
            }
        }

        /// <summary>
        /// Builds a request for this one child with a single interval from the vacation start to
        /// the vacation end.
        /// </summary>
        private TellaRa.DTOs.ComeGo.VacationEntryDto GenerateVacationModel()
        {
            var model = new TellaRa.DTOs.ComeGo.VacationEntryDto
            {
                ChildIds = new List<long> { this._employeeWeekOverviewChildActivitiesDto.Child.Id },
                Intervals = new List<TellaRa.Models.ComeGo.VacationIntervals>
                        {
                            new TellaRa.Models.ComeGo.VacationIntervals
                            {
                                StartDate = this.VacationStartDate,
                                EndDate = this.VacationEndDate,
                            }
                        },
                Comment = this.VacationComment,
            };

            return model;
        }

        /// <summary>
        /// ByDate uses the date part only. DayOfWeek is the .NET enum value, where Sunday is 0, so
        /// a Monday gives 1. Unset spare-time or activity parts are sent as null.
        /// </summary>
        private TellaRa.DTOs.ComeGo.UpdatePresenceDayRequestModel GenerateUpdateModel()
        {
            var model = new TellaRa.DTOs.ComeGo.UpdatePresenceDayRequestModel()
            {
                ByDate = _selectedDate.Date.ToString("yyyy-MM-dd"),
                InstitutionProfileId = this._employeeWeekOverviewChildActivitiesDto.Child.Id,
                Comment = this.Comment,
                DayOfWeek = (int)this._selectedDate.DayOfWeek,
                SpareTimeActivity = this._spareTimeActivity,
                PresenceActivity = this._presenceActivity,
            };

            return model;
        }

        /// <summary>
        /// Checks first that an activity has been picked when pickup type is editable, showing a
        /// dialog and stopping otherwise. It then runs the attribute validation on this view model,
        /// which includes the IsTrue properties, and shows any errors in a popup. The method
        /// returns true only when both checks pass.
        /// </summary>
        public async Task<bool> VerifyDataBeforeUploading()
        {
            
            if (this.PickingActivity == null && this.ComeGoEmployeeEditTimesDomainService.CanEditPickupType() == true)
            {
                var model = new ConfirmBoxTexts
                {
                    Description = this.ActivityTypeIsNotSelectedText
                };
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(model);
                return false;
            }

            var result = await ValidatorManager.Validate(this, true, true);

            if (!result.Success)
            {
                await ValidatorManager.ShowValidationErrorPopup(result);
                return false;
            }

            return true;
        }
    }
}
