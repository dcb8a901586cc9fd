/*
 * Manages the sleep intervals section of the edit form: the listed intervals, an inline form for
 * adding or editing one, and the service calls that add, update or delete intervals. The form
 * state lives in AddNewModel, where Bind marks an edit and ResetData marks a new entry.
 * SaveAddNewBtnClicked picks add or update based on that state. After each successful change the
 * list is updated and the presenter is told which index changed. SetupConfiguration turns the
 * employee's sleep-module permission into the section state and may hide the add button for the
 * rest of this object's life.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.Common;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Attributes;
using TellaRa.Utils.ValidationPattern.Helpers;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Profile;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using CommonServiceLocator;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.SleepingTime
{
    public class ComeGoActivityEditFormSleepingTimeData : AbstractComeGoActivityEditFormSectionContentData<
        IComeGoActivityEditFormSleepingTimePresenter>, IViewModelValidation
    {
        private bool _isAddingSleepingInterval;
        private bool _isAddNewSleepingIntervalButtonMarkedForHiding;
        public SleepingTimeAddNewIntervalModel AddNewModel = new();
        public ControlValidationManager ControlValidationManager { get; } = new();
        
        /// <summary>
        /// A one-slot semaphore that serializes reads and replacements of _source made through
        /// InteractWithSource.
        /// </summary>
        private readonly SemaphoreSlim _sourceSemaphore = new SemaphoreSlim(1); 
        private List<ComeGoActivityEditFormSleepingTimeViewModel> _source =
            new List<ComeGoActivityEditFormSleepingTimeViewModel>();

        private async Task InteractWithSource(System.Action action)
        {
            await _sourceSemaphore.WaitAsync();
            try
            {
                action.Invoke();
            }
            finally
            {
                _sourceSemaphore.Release();
            }
        }

        public async Task<List<ComeGoActivityEditFormSleepingTimeViewModel>> GetSource()
        {
            List<ComeGoActivityEditFormSleepingTimeViewModel> source = null;
            await InteractWithSource(() => { source = _source; });
            // Returns a copy, so callers can reorder or change the list without touching the
            // section's own list.
            return source.ToList();
        }
        
        public async Task SetSource(IEnumerable<ComeGoActivityEditFormSleepingTimeViewModel> sleepTimeIntervals)
        {
            // Stores a copy of the given sequence, so later changes to the caller's collection are
            // not seen here.
            await InteractWithSource(() => { _source = sleepTimeIntervals.ToList(); });
        }

        public ComeGoEditTypeSectionState SectionState { get; private set; }

        /// <summary>
        /// The button is hidden while the section is view-only, while the add or edit form is open,
        /// or while any listed interval has no end time.
        /// </summary>
        public bool ShouldAddNewSleepingIntervalButtonBeHidden =>
            _isAddNewSleepingIntervalButtonMarkedForHiding || _isAddingSleepingInterval || _source.Any(vm => vm.SleepToTime == null);

        public static string ADD_NEW_FROM_TITLE => "MESSAGE_AUTOREPLY_START".Translate();
        public static string ADD_NEW_TO_TITLE => "MESSAGE_AUTOREPLY_END".Translate();
        public static string SECTION_TITLE => "COME_GO_EDIT_ACTIVITY_FORM_SLEEP_TIME_TITLE".Translate().ToUpper();


        /// <summary>
        /// Valid when the new start time is not later than now. With a start of 14:00 at 13:30 the
        /// comparison is positive, so validation fails with this key.
        /// </summary>
        [IsTrue(ErrorMessageKey = "COME_GO_EDIT_ACTIVITY_FORM_SLEEP_INTERVAL_START_TIME_NOT_IN_FUTURE")]
        public bool ShowSleepIntervalStartTimeInFutureValidation => DateUtils.CompareTimes(AddNewModel.Start, DateUtils.DkLocalNow) <= 0;
        
        /// <summary>
        /// Skipped when there is no end, so an open-ended interval always passes.
        /// </summary>
        [IsTrue(ErrorMessageKey = "COME_GO_EDIT_ACTIVITY_FORM_SLEEP_INTERVAL_START_TIME_NOT_LARGER_THAN_END_TIME")]
        public bool StartTimeIsSameOrBeforeEndTimeValidation =>
            AddNewModel.End != null ? DateUtils.CompareTimes(AddNewModel.Start, AddNewModel.End.Value) <= 0 : true;
        
        public static string ADD_SLEEPING_TIME_TITLE => "COME_GO_ACTIVITY_SLEEPING_TIME_ADD_NEW_TITLE".Translate();

        public ComeGoActivityEditFormSleepingTimeData(IComeGoServiceManager comeGoServiceManager) : base(comeGoServiceManager)
        {
        }
        
        public void StartAddNewSleepingInternal()
        {
            // Captured before the flag is set, so the presenter is told whether the form was
            // closed until now.
            var isAlreadyAddingNewTime = _isAddingSleepingInterval;
            _isAddingSleepingInterval = true;
            AddNewModel.ResetData();
            
            Presenter?.OpenSleepingTimeForm(0, isAlreadyAddingNewTime == false);
        }

        public void StartEditingSleepInterval(ComeGoActivityEditFormSleepingTimeViewModel sleepingTime)
        {
            // Binding sets SleepingTimeIntervalIds, which makes the next save an update rather
            // than an add.
            AddNewModel.Bind(sleepingTime);
            _isAddingSleepingInterval = true;
            
            Presenter?.OpenSleepingTimeForm(0, false);
        }

        public void CancelEditingSleepingInterval()
        {
            _isAddingSleepingInterval = false;
            AddNewModel.ResetData();
            
            Presenter?.CloseSleepingTimeForm(0);
        }

        public async Task DeleteSleepInterval(ComeGoActivityEditFormSleepingTimeViewModel sleepingTime)
        {
            // If the delete fails, the list and any open form stay as they were.
            bool success = await ComeGoServiceManager.DeleteSleepIntervals(sleepingTime.Ids);

            if (!success)
            {
                return;
            }
            
            // The index is read before removal so the presenter receives the position the row had.
            var indexRemoved = _source.IndexOf(sleepingTime);
            _source.Remove(sleepingTime);
            
            CancelEditingSleepingInterval();
            Presenter?.OnSleepingIntervalRemoved(indexRemoved);
        }
        
        public async Task SaveAddNewBtnClicked()
        {
            if (AddNewModel.SleepingTimeIntervalIds == null)
            {
                await AddNewSleepingInterval();
            }
            else
            {
                await UpdateSleepingInterval();
            }
        }

        private async Task AddNewSleepingInterval()
        {
            // If validation fails, a warning dialog is shown and nothing is sent.
            var validationsResult = await ValidatorManager.Validate(this, showInErrorPopup: false);

            if (validationsResult.Success == false)
            {
                var confirmBoxData = this.Utils.GetValidationsWarning(null);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxData);
                return;
            }

            // Start and end are copied here because CancelEditingSleepingInterval resets
            // AddNewModel before the new row is built.
            var start = AddNewModel.Start;
            var end = AddNewModel.End;
            
            var parsedStartTime = DateUtils.GetApiTimeFormat(AddNewModel.Start);
            // A missing end stays null, so the interval is created open-ended.
            var parsedEndTime = AddNewModel.End == null ? null : DateUtils.GetApiTimeFormat(AddNewModel.End);
            
            var model = new TellaRa.Models.ComeGo.AddSleepIntervals.AddSleepIntervalsRequestModel()
            {
                ChildIds = Arguments.Select(x => x.ChildId).ToArray(),
                Start = parsedStartTime,
                End = parsedEndTime
            };

            var newIdsAdded = await ComeGoServiceManager.AddSleepIntervals(model);

            // A null result means the add failed, and the form then stays open with its values.
            if (newIdsAdded != null)
            {
                CancelEditingSleepingInterval();
                var addedIndex = 0;

                await InteractWithSource(() =>
                {
                    _source.Add(ComeGoActivityEditFormSleepingTimeViewModel.CreateNew(newIdsAdded, start, end));
                    // The new row is appended, so its index is the last position.
                    addedIndex = _source.Count() - 1;
                });
                
                Presenter?.OnNewSleepingIntervalAdded(addedIndex);
                
            }
        }

        private async Task UpdateSleepingInterval()
        {
            var validationsResult = await ValidatorManager.Validate(this, showInErrorPopup: false);

            if (validationsResult.Success == false)
            {
                var confirmBoxData = this.Utils.GetValidationsWarning(null);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxData);
                return;
            }
            
            var parsedStartTime = DateUtils.GetApiTimeFormat(AddNewModel.Start);
            var parsedEndTime = DateUtils.GetApiTimeFormat(AddNewModel.End);
            
            var model = new TellaRa.Models.ComeGo.AddSleepIntervals.UpdateSleepIntervals()
            {
                SleepIntervalIds = AddNewModel.SleepingTimeIntervalIds,
                Start = parsedStartTime,
                End = parsedEndTime
            };

            var isSuccess = await ComeGoServiceManager.UpdateSleepInterval(model);
            
            if (isSuccess)
            {
                // The bound row is changed in place, so it keeps its position in _source and
                // IndexOf finds it by reference.
                AddNewModel.FlattenDataToLinkedSleepingTime();
                var vm = AddNewModel.LinkedSleepingTimeViewModel;
                CancelEditingSleepingInterval();
                Presenter?.OnEditingTimeFinished(_source.IndexOf(vm));
            }
            else
            {
                // A failed update closes the form without changing the listed row.
                CancelEditingSleepingInterval();
            }
        }
        
        public void SetupConfiguration(TellaRa.Models.ComeGo.PresenceConfiguration.PresenceConfigurationResultModel presenceConfiguration)
        {
            // Reads the employee's permission for the sleep module as editable, read-only or
            // hidden.
            var sectionState = SectionStateHelper.ConvertEmployeePermissionToSectionState(presenceConfiguration, PresenceModuleSettingsModule.Sleep);
            Presenter?.SetSectionVisibility(sectionState);

            if (sectionState == ComeGoEditTypeSectionState.Viewable)
            {
                // A read-only section never offers adding, and this flag is not cleared anywhere
                // in this class.
                _isAddNewSleepingIntervalButtonMarkedForHiding = true;
            }

            SectionState = sectionState;
        }
    }
}
