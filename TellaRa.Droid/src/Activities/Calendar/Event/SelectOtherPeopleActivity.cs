/*
 * Lets the user choose which people may access their calendar and saves that choice. OnCreate
 * looks up the views, builds a DelegatedAccessViewModel for the SelectingDelegatedCalendarAccess
 * purpose, connects its autocomplete selection view model to the recipient editor and result list,
 * fills the toolbar texts from it, registers the save handler, and starts loading without waiting.
 * Loading prefills the editor with the users who already have access. Saving sends the selected
 * ProfileRecipientViewModel entries through the same view model and closes the screen on success.
 * CreateView must run before InitData, which needs the editor and table, and InitData before
 * CreateToolbar, which reads the view model's texts.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.AutoCompleteControl;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar;


namespace TellaRa.Droid.Activities.Calendar.Event
{
    [Activity(
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout,
        Theme = "@style/AulaDetailsPageMaterialTheme",
        Exported = false)]
    public class SelectOtherPeopleActivity : AulaBaseAppCompatActivity
    {
        // Views --------------
        private AutoCompleteControlEditor _recipientAutoCompleteEditor;
        /// <summary>
        /// Passed to the editor in InitData, which shows the search suggestions in it.
        /// </summary>
        private RecyclerView _profileResultTable;
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _tvToolbarTitle;
        private TextView _tvSubtitle;
        private ProgressBar _progressBar;
        private Button _btnToolbarSave;

        // Data --------------
        private DelegatedAccessViewModel _delegateAccessViewModel;

        /// <summary>
        /// No extras are needed; the screen loads its own data.
        /// </summary>
        public static Intent NewIntent(Context context)
        {
            var intent = new Intent(context, typeof(SelectOtherPeopleActivity));
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops setup when the base class reports the IsDestroyed state for this bundle.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
                return;

            SetContentView(Resource.Layout.activity_select_other_people);
            CreateView();
            InitData();
            CreateToolbar();
            RegisterListener();
            
            // Started without awaiting so OnCreate returns at once; the progress bar stays visible
            // until LoadData hides it.
            _ = LoadData();
        }

        private void InitData()
        {
            _delegateAccessViewModel = new DelegatedAccessViewModel(CalendarMenuSearchPurpose.SelectingDelegatedCalendarAccess);
            var recipientSelectionViewModel = _delegateAccessViewModel.GetAutoCompleteSelectionPageViewModel();
            // The editor gets the selection view model, a selection delegate built with false, the
            // result table and a result-table delegate bound to this activity.
            _recipientAutoCompleteEditor.SetupControl(
                recipientSelectionViewModel,
                new SearchRecipientAutoCompleteControlSelectionDelegate(recipientSelectionViewModel, false),
                _profileResultTable,
                new SearchRecipientAutoCompleteControlResultTableDelegate(this)
            );
        }


        private void CreateView()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _tvToolbarTitle = FindViewById<TextView>(Resource.Id.settings_activity_toolbar_title);
            _btnToolbarSave = FindViewById<Button>(Resource.Id.btnToolbarSave);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            _recipientAutoCompleteEditor = FindViewById<AutoCompleteControlEditor>(Resource.Id.recipientAutoCompleteEditor);
            _profileResultTable = FindViewById<RecyclerView>(Resource.Id.profileResultTable);
            _tvSubtitle = FindViewById<TextView>(Resource.Id.tvSubtitle);
        }


        private void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            _toolbar.SetBackgroundResource(Resource.Color.pink600);
            // The save button gets the same pink background as the toolbar.
            _btnToolbarSave.SetBackgroundResource(Resource.Color.pink600);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            _tvToolbarTitle = (TextView)_toolbar.FindViewById(Resource.Id.settings_activity_toolbar_title);
            // Title, subtitle and save-button text all come from the view model, so InitData must
            // have run first.
            _tvToolbarTitle.Text = _delegateAccessViewModel.ViewTitle;
            _tvSubtitle.Text = _delegateAccessViewModel.SubTitle;
            _btnToolbarSave.Text = _delegateAccessViewModel.SaveBtnTitle;
        }

        private void ShowLoading(bool isShow)
        {
            _progressBar.Visibility = isShow ? ViewStates.Visible : ViewStates.Gone;
        }

        private void RegisterListener()
        {
            // Async lambda: the loader is shown before the request and hidden when the handler
            // ends normally.
            _btnToolbarSave.Click += async (sender, e) =>
            {
                ShowLoading(true);
                // OfType keeps only ProfileRecipientViewModel entries, so selected items of any
                // other type are not sent.
                var selectedData = _recipientAutoCompleteEditor.GetSelectedData()
                    .OfType<ProfileRecipientViewModel>()
                    .ToList();

                if (selectedData != null)
                {
                    var success = await _delegateAccessViewModel.SetDelegatedAccesses(selectedData);

                    // After the await, this helper decides with this activity whether to go on;
                    // when it returns false, the handler returns before touching the views again.
                    if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

                    // On failure the screen stays open with the selection intact, and the loader
                    // is hidden below so the user can retry.
                    if (success) Finish();
                }

                ShowLoading(false);
            };
        }

        private async Task LoadData()
        {
            ShowLoading(true);
            // Fetches the current delegates and fills
            // UsersWhoCanAccessMyCalendarListRecipientViewModels, which is read below.
            await _delegateAccessViewModel.GetAndSetDelegatedAccesses();

            if (!ServiceOperationUtils.CheckIfShouldContinue(this)) return;

            var selectedRecipients = _delegateAccessViewModel.UsersWhoCanAccessMyCalendarListRecipientViewModels;
            if (selectedRecipients != null)
            {
                // Prefills the editor so the user edits the existing list rather than starting
                // from empty.
                _recipientAutoCompleteEditor.SetSelectedData(selectedRecipients);
            }

            ShowLoading(false);
        }
    }
}
