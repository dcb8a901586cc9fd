/*
 * A full-screen picker activity. A caller hands the view model and delegate over through static
 * fields set in NewIntent. OnCreate takes them and clears the statics, and BindViews wires the
 * adapter, delegate, search bar, save button and scroll listener. Typing runs searches through a
 * shared single-task manager and redraws on the main thread. Save runs OnPickingFinishedTrigger
 * under a loading overlay and closes on success. Back restores the selection snapshot taken in
 * OnCreate. Vertical scrolling hides the keyboard.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Droid.Views;
using TellaRa.Interfaces;
using TellaRa.Plugins.TaskManagers;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Gallery.Tagging;
using Microsoft.Maui.ApplicationModel;
using AndroidX.Activity;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;

[Activity(Exported = false, Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout)]
public class AutoCompleteControlSelectionPageActivity : AulaBaseAppCompatActivity
{
    /// <summary>
    /// Static, so every instance of this activity shares it.
    /// </summary>
    private static readonly HandlingStressClickHelper _stressHelper = new();
    /// <summary>
    /// Shared by all instances. Every search is run through it with a 500 ms span and the
    /// CancelImmediate policy.
    /// </summary>
    private static readonly SingleTaskExecutionManager _loadDataManager = new(TimeSpan.FromMilliseconds(500), CancelPolicy.CancelImmediate);

    private AutoCompleteControlSelectionPageViewModel _dataModel;
    
    /// <summary>
    /// Handoff slots filled by NewIntent and emptied in OnCreate. The Intent itself carries no
    /// data.
    /// </summary>
    public static AutoCompleteControlSelectionPageViewModel ViewModelStatic;
    public static AutoCompleteControlSelectionPageDelegate DelegateStatic;
    private List<IControlWithText> _originalSelectedData;

    private RecyclerView _suggestionRecycleView;
    private ViewGroup _loadingOverlay;

    private Toolbar _toolbar;
    private TextView _toolbarTitle;
    
    private AulaSearchBar _autoCompleteSearchBar;
    private AutoCompleteControlSelectionPageAdapter _autoCompleteAdapter;
    private AutoCompleteControlSelectionPageDelegate _delegate;
    private TextView _saveButton;

    private BackButtonPressedHandler _backHandler;

    /// <summary>
    /// Must be called right before starting the activity. If it is called twice before OnCreate
    /// runs, the second view model and delegate win.
    /// </summary>
    public static Intent NewIntent(Context context, AutoCompleteControlSelectionPageViewModel viewModel, AutoCompleteControlSelectionPageDelegate @delegate)
    {
        var intent = new Intent(context, typeof(AutoCompleteControlSelectionPageActivity));
        
        ViewModelStatic = viewModel;
        DelegateStatic = @delegate;

        return intent;
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // When the state is reported as destroyed, it returns before reading or clearing the
        // static handoff fields.
        if (State(savedInstanceState) is DeviceUtils.AppState.IsDestroyed)
        {
            return;
        }

        _dataModel = ViewModelStatic;
        _delegate = DelegateStatic;
        
        //clear static
        DelegateStatic = null;
        ViewModelStatic = null;
        
        // A new list, so adding or removing items in the view model's list afterwards does not
        // change this snapshot. A null source gives an empty list.
        _originalSelectedData = (_dataModel?.OriginalSelectedData is null) ? [] : [.._dataModel.OriginalSelectedData];

        SetContentView(Resource.Layout.AutoCompleteControSelectionPage);

        _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
        OnBackPressedDispatcher.AddCallback(_backHandler);
        
        // Order matters: CreateToolbar finds _saveButton, and BindViews subscribes to its Click.
        CreateToolbar();
        BindViews();
    }
    
    protected override void OnDestroy()
    {
        _backHandler?.Remove();
        base.OnDestroy();
    }

    private void BindViews()
    {
        _autoCompleteAdapter = new AutoCompleteControlSelectionPageAdapter();
        _autoCompleteAdapter.Setup(_dataModel, _delegate);
        // The delegate needs this for its own redraws after expanding a row or selecting a
        // section.
        _delegate.Adapter = _autoCompleteAdapter;

        _suggestionRecycleView = FindViewById<RecyclerView>(Resource.Id.suggestion_list_recyclerView);
        _loadingOverlay = FindViewById<ViewGroup>(Resource.Id.loading_overlay);

        _suggestionRecycleView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));

        _autoCompleteSearchBar = FindViewById<AulaSearchBar>(Resource.Id.autoCompleteControl_searchBar);
            
        _autoCompleteSearchBar.OnSearchExecuteDelegate += OnSearchExecute;
        _autoCompleteSearchBar.OnClearSearchExecuteDelegate += OnClearSearchExecute;
        // Gaining focus runs a search with a null query. That includes the RequestFocus at the end
        // of this method.
        _autoCompleteSearchBar.TextView.FocusChange += (_, args) =>
        {
            if (args.HasFocus)
                OnSearchExecute(null);
        };

        _autoCompleteSearchBar.TypeAheadEnable = true;
            
        _saveButton.Click += OnSaveButtonClicked;
        _saveButton.Text = MediaTaggingPageViewModel.SaveButtonText;
        _saveButton.Visibility = ViewStates.Visible;
        
        _suggestionRecycleView.SetAdapter(_autoCompleteAdapter);
        _suggestionRecycleView.AddOnScrollListener(new SelectionPageScrollListener(this));

        _autoCompleteSearchBar.TextView.RequestFocus();
    }
    
    /// <summary>
    /// The saved snapshot is put back, so unsaved picks are dropped. The handler is removed before
    /// forwarding, so the dispatcher's OnBackPressed falls through to the default back behaviour
    /// instead of calling this method again.
    /// </summary>
    public void OnBackButtonPressed()
    {
        _dataModel.OriginalSelectedData = _originalSelectedData;
        _backHandler?.Remove();
        OnBackPressedDispatcher.OnBackPressed();
    }

    private async Task OnClearSearchExecute()
    {
        await MakeSearch(string.Empty);
    }

    private async Task OnSearchExecute(string query)
    {
        await MakeSearch(query);
    }
        
    /// <summary>
    /// The completion callback posts the redraw to the main thread, because it may run on another
    /// thread. Cancellation is handled by the manager through cToken.
    /// </summary>
    private async Task MakeSearch(string query)
    {
        await _loadDataManager.RunTaskAsync(true, async cToken =>
        {
            await _dataModel.MakeSearch(query, cToken);
        }, _ =>
        {
            MainThread.BeginInvokeOnMainThread(_autoCompleteAdapter.NotifyDataSetChanged);
            return Task.CompletedTask;
        });
    }
    
    private void OnSaveButtonClicked(object sender, EventArgs e)
    {
        // When the trigger returns false, the overlay is hidden and the page stays open.
        _stressHelper.Run(async () =>
        {
            StartLoading();
            bool res = await _dataModel.OnPickingFinishedTrigger();
            StopLoading();
            if (res)
            {
                Finish();
            }
        });
    }

    private void StartLoading()
    {
        _loadingOverlay.Visibility = ViewStates.Visible;
    }

    private void StopLoading()
    {
        _loadingOverlay.Visibility = ViewStates.Gone;
    }

    private void CreateToolbar()
    {
        _toolbar = FindViewById<Toolbar>(Resource.Id.add_c4k_pin_activity_toolbar);
        
        _toolbar.SetBackgroundResource(Resource.Color.AulaSecondary);

        SetSupportActionBar(_toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);

        _toolbarTitle = _toolbar.FindViewById<TextView>(Resource.Id.add_c4k_pin_activity_toolbar_title);
        _saveButton = _toolbar.FindViewById<Button>(Resource.Id.add_c4k_pin_activity_toolbar_continueButton);
        _toolbarTitle.Text = _dataModel.PageTitle;
        _saveButton.Text = AutoCompleteControlSelectionPageViewModel.SaveButtonText;
        _saveButton.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, 0, 0);
    }
        
    private class SelectionPageScrollListener(AutoCompleteControlSelectionPageActivity activity) : RecyclerView.OnScrollListener
    {

        private readonly AutoCompleteControlSelectionPageActivity _owner = activity;

        /// <summary>
        /// dy of 0 means no vertical movement. The keyboard is hidden only while the input method
        /// is accepting text and some view has focus.
        /// </summary>
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            if (dy == 0)
            {
                return;
            }
            
            var inputManager = (InputMethodManager)_owner.GetSystemService(InputMethodService);
            
            if(!inputManager.IsAcceptingText) 
                return;

            if (_owner.CurrentFocus != null)
            {
                inputManager.HideSoftInputFromWindow(_owner.CurrentFocus.WindowToken, 0);
            }
        }
    }
}
