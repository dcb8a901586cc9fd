/*
 * Shows one child's presence schedule as a scrolling list of days and lets the parent edit or
 * delete entries. The child id arrives through the static ChildInstProfileId field, which OnCreate
 * copies and then resets to -1. Loading goes through the shared come-go view model:
 * InitializeOrReloadChildSchedules fills PresenceDays, and the adapter then gets a fresh table
 * model plus opening hours. Scrolling to the end asks for more days through the debounced
 * LoadMore. Tapping a single day opens the detail page, while tapping a repeated day first offers
 * editing options. Coming back from the detail page, or receiving a template-created message,
 * reloads the whole list.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Plugins.TaskManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using TellaRa.ViewModels.ComeGo.PresenceDataViewModels;
using TellaRa.DataManager;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class ComeGoViewTimesActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Set by the caller right before this activity starts; after OnCreate reads it, it holds
        /// -1 until the next caller sets it.
        /// </summary>
        public static long ChildInstProfileId;

        readonly ParentsComeGoViewModel _comeGoViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<ParentsComeGoViewModel>();
        /// <summary>
        /// Starts true so the first resume loads. LoadData clears it, and GoToDetailTimes sets it
        /// again so the resume after the detail page reloads.
        /// </summary>
        private bool _shouldRefresh = true;
        private long _childInstProfileId;
        /// <summary>
        /// Reads through to the view model on every access, so it follows whichever child the view
        /// model last loaded.
        /// </summary>
        ChildComeGoInfoViewModel _activeChild => _comeGoViewModel.ActiveChild;
        ProgressBar _progressBar;
        RecyclerView _timeDetailRV;
        ComeGoViewTimesAdapter _rvAdapter;
        OutOfBoundCatchingLinearLayoutManager _layoutManager;
        TextView _timeDetailTitle;
        AulaImageAbbreviation _profilePicture;

        readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

        /// <summary>
        /// Merges bursts of load-more requests: a call inside 500 ms of the one before replaces it,
        /// so parallel loads are not started.
        /// </summary>
        private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new SingleTaskExecutionManager(
            TimeSpan.FromMilliseconds(500));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns before the static id is read, so ChildInstProfileId keeps its value for a
            // later OnCreate.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;

            _childInstProfileId = ChildInstProfileId;
            ChildInstProfileId = -1;

            SetContentView(Resource.Layout.ComeGo_ViewTimes_Layout);

            BindView();

            _rvAdapter = new ComeGoViewTimesAdapter(_childInstProfileId);
            _layoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
            _timeDetailRV.SetAdapter(_rvAdapter);
            _timeDetailRV.SetLayoutManager(_layoutManager);
            // Keeps up to 20 off-screen rows cached so scrolling back to them needs no rebinding.
            _timeDetailRV.SetItemViewCacheSize(20);

            _rvAdapter.OnItemClick += OnDayClick;
            _rvAdapter.OnCloseImgClick += OnDeleteRepeatedTemplateClick;
            _rvAdapter.OnLoadMoreDelegate += LoadMore;

            // Removed again in OnDestroy.
            PresenceTemplateMessagingCenter.SubscribePresenceTemplateChange(this, OnPresenceTemplateChanged);
        }

        private void OnPresenceTemplateChanged(object sender, PresenceTemplateMessagingCenter.PresenceTemplateChangeArguments arguments)
        {
            // Only created templates trigger a reload here; every other change type is ignored by
            // this handler.
            if (arguments.Type == PresenceTemplateMessagingCenter.PresenceTemplateChangeType.Created)
                Task.Run(LoadData);
        }

        private async void OnDeleteRepeatedTemplateClick(PresenceDayScheduleViewModel presenceDay)
        {
            await _comeGoViewModel.DeleteRepeatedDayPresence(presenceDay);
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            // Runs on the first resume, and on later resumes only after GoToDetailTimes set the
            // flag.
            if (_shouldRefresh)
            {
                // this is to reload the schedules after a time is edited
                _rvAdapter.ComeGoChildTableVM = null;
                Task.Run(LoadData);
            }

            // this is to make sure previous selected rows are unselect after a single
            // time entry is changed to a repeated schedule
            _rvAdapter.NotifyDataSetChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PresenceTemplateMessagingCenter.Unsubscribe(this);
        }

        void SetupImage()
        {
            // Image
            ImageViewModel imageViewModel = _activeChild.InstitutionProfile.ImageViewModel;
            // The colour variant has to be set on the image model before SetProfileImageOrInitials
            // reads it.
            imageViewModel.InitialColorType = ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnDarkest;

            _profilePicture.SetProfileImageOrInitials(imageViewModel, showLoadingAnimation: false);
            _timeDetailTitle.Text = ParentsPlanningPageViewModel.TEXT_TIMES_TAB_NAME.ToUpper();
        }

        void BindView()
        {
            _profilePicture = FindViewById<AulaImageAbbreviation>(Resource.Id.ComeGo_ViewTimes_InstitutionImage);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.ComeGo_ViewTimes_ProgressBar);
            _timeDetailTitle = FindViewById<TextView>(Resource.Id.ComeGo_ViewTimes_TitleText);
            _timeDetailRV = FindViewById<RecyclerView>(Resource.Id.ComeGo_ViewTimes_RecyclerView);
        }

        private async void LoadData()
        {
            ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Visible);
            
            // Passes a one-item list holding this child's id. When the result is false, the
            // adapter is left unchanged and only the progress bar is hidden.
            var loaded = await _comeGoViewModel.InitializeOrReloadChildSchedules(new List<long>{ _childInstProfileId });

            if (loaded)
            {
                // A new table model each load, built from the week number GetIso8601WeekOfYear
                // gives for today and from the child's name.
                _rvAdapter.ComeGoChildTableVM = new ComeGoChildTableViewModel(ParentsComeGoViewModel.GetIso8601WeekOfYear(DateTime.Now), _activeChild.InstitutionProfile.Name);
                _rvAdapter.ComeGoChildTableVM.DaySchedules = _comeGoViewModel.PresenceDays;
                // Opening hours for all loaded days are awaited before the adapter is notified, so
                // the rows are first drawn with them.
                await _rvAdapter.LoadOpeningHours(_comeGoViewModel.ActiveChild.InstitutionProfile.InstitutionCode, _comeGoViewModel.PresenceDays);

                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    SetupImage();
                    _rvAdapter.NotifyDataSetChanged();
                });
            }

            ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = ViewStates.Gone);
            // Cleared whether or not loading succeeded, so OnResume loads again only after
            // GoToDetailTimes sets it.
            _shouldRefresh = false;
        }

        private void OnDayClick(object sourceView, PresenceDayScheduleViewModel clickedDaySchedule)
        {
            _stressClickHelper.Run(() =>
            {
                // Single days go straight to the detail page; on this branch IsRepeating is false,
                // so RepeatTemplate is false too.
                if (!clickedDaySchedule.IsRepeating)
                {
                    var details = new ParentsTimeDetailViewModel(clickedDaySchedule, _childInstProfileId,
                        _activeChild.InstitutionProfile.InstitutionCode)
                    {
                        RepeatTemplate = clickedDaySchedule.IsRepeating
                    };
                    GoToDetailTimes(details);
                }
                else
                {
                    // Repeated days show a bottom sheet of editing options. The day is passed
                    // along as the sender and comes back to OnEditingTemplateOptionSelected.
                    var editingOption = _comeGoViewModel.PresenceTemplateEditingOptions;
                    CommonServiceLocator.ServiceLocator.Current
                        .GetInstance<ICrossPlatformOptionListBottomSheetService>()
                        .ShowStaticOptions(sourceView, clickedDaySchedule, null, editingOption, OnEditingTemplateOptionSelected);
                }
            });
        }

        private void OnEditingTemplateOptionSelected(object sender, Enums.ComeGo.PresenceTemplateEditingOption selectedOption)
        {
            // The cast relies on OnDayClick having passed the day schedule as the sender.
            var daySchedule = (PresenceDayScheduleViewModel) sender;

            // EditSingleDay opens the detail page with RepeatTemplate false and EditWholeTemplate
            // with RepeatTemplate true; any other option does nothing.
            switch (selectedOption)
            {
                case Enums.ComeGo.PresenceTemplateEditingOption.EditSingleDay:
                    GoToDetailTimes(new ParentsTimeDetailViewModel(daySchedule, _childInstProfileId,
                        _activeChild.InstitutionProfile.InstitutionCode) { RepeatTemplate = false });
                    break;
                
                case Enums.ComeGo.PresenceTemplateEditingOption.EditWholeTemplate:
                    GoToDetailTimes(new ParentsTimeDetailViewModel(daySchedule, _childInstProfileId,
                        _activeChild.InstitutionProfile.InstitutionCode) { RepeatTemplate = true });
                    break;
            }
        }

        void GoToDetailTimes(ParentsTimeDetailViewModel timesDetailViewModel)
        {
            Intent intent = new Intent(this, typeof(TimesTab.DayDetail.ComeGoDetailTimesActivity));
            // Set before StartActivity as the detail page's input.
            TimesTab.DayDetail.ComeGoDetailTimesActivity.TimesDetailViewModel = timesDetailViewModel;
            StartActivity(intent);

            // Makes the next OnResume reload, so edits made on the detail page show up.
            _shouldRefresh = true;
        }

        void LoadMore()
        {
            _singleTaskExecutionManager.RunTask(async _ => {
                // Returns the indexes of newly added days. A null or empty result, or a table
                // model that is still null while OnResume reloads, leaves the list untouched.
                var loadMoreIndex = await _comeGoViewModel.LoadMore();
                ThreadingUtils.ExecuteOnMainThread(async () =>
                {
                    if (loadMoreIndex != null && loadMoreIndex.Any() && _rvAdapter.ComeGoChildTableVM != null)
                    {
                        _rvAdapter.ComeGoChildTableVM.DaySchedules = _comeGoViewModel.PresenceDays;
                        // The table gets the full PresenceDays list, but opening hours are fetched
                        // only for LastAddedPresenceDays, the batch just appended.
                        await _rvAdapter.LoadOpeningHours(_comeGoViewModel.ActiveChild.InstitutionProfile.InstitutionCode, _comeGoViewModel.LastAddedPresenceDays);
                        _rvAdapter.NotifyDataSetChanged();
                    }
                });
            });
        }
    }
}
