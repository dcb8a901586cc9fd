/*
 * Hosts the staff form for editing a Come/Go activity and splits the screen into section wrappers.
 * The activity takes its page view model from a static handoff, registers itself as that model's
 * presenter, and then fans lifecycle, styling, submit and rebind calls out to each section in a
 * fixed order. It also defines the cell data and base adapter used by the selection lists. The
 * sleeping-time adapter lists sleep intervals, with an optional leading "add" cell, and can close
 * the open interval at the current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.AppCompat.App;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.CheckOutInfoSectionWrapper;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.LeaveSectionWrapper;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.LocationSectionWrapper;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.ProfileSectionWrapper;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.SleepingTimeSectionWrapper;
using TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.OutOfSchoolSectionWrapper;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.ComeGo;
using TellaRa.ViewModels.ComeGo.ActivityList;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.SleepingTime;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Presenters;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm
{
#pragma warning disable CA1711

    /// <summary>
    /// The activity declares these configuration changes itself, so Android does not recreate it on
    /// rotation or keyboard changes; it calls OnConfigurationChanged instead, which passes the new
    /// configuration to every section.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false)]
    public class ComeGoActivityEditFormActivity : AulaBaseAppCompatActivity, IComeGoActivityEditFormPresenter
    {
        /// <summary>
        /// Carries the model from NewIntent to OnCreate, because the model is not stored in the
        /// Intent; OnCreate reads it and then clears it.
        /// </summary>
        private static ComeGoActivityEditFormPageViewModel _singletonModel;
        /// <summary>
        /// Unlike the model, this callback is not cleared in OnCreate, so it keeps its value until
        /// the next NewIntent call.
        /// </summary>
        private static Action _resetSelectedItems;

        /// <summary>
        /// The order of this array is the order in which every ExecuteSectionAction call reaches
        /// the sections.
        /// </summary>
        private SectionWrapper[] _contentSections;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private ViewGroup _progressBar;
        private ImageView _submitButton;

        /// <summary>
        /// Must be called before the activity starts, since OnCreate reads the model that this
        /// method stores statically.
        /// </summary>
        public static Intent NewIntent(Context context, ComeGoActivityEditFormPageViewModel model, Action resetSelectedItems = null)
        {
            var intent = new Intent(context, typeof(ComeGoActivityEditFormActivity));
            _singletonModel = model;
            _resetSelectedItems = resetSelectedItems;

            return intent;
        }

        public ComeGoActivityEditFormPageViewModel PageViewModel { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If State reports the app as destroyed, setup is skipped entirely and no view model
            // is taken.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            {
                return;
            }

            SetContentView(Resource.Layout.Activity_ComeGoActivityEditForm);
            // BindControls and CreateToolbar read PageViewModel, so they must run after this
            // assignment.
            PageViewModel = _singletonModel;
            _singletonModel = null;
            BindControls();
            CreateToolbar();
            // The presenter is registered before the sections exist; model callbacks such as
            // ReloadData would iterate a null section array if they fired this early.
            PageViewModel.SetPresenter(this);
            InitSections();
            InitControls();
            InitStyling();
            // Arguments are initialised only after sections, controls and styling are set up, and
            // data loading is queued after that on the main thread.
            PageViewModel.InitArguments();
            ThreadingUtils.ExecuteOnMainThread(async () => await LoadData());
        }

        private void BindControls()
        {
            _progressBar = FindViewById<ViewGroup>(Resource.Id.progress_bar);
            _submitButton = FindViewById<ImageView>(Resource.Id.submitButton);
            _submitButton.ContentDescription = PageViewModel.AccessSubmitButton;
        }

        /// <summary>
        /// StopLoading runs even if PageViewModel.LoadData throws, so the progress bar is hidden.
        /// </summary>
        private async Task LoadData()
        {
            StartLoading();
            try
            {
                await PageViewModel.LoadData();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                StopLoading();
            }
        }

        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.theme_aula_details_nav_color);

            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            var titleLabel = _toolbar.FindViewById<TextView>(Resource.Id.pageTitle);
            titleLabel.Text = PageViewModel.PageTitle;
        }

        /// <summary>
        /// Every section gets the new configuration, including sections that do not override
        /// OnViewResized and so ignore it.
        /// </summary>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ExecuteSectionAction(sectionWrapper => sectionWrapper.OnViewResized(newConfig));
        }

        public SleepingTimeSectionWrapper SleepingTimeSectionWrapper { get; set; }

        public ProfileSectionManagerWrapper ProfileSectionManagerWrapper { get; set; }

        private void InitSections()
        {
            // These two wrappers are also exposed as properties so other code can reach them
            // directly; the rest exist only in the section array.
            this.SleepingTimeSectionWrapper = new SleepingTimeSectionWrapper(this);
            this.ProfileSectionManagerWrapper = new ProfileSectionManagerWrapper(this);

            _contentSections = new SectionWrapper[]
            {
                ProfileSectionManagerWrapper,
                new LocationSectionWrapper(this),
                new OutOfSchoolSectionWrapper(this),
                new LeaveSectionWrapper(this),
                SleepingTimeSectionWrapper,
                new CheckOutInfoSectionWrapper(this),
            };
        }

        private void InitControls()
        {
            _submitButton.Click += OnSubmitBtnClicked;
            ExecuteSectionAction(section => section.InitControls());
        }

        /// <summary>
        /// Sections get OnSubmitClicked first, so they can finish their own work before the view
        /// model handles the submit.
        /// </summary>
        private void OnSubmitBtnClicked(object sender, EventArgs e)
        {
            ExecuteSectionAction(section => section.OnSubmitClicked());
            PageViewModel.OnSubmitBtnClicked();
        }

        private void InitStyling()
        {
            ExecuteSectionAction(section => section.InitStyling());
        }

        private void ExecuteSectionAction(Action<SectionWrapper> sectionWrapperAction)
        {
            foreach (var section in _contentSections)
            {
                sectionWrapperAction(section);
            }
        }

        /// <summary>
        /// Called through the presenter interface; it rebinds every section from the current view
        /// model state.
        /// </summary>
        public void ReloadData()
        {
            ExecuteSectionAction(section => section.BindData());
        }

        public void StartLoading()
        {
            _progressBar.Visibility = ViewStates.Visible;
        }

        public void StopLoading()
        {
            _progressBar.Visibility = ViewStates.Gone;
        }

        public void NavigateBack()
        {
            Finish();
        }

        /// <summary>
        /// When hidden, the submit button uses Gone, so it takes up no space in the toolbar.
        /// </summary>
        public void SetSendVisibilityButton(bool visible)
        {
            _submitButton.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Does nothing when NewIntent was given no callback.
        /// </summary>
        public void ResetSelectedItems()
        {
            _resetSelectedItems?.Invoke();
        }
    }

    /// <summary>
    /// Reduces a location or a presence status to the text, optional icon resource and editable
    /// flag that a selection cell shows, and keeps the source object in Data for click handling.
    /// </summary>
    public class ComeGoActivityEditFormSelectionCellData
    {
        public ComeGoActivityEditFormSelectionCellData(ComeGoLocationViewModel comeGoLocationViewModel)
        {
            Data = comeGoLocationViewModel;
            Text = comeGoLocationViewModel.LocationName;
            Image = ComeGoPhysicalLocationHelper.GetLocationImageBundleString(comeGoLocationViewModel.Symbol);
            Editable = comeGoLocationViewModel.Editable;
        }

        public ComeGoActivityEditFormSelectionCellData(ComeGoActivityEditFormPresenceStatusTypeViewModel presenceStatusViewModel)
        {
            Data = presenceStatusViewModel;
            Text = presenceStatusViewModel.Text;
            Image = ComeGoPresenceStatusHelper.GetImage(presenceStatusViewModel.PresenceStatus);
            Editable = presenceStatusViewModel.Editable;
        }

        public bool Editable { get; }

        public string Text { get; }

        public int? Image { get; }

        public object Data { get; }
    }

    /// <summary>
    /// Base adapter for single-choice lists. Subclasses supply cell data, the selected state and
    /// the selection logic, and this class inflates the cells, styles them and routes clicks.
    /// </summary>
    public abstract class ComeGoGenericSelectionAdapter<TData> : RecyclerView.Adapter
        where TData : class
    {
        /// <summary>
        /// Raised after a successful selection, once the list has been refreshed.
        /// </summary>
        public Action<TData> OnItemSelected;

        private class GenericSelectionViewHolder : RecyclerView.ViewHolder
        {
            private readonly TextView _label;
            private readonly ImageView _imageView;
            private readonly ViewGroup _imageViewContainer;
            private readonly View _view;

            public ComeGoActivityEditFormSelectionCellData Data { get; private set; }

            public GenericSelectionViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            public GenericSelectionViewHolder(View itemView)
                : base(itemView)
            {
                _label = itemView.FindViewById<TextView>(Resource.Id.serviceSubscriptionDisplay);
                _imageView = itemView.FindViewById<ImageView>(Resource.Id.actionIcon);
                _imageViewContainer = itemView.FindViewById<ViewGroup>(Resource.Id.imageView);
                _view = itemView;
            }

            public void SetData(ComeGoActivityEditFormSelectionCellData data)
            {
                Data = data;

                _label.Text = data.Text;

                if (data.Image.HasValue)
                {
                    _imageView.SetImageResource(data.Image.Value);
                }
            }

            /// <summary>
            /// Selected and unselected cells swap the same two colours: a selected cell gets the
            /// activated background with a disabled-coloured icon, and an unselected cell gets the
            /// reverse.
            /// </summary>
            public void SetSelected(bool selected)
            {
                Android.Graphics.Color activatedActionView = ItemView.Context.Resources.GetColor(Resource.Color.rounded_image_image_view_background);
                Android.Graphics.Color diabledView = ItemView.Context.Resources.GetColor(Resource.Color.rounded_image_disabled_image_view_background);
                var background = (Android.Graphics.Drawables.GradientDrawable)_imageViewContainer.Background;

                if (selected)
                {
                    _imageView.SetColorFilter(diabledView);
                    background.SetColor(activatedActionView);
                }
                else
                {
                    _imageView.SetColorFilter(activatedActionView);
                    background.SetColor(diabledView);
                }

                _view.Selected = selected;
            }
        }

        protected abstract bool IsCellDataIsSelected(int position);

        protected abstract ComeGoActivityEditFormSelectionCellData GetCellData(int indexPath);

        protected abstract Task<bool> SetSelected(TData data);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (GenericSelectionViewHolder)holder;
            viewHolder.SetData(GetCellData(position));
            viewHolder.SetSelected(IsCellDataIsSelected(position));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Activity_ComeGoActivityEditForm_SelectionCell, parent, false);
            var holder = new GenericSelectionViewHolder(view);
            // The handler captures the holder rather than a position, so a click reads whatever
            // data was last bound into that recycled holder.
            view.Click += (sender, e) => OnClicked(sender, holder);
            return holder;
        }

        /// <summary>
        /// Clicks on cells that are not editable are ignored. When the subclass reports a change,
        /// the whole list is redrawn so the old selection clears.
        /// </summary>
        private async void OnClicked(object sender, GenericSelectionViewHolder holder)
        {
            var data = (TData)holder.Data.Data;
            if (!holder.Data.Editable)
            {
                return;
            }

            if (await SetSelected(data))
            {
                NotifyDataSetChanged();
                OnItemSelected?.Invoke(data);
            }
        }

        /// <summary>
        /// Subclasses refresh their backing data here.
        /// </summary>
        public abstract Task BoundData();
    }
}

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.SleepingTimeSectionWrapper
{
    /// <summary>
    /// Lists sleep intervals. When the owner does not hide the add button, position 0 is the add
    /// cell and every interval moves down by one.
    /// </summary>
    public class SleepingTimeAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids returned by GetItemViewType and checked in OnCreateViewHolder.
        /// </summary>
        public static int CONTENT_CELL = 1;
        public static int ADD_NEW_CELL = 2;

        private readonly SleepingTimeSectionWrapper _owner;

        /// <summary>
        /// True only when prefill is not suppressed and at least one interval has no end time; an
        /// empty list gives false, because All returns true on no items.
        /// </summary>
        public bool IsPreFilled => !IgnorePrefill && !HasEverySleepEndTime();

        public bool IgnorePrefill { get; set; }

        private List<ComeGoActivityEditFormSleepingTimeViewModel> _source = new List<ComeGoActivityEditFormSleepingTimeViewModel>();

        public SleepingTimeAdapter(SleepingTimeSectionWrapper owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Replaces the list reference with the owner's source; callers must notify the adapter
        /// themselves.
        /// </summary>
        public async Task UpdateSource()
        {
            _source = await _owner.SleepingTimeData.GetSource();
        }

        public bool HasEverySleepEndTime()
        {
            return _source.All(data => data.SleepToTime.HasValue);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is SleepTimeContentViewHolder contentHolder)
            {
                // Example: with the add cell shown, position 3 maps to _source[2]; with it hidden,
                // position 3 maps to _source[3].
                var index = _owner.SleepingTimeData.ShouldAddNewSleepingIntervalButtonBeHidden ? position : position - 1;
                // Cells are editable only when the section state is Editable.
                contentHolder.SetData(_source[index], _owner.SleepingTimeData.SectionState == ComeGoEditTypeSectionState.Editable, IsPreFilled);
            }
        }

        public override int GetItemViewType(int position)
        {
            if (!IsAddNewButton(position))
            {
                return CONTENT_CELL;
            }

            return ADD_NEW_CELL;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == CONTENT_CELL)
            {
                var contentView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Activity_ComeGoActivityEditForm_SleepingTimeCell, parent, false);
                var viewHolder = new SleepTimeContentViewHolder(contentView);
                // Tapping the icon container deletes the interval; tapping anywhere else on the
                // cell opens it for editing and rebinds the section.
                viewHolder.ImageContainer.Click += (_, _) => _owner.DeleteSleepInterval(viewHolder.Data);
                contentView.Click += (_, _) =>
                {
                    _owner.SleepingTimeData.StartEditingSleepInterval(viewHolder.Data);
                    _owner.BindData();
                };
                return viewHolder;
            }

            var addNewView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Activity_ComeGoActivityEditForm_AddSleepTimeCell, parent, false);
            var addNewViewHolder = new AddSleepTimeViewHolder(addNewView);
            // Tapping the add cell starts a new interval; unlike editing, no rebind is triggered
            // here.
            addNewView.Click += (_, _) => _owner.SleepingTimeData.StartAddNewSleepingInternal();
            return addNewViewHolder;
        }

        /// <summary>
        /// Example: three intervals with the add button shown gives 4 items. A null source counts
        /// as zero items.
        /// </summary>
        public override int ItemCount => (_source?.Count ?? 0) + (!_owner.SleepingTimeData.ShouldAddNewSleepingIntervalButtonBeHidden ? 1 : 0);

        private bool IsAddNewButton(int position)
        {
            if (_owner.SleepingTimeData.ShouldAddNewSleepingIntervalButtonBeHidden)
            {
                return false;
            }

            return position == 0;
        }

        /// <summary>
        /// Closes the first interval that has no end time at the current local time and saves it
        /// through the add-new model; if every interval already has an end time, nothing happens.
        /// </summary>
        public async Task EndSleep()
        {
            var model = _source.FirstOrDefault(data => !data.SleepToTime.HasValue);

            if (model is not null)
            {
                model.SleepToTime = DateTime.Now;
                _owner.SleepingTimeData.AddNewModel.Bind(model);
                await _owner.SleepingTimeData.SaveAddNewBtnClicked();
            }
        }
    }

    /// <summary>
    /// Shows the fixed "add sleeping time" title and tints the plus icon with the theme colour.
    /// </summary>
    public class AddSleepTimeViewHolder : RecyclerView.ViewHolder
    {
        public AddSleepTimeViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public AddSleepTimeViewHolder(View itemView)
            : base(itemView)
        {
            var titleLabel = itemView.FindViewById<TextView>(Resource.Id.addSleepTimeTitle);
            titleLabel.Text = ComeGoActivityEditFormSleepingTimeData.ADD_SLEEPING_TIME_TITLE;

            var plusImage = itemView.FindViewById<ImageView>(Resource.Id.plusImage);
            var imageColor = ItemView.Context.Resources.GetColor(Resource.Color.rounded_image_image_view_background);
            plusImage.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(imageColor, Android.Graphics.PorterDuff.Mode.SrcIn));
        }
    }

    #pragma warning restore CA1711
}
