/*
 * Drives the profile header of the edit form for one or several children: it loads them into a
 * presenter, chooses check-in or check-out for a single child, and sends bulk status updates.
 * Setup must run before IsCheckInSelecting is read, because it stores the registration data that
 * property inspects. The presenter must be set before Setup or SetupChildrenArguments is called.
 * Each status change first asks the page for confirmation, then wraps the service call between the
 * start and stop callbacks and reports the change through DataChangedNotify.
 */
using TellaRa.Utils;
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.ComeGo.PresenceConfiguration;
using TellaRa.Services.CrossPlatform;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters.Profile;
using I18NPortable;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Profile
{
    public class ComeGoActivityEditFormProfileData : AbstractComeGoActivityEditFormData
    {
        private PresenceConfigurationResultModel _configuration;
        private PresenceRegistrationResultModel[] _presenceDetailsData;
        /// <summary>
        /// This is false for the first SetupChildrenArguments call and true afterwards, so only
        /// later argument changes are shown animated.
        /// </summary>
        private bool _shouldAnimated = false;

        public static string CHECK_IN_BTN_TITLE => "ACTIVITY_LIST_CHECK_IN_BUTTON".Translate().ToUpper();
        public static string END_SLEEP_BTN_TITLE => "ACTIVITY_LIST_END_SLEEP_BUTTON".Translate().ToUpper();
        public static string CHECK_OUT_BTN_TITLE => "ACTIVITY_LIST_CHECK_OUT_BUTTON".Translate().ToUpper();
        public event Action<long> OnRemoveChildArgumentsNotify;
        public static string REMOVE_BTN_ACCESS => "COMMENTS_DELETE".Translate();
        
        public ComeGoActivityEditFormProfileData(IComeGoServiceManager comeGoServiceManager) : base(comeGoServiceManager)
        {
        }

        /// <summary>
        /// True when every loaded registration has a status that counts as being at the
        /// institution, such as sleeping or on a field trip. An empty set also gives true.
        /// </summary>
        public bool IsCheckInSelecting
        {
            get
            {
                // Throws for more than one child, so the single-child button text and click
                // handler must not be used in a multi-child form.
                if (Arguments.Length > 1)
                {
                    throw new ArgumentException("Multiple child should not use this function");
                }
                
                var checkInStatus = new PresenceStatusEnum[]
                {
                    PresenceStatusEnum.Present,
                    PresenceStatusEnum.FieldTrip,
                    PresenceStatusEnum.Sleeping,
                    PresenceStatusEnum.SpareTimeActivity,
                    PresenceStatusEnum.PhysicalPlacement
                };
                return _presenceDetailsData.All(x => checkInStatus.Contains(x.Status));
            }
        }

        /// <summary>
        /// Offers check-out to a child already counted as present, and check-in otherwise.
        /// </summary>
        public string SingleCheckInText => IsCheckInSelecting ? CHECK_OUT_BTN_TITLE: CHECK_IN_BTN_TITLE;
        public string EndSleepTimeText => END_SLEEP_BTN_TITLE; 

        public void SetPresenter(IComeGoActivityEditFormProfileManagerPresenter presenter)
        {
            Presenter = presenter;
        }
        

        public IComeGoActivityEditFormProfileManagerPresenter Presenter { get; private set; }

        public override void SetupChildrenArguments(ComeGoActivityEditFormChildArguments[] arguments)
        {
            base.SetupChildrenArguments(arguments);

            // One child gets the single layout, while zero or several children get the multiple
            // layout.
            if (arguments.Length == 1)
            {
                Presenter.ShowSingle(arguments[0], _shouldAnimated);
            }
            else
            {
                Presenter.ShowMultiple(arguments, _shouldAnimated);
            }

            _shouldAnimated = true;
        }

        public async Task CheckIn()
        {
            // A false answer from the page's warning check stops here, before the loading callback
            // or any service call.
            if (await ComeGoActivityEditFormPageViewModel.CheckShowWarningUpdatingChildrenStatuses(Arguments,
                    PresenceStatusEnum.Present) == false)
                return;
            
            OnStartTriggeringApiCall();
            
            // All selected children are updated in one request, keyed by each argument's
            // PresenceConfigurationId.
            await ComeGoServiceManager.UpdateStatusByPresenceRegistrationIds(
                new BulkUpdatePresenceStatusRequestDto(
                    Arguments.Select(x => x.PresenceConfigurationId).ToArray(),
                    PresenceStatusEnum.Present
                )
            );

            // The change notification is awaited before OnStopTriggeringApiCall, so the loading
            // state lasts while the owner handles it.
            await DataChangedNotify(true);
            OnStopTriggeringApiCall();
        }

        public async Task CheckOut()
        {
            if (await ComeGoActivityEditFormPageViewModel.CheckShowWarningUpdatingChildrenStatuses(Arguments,
                    PresenceStatusEnum.CheckedOut) == false)
                return;
            
            OnStartTriggeringApiCall();

            await ComeGoServiceManager.UpdateStatusByPresenceRegistrationIds(new BulkUpdatePresenceStatusRequestDto(
                Arguments.Select(x => x.PresenceConfigurationId).ToArray(),
                PresenceStatusEnum.CheckedOut
            ));
            
            await DataChangedNotify(true);
            OnStopTriggeringApiCall();
        }

        public void RemoveChildFromArguments(long instProfileId)
        {
            // The removal itself is done by whoever subscribes, and with no subscriber this does
            // nothing.
            OnRemoveChildArgumentsNotify?.Invoke(instProfileId);
        }

        public void Setup(PresenceRegistrationResultModel[] presenceDetailsData, PresenceConfigurationResultModel presenceConfiguration)
        {
            // Builds one child view model per registration from its institution profile, in input
            // order.
            var childrenViewModels = presenceDetailsData
                .Select(child => new ComeGoActivityEditFormChildViewModel(child.InstitutionProfile))
                .ToArray();

            _configuration = presenceConfiguration;
            _presenceDetailsData = presenceDetailsData;
            
            if (childrenViewModels.Length == 1)
            {
                Presenter.LoadSingle(childrenViewModels[0]);
            }
            else
            {
                Presenter.LoadMultiple(childrenViewModels);
            }
        }

        public async Task OnSingleCheckInOrOutClicked()
        {
            if (IsCheckInSelecting)
            {
                await CheckOut();
            }
            else
            {
                await CheckIn();
            }
        }
    }
}
