/*
 * Drives the check-out section of an activity edit form: it builds the check-out activity choices,
 * filters them by a presence configuration, fills them from a loaded registration and sends the
 * edited choice back to the server. SetupChildrenArguments has to run before SetData, because the
 * choices are built there and only for a single child. SetData stores the configuration that the
 * visibility check, the permission flags and SendUpdatedDataToServer all read. The view pushes
 * edits in through the presenter via BindDataFromViewToModel, VerifyDataBeforeUploading validates
 * the picked activity, and SendUpdatedDataToServer builds and sends the update request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.ActivityList;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using TellaRa.ViewModels.ComeGo.ParentsRegisterActivity;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using I18NPortable;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.CheckOutInfo
{
    public class ComeGoActivityEditFormCheckOutInfo : AbstractComeGoActivityEditFormSectionContentData<IComeGoActivityEditFormCheckOutInfoPresenter>
    {
        /// <summary>
        /// Choices offered to the user: a copy of OriginalSource with the entries the configuration
        /// disables removed, rebuilt on each SetData.
        /// </summary>
        public List<BaseActivityTypeViewModel> PossibleActivitySource { get; set; } = new List<BaseActivityTypeViewModel>();
        /// <summary>
        /// Full set of check-out choices; it stays empty unless exactly one child was supplied, and
        /// that keeps the section hidden.
        /// </summary>
        public List<BaseActivityTypeViewModel> OriginalSource { get; set; } = new List<BaseActivityTypeViewModel>();
        
        /// <summary>
        /// Set only by SetData; while it is null, every permission property below returns false.
        /// </summary>
        private PresenceConfigurationResultModel _configuration;
        public const int MaxTextLength = 250;
        
        public ComeGoActivityEditFormCheckOutInfo(IComeGoServiceManager comeGoServiceManager)
        {
            ComeGoServiceManager = comeGoServiceManager;
        }
        
        /// <summary>
        /// These are expression-bodied, so each read translates the key again and follows a
        /// language change.
        /// </summary>
        public static string SECTION_TITLE => "COME_GO_EDIT_ACTIVITY_FORM_CHECK_OUT_INFO_TITLE".Translate().ToUpper();
        /// <summary>
        /// The upper-cased title is followed by the comment length limit taken from
        /// PresenceDayScheduleViewModel.
        /// </summary>
        public static string DAILY_REMARK => $"{"COME_GO_ACTIVITY_BACK_FROM_ACTIVITY_COMMENT".Translate().ToUpper()} {PresenceDayScheduleViewModel.COMMENT_MAX_TEXT_ALLOW}";
        public static string DAILY_REMARK_PLACEHOLDER => $"{"PRESENCE_COMMENT_PLACE_HOLDER".Translate()}...";
        public static string ARRIVAL_TIME_TITLE => "PRESENCE_ARRIVAL_TIME".Translate().ToUpper();
        private readonly long _childId;
        private long _registrationId;

        public override void SetupChildrenArguments(ComeGoActivityEditFormChildArguments[] arguments)
        {
            base.SetupChildrenArguments(arguments);

            // Check-out choices are built only for a single child; with several children or none
            // the list is empty. Picked-up-by and go-home-with receive that child's id and name.
            if (arguments.Length == 1)
            {
                var childId = arguments[0].ChildId;
                var childFullName = arguments[0].FullName;

                OriginalSource = new List<BaseActivityTypeViewModel>
                {
                    new ParentsTimeDetailActivityTypePickedUpByViewModel(childId, childFullName),
                    new ParentsTimeDetailActivityTypeGoHomeWithViewModel(childId, childFullName),
                    new ParentsTimeDetailActivityTypeSelfDeciderViewModel(),
                    new ParentsTimeDetailActivityTypeSendHomeViewModel(),
                };
            }
            else
            {
                OriginalSource = new List<BaseActivityTypeViewModel>();
            }
        }

        /// <summary>
        /// The section shows only when there are choices and at least one of the four check-out
        /// options is on in the configuration.
        /// </summary>
        private bool AllowToShowSection => OriginalSource.Any() && IsConfigurationEnabledForCheckOut(_configuration);
        
        public static bool IsConfigurationEnabledForCheckOut(PresenceConfigurationResultModel configuration)
        {
            return configuration.GoHomeWith || configuration.PickUp || configuration.SelfDecider || configuration.SendHome;
        }
        
        public BaseActivityTypeViewModel PickingActivity { get; private set; }
        public string Remark { get; set; }
        public DateTime? InitialArrivalTime { get; set; }

        public void SetPickingActivity(ActivityTypeEnum? @enum)
        {
            // Looks only among the filtered choices, so a type disabled by the configuration finds
            // nothing and leaves PickingActivity unchanged.
            var activity = PossibleActivitySource.FirstOrDefault(x => x.ActivityType == @enum);

            if (activity != null)
            {
                PickingActivity = activity;
            }
        }

        public void HideSection()
        {
            this.Presenter.SetSectionVisibility(ComeGoEditTypeSectionState.Hide);
        }

        public void SetData(PresenceRegistrationResultModel presenceDetailsData, PresenceConfigurationResultModel configuration, long registrationId)
        {
            _configuration = configuration;
            
            // Returns before touching PickingActivity, Remark or the registration id, so
            // SendUpdatedDataToServer later reports success without sending anything.
            if (AllowToShowSection == false)
            {
                this.Presenter.SetSectionVisibility(ComeGoEditTypeSectionState.Hide);
                return;
            }
            
            this.Presenter.SetSectionVisibility(ComeGoEditTypeSectionState.Editable);
            
            // Copies OriginalSource so the removals below do not shrink it; each SetData call
            // starts again from the full set.
            PossibleActivitySource = OriginalSource.ToList();

            // First requires the entry to be present; OriginalSource from SetupChildrenArguments
            // holds one choice of each of the four types.
            if (!configuration.GoHomeWith)
            {
                PossibleActivitySource.Remove(PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.GO_HOME_WITH));
            }
            
            if (!configuration.PickUp)
            {
                PossibleActivitySource.Remove(PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.PICKED_UP_BY));
            }

            if (!configuration.SelfDecider)
            {
                PossibleActivitySource.Remove(PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.SELF_DECIDER));
            }
            
            if (!configuration.SendHome)
            {
                PossibleActivitySource.Remove(PossibleActivitySource.First(x => x.ActivityType == ActivityTypeEnum.SEND_HOME));
            }
            
            // Selects the choice matching the stored activity type and loads the registration
            // details into it; if nothing matches, the fallback below applies.
            SetPickingActivity(presenceDetailsData.ActivityType);
            PickingActivity?.BindDataFromApi(new ActivityTypeMappingArguments(presenceDetailsData));
            
            // A non-default exit time on the picked choice is copied to every choice that has an
            // exit time, so each choice in the list then holds the same time.
            var exitTime = PickingActivity as IHasExitTime;
            if (exitTime != null && PickingActivity.IsDefaultExitTime == false)
            {
                foreach (var IHasExitTime in PossibleActivitySource.OfType<IHasExitTime>())
                {
                    IHasExitTime.ExitTime = exitTime.ExitTime;
                }
            }

            // The entry time is kept as InitialArrivalTime, but only when it is not the default.
            var entryTime = PickingActivity as IHasEntryTime;
            if (entryTime != null && PickingActivity.IsDefaultEntryTime == false)
            {
                InitialArrivalTime = entryTime.EntryTime;
            }
            
            // Fallback to the first remaining choice. Example: with pick-up disabled and no stored
            // match, go-home-with is picked, because it comes next in OriginalSource's order.
            if (PickingActivity == null && PossibleActivitySource.Any())
            {
                PickingActivity = PossibleActivitySource.First();
            }
            
            Remark = presenceDetailsData.Comment;
            _registrationId = registrationId;
        }

        public async Task<UpdatePickUpResponsibleDataModel> SendUpdatedDataToServer()
        {
            UpdatePickUpResponsibleDataModel resultModel = new UpdatePickUpResponsibleDataModel();

            // Hidden section: reports success with no server call.
            if (AllowToShowSection == false)
            {
                resultModel.Result = true;
                return resultModel;
            }
            
            // Pick-up suggestions are updated first; a whitespace error stops the send and returns
            // without setting Result.
            if (PickingActivity is ParentsTimeDetailActivityTypePickedUpByViewModel pickedUpBy )
            {
                var suggestionResult = await pickedUpBy.UpdateSuggestionsForPickUp();

                if (suggestionResult.HasWhiteSpaceError)
                {
                    resultModel.HasWhiteSpaceError = true;
                    return resultModel;
                }
            }
            
            // EntryTime is formatted for the API only when the picked choice has an entry time;
            // otherwise an empty string is sent.
            var updatePickUpResponsibleRequest = new UpdatePresenceRegistrationRequest()
            {
                RegistrationId = _registrationId,
                Remark = Remark,
                EntryTime = (PickingActivity as IHasEntryTime) != null ? DateUtils.GetApiTimeFormat(((IHasEntryTime)PickingActivity).EntryTime) : string.Empty
            };

            // Passed by ref, so the picked choice can replace the request as well as add its own
            // fields, using the stored configuration.
            PickingActivity.BindDataToApi(ref updatePickUpResponsibleRequest, _configuration);

            var updateResult = await this.ComeGoServiceManager.UpdatePresenceRegistration(updatePickUpResponsibleRequest);
            resultModel.Result = updateResult;
            return resultModel;
        }

        #region Validation
        
        #region Permission

        /// <summary>
        /// Hide flags are true when the employee lacks Editable permission for the module, and
        /// Disable flags are true when the employee has Readable permission. Each one returns false
        /// until SetData supplies a configuration.
        /// </summary>
        public bool HidePickUpTime
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }

                return !_configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupTimes, PresenceModuleSettingsPermission.Editable);
            }
        }
        
        public bool HidePickUpType
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }

                return !_configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupType, PresenceModuleSettingsPermission.Editable);
            }
        }

        public bool DisablePickUpTime
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }

                return _configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupTimes, PresenceModuleSettingsPermission.Readable);
            }
        }

        public bool DisablePickUpType
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }

                return _configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.PickupType, PresenceModuleSettingsPermission.Readable);
            }
        }
        
        public bool HideRemark
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }

                return !_configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.DailyMessage, PresenceModuleSettingsPermission.Editable);

            }
        }
        
        public bool DisableRemark
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }
                
                return _configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.DailyMessage, PresenceModuleSettingsPermission.Readable);
            }
        }
        
        /// <summary>
        /// Arrival time is governed by the DropOffTime module and follows the same hide and disable
        /// rule.
        /// </summary>
        public bool HideArrivalTime
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }
                return !_configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.DropOffTime, PresenceModuleSettingsPermission.Editable);
            }   
        }
        
        public bool DisableArrivalTime
        {
            get
            {
                if (_configuration == null)
                {
                    return false;
                }
                return _configuration.CheckIfEmployeeHasPermissionForComeGoModules(PresenceModuleSettingsModule.DropOffTime, PresenceModuleSettingsPermission.Readable);
            }
        }
        
        #endregion

        /// <summary>
        /// A null PickingActivity, as happens when the section is hidden, passes. Otherwise the
        /// validator's result decides, and the error popup is awaited before returning false.
        /// </summary>
        public async Task<bool> VerifyDataBeforeUploading()
        {
            if (PickingActivity == null)
            {
                return true;
            }
            
            var validationResult = await ValidatorManager.Validate(PickingActivity);

            if (validationResult.Success == false)
            {
                // Show validation error popup
                await ValidatorManager.ShowValidationErrorPopup(validationResult);

                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Delegates to the presenter, which copies the current view input into this model.
        /// </summary>
        public void BindDataFromViewToModel()
        {
            this.Presenter.BindDataFromViewToModel();
        }
    }
}
