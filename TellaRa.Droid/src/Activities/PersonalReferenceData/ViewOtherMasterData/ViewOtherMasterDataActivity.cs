/*
 * Shows the answers to one chosen personal reference question as a list, with filter and sort
 * panels that reload it. NewIntent parks the page view model in a static field, and OnCreate takes
 * it out and clears the field, so NewIntent must run before each launch. OnCreate fills the header
 * texts from the view model, wires the two buttons to open their panel fragments in one sheet
 * container, sets up the list and then loads data. A change from either panel closes the sheet and
 * reloads through the view model, and tapping a row opens additional master data when the view
 * model allows it.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.AdditionalMasterData;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData.ViewOtherMasterDataPage;

namespace TellaRa.Droid.Activities.PersonalReferenceData.ViewOtherMasterData
{
    /// <summary>
    /// The answers to one question of personal reference data, one row a profile, with the filter
    /// and sort sheets over the list; a child's row leads to its additional master data.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize, Exported = false)]
    public class ViewOtherMasterDataActivity : AulaBaseAppCompatActivity
    {
        // An intent carries no view model, so the chosen one waits here for the next screen.
        private static ViewOtherMasterDataPageViewModel _staticViewModel;
        /// <summary>
        /// Taken over from the static field in OnCreate; every later method reads this field, not
        /// the static one.
        /// </summary>
        private ViewOtherMasterDataPageViewModel _viewModel;
        /// <summary>
        /// Created with the activity and kept for its whole life; LoadData swaps its Items list and
        /// redraws it.
        /// </summary>
        private readonly AnswerAdapter _adapter = new();
        /// <summary>
        /// Container for whichever filter or sort fragment was opened last; its visibility alone
        /// shows or hides the panel.
        /// </summary>
        private FrameLayout _sheet;

        public static Intent NewIntent(Context context, ViewOtherMasterDataPageViewModel viewModel)
        {
            // Overwrites any model left by an earlier call, so only the most recent one reaches
            // the next OnCreate.
            _staticViewModel = viewModel;
            return new Intent(context, typeof(ViewOtherMasterDataActivity));
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Stops before any view is set up when the base class reports the app state as
            // destroyed.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;
            SetContentView(Resource.Layout.view_other_master_data_activity);
            _viewModel = _staticViewModel;
            // Clearing right after the read keeps the page model from staying in the static field
            // after this screen has it.
            _staticViewModel = null;

            FindViewById<TextView>(Resource.Id.toolbar_title).Text = _viewModel.PageTitle;
            FindViewById<TextView>(Resource.Id.viewOtherMasterDataQuestionLabel).Text = _viewModel.QuestionLabel;
            var optionalYes = FindViewById<TextView>(Resource.Id.viewOtherMasterDataOptionalYes);
            // Each optional line is the shared title constant followed by the view model's
            // question text, shown or hidden by its own flag.
            optionalYes.Text = $"{ViewOtherMasterDataPageViewModel.OPTIONAL_YES_QUESTION_TITLE} {_viewModel.OptionalYesQuestion}";
            optionalYes.SetVisibility(_viewModel.ShowOptionalYesQuestion);
            var optionalNo = FindViewById<TextView>(Resource.Id.viewOtherMasterDataOptionalNo);
            optionalNo.Text = $"{ViewOtherMasterDataPageViewModel.OPTIONAL_NO_QUESTION_TITLE} {_viewModel.OptionalNoQuestion}";
            optionalNo.SetVisibility(_viewModel.ShowOptionalNoQuestion);

            _sheet = FindViewById<FrameLayout>(Resource.Id.viewOtherMasterDataSheet);
            var filterButton = FindViewById<Button>(Resource.Id.viewOtherMasterDataFilterButton);
            filterButton.Text = ViewOtherMasterDataPageViewModel.FILTER_BTN_TEXT;
            // The view model can hide filtering, while the sort button below is always shown.
            filterButton.SetVisibility(_viewModel.ShowProfileFiltering);
            filterButton.Click += (_, _) =>
            {
                // A new fragment is built on each tap but around the same FilterAndSort object, so
                // choices made in it carry over between openings.
                var filtering = new ViewOtherMasterDataFilteringFragment(_viewModel.FilterAndSort);
                filtering.OnFilteringChanged += OnSortOrFilterChanged;
                filtering.OnFilteringShouldBeClosed += CloseSheet;
                ShowSheet(filtering);
            };
            var sortButton = FindViewById<Button>(Resource.Id.viewOtherMasterDataSortButton);
            sortButton.Text = ViewOtherMasterDataPageViewModel.SORT_BTN_TEXT;
            sortButton.Click += (_, _) =>
            {
                var sorting = new ViewOtherMasterDataSortingFragment(_viewModel.FilterAndSort);
                sorting.OnSortOrFilterChanged += OnSortOrFilterChanged;
                sorting.OnSortShouldBeClosed += CloseSheet;
                ShowSheet(sorting);
            };

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            recyclerView.SetAdapter(_adapter);
            _adapter.ItemClick += OnAnswerClicked;
            // OnCreate is async void, so this first load finishes after OnCreate has already
            // returned.
            await LoadData();
        }

        private void ShowSheet(AndroidX.Fragment.App.Fragment fragment)
        {
            // Replace removes the fragment last placed in the container, so only one panel is
            // attached at a time.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.viewOtherMasterDataSheet, fragment).Commit();
            _sheet.Visibility = ViewStates.Visible;
        }

        private void CloseSheet()
        {
            // Only hides the container; the fragment stays attached until the next ShowSheet
            // replaces it.
            _sheet.Visibility = ViewStates.Gone;
        }

        private async void OnSortOrFilterChanged()
        {
            // Closes first so the panel is gone while the reload below is still running.
            CloseSheet();
            await LoadData();
        }

        private async Task LoadData()
        {
            var progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressBar.Visibility = ViewStates.Visible;
            await _viewModel.RefreshData();
            // If the check says not to go on after the await, the method returns with the spinner
            // still showing and the list unchanged.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;
            progressBar.Visibility = ViewStates.Gone;
            var noData = FindViewById<TextView>(Resource.Id.viewOtherMasterDataNoData);
            noData.Text = _viewModel.NO_DATA_TEXT;
            // With zero answers the no-data text is shown and the list is given the empty
            // collection.
            noData.SetVisibility(_viewModel.Data.Count == 0);
            // The adapter is given a reference to the view model's list, not a copy, and
            // NotifyDataSetChanged redraws every row.
            _adapter.Items = _viewModel.Data;
            _adapter.NotifyDataSetChanged();
        }

        private void OnAnswerClicked(PersonalReferenceAnswerDataItemViewModel item)
        {
            // A row tap does nothing unless the view model allows moving on to additional master
            // data.
            if (_viewModel.ShouldPushToAdditionalMasterData)
            {
                StartActivity(ProfileAdditionalMasterdataActivity.NewIntent(this, item.GenerateAdditionalMasterDataViewModel));
            }
        }

        /// <summary>
        /// Binds each answer to a row showing the profile's display name and the answer text, and
        /// reports row taps through ItemClick.
        /// </summary>
        private class AnswerAdapter : RecyclerView.Adapter
        {
            public System.Collections.Generic.List<PersonalReferenceAnswerDataItemViewModel> Items { get; set; } = new();
            public event Action<PersonalReferenceAnswerDataItemViewModel> ItemClick;

            public override int ItemCount => Items.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_other_master_data_answer_cell, parent, false);
                var holder = new AnswerViewHolder(view);
                // The position is read from the holder when the click happens, not when the row is
                // created, so a recycled row reports the item it shows now.
                view.Click += (_, _) => ItemClick?.Invoke(Items[holder.AdapterPosition]);
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var item = Items[position];
                var answerHolder = (AnswerViewHolder)holder;
                answerHolder.Name.Text = item.Profile.DisplayName;
                answerHolder.Answer.Text = item.AnswerString;
            }
        }

        private class AnswerViewHolder : RecyclerView.ViewHolder
        {
            public AnswerViewHolder(View view) : base(view)
            {
                Name = view.FindViewById<TextView>(Resource.Id.viewOtherMasterDataAnswerName);
                Answer = view.FindViewById<TextView>(Resource.Id.viewOtherMasterDataAnswer);
            }

            public TextView Name { get; }
            public TextView Answer { get; }
        }
    }
}
