/*
 * A search bar view that inflates its layout, wires its text field and buttons, and raises search
 * and clear callbacks to its owner. A search starts from the search button or the keyboard's
 * search action. When TypeAheadEnable is set, it also starts from a 750 ms timer that every text
 * change restarts, so it fires only after typing pauses. MakeSearch awaits the owner's
 * OnSearchExecuteDelegate and swaps the search button for a progress bar unless
 * AllowControlSpinner hands that to the owner. MessageFilterViewModel holds the keyword and
 * advanced-search state. While advanced search is active, the close button stays visible and a
 * search runs even with empty text.
 */
using System;
using System.Timers;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Message;
using Microsoft.Maui.ApplicationModel;
using TellaRa.CustomViews.AutoCompleteControl;
using TellaRa.Utils;
using AView = Android.Views.View;
using System.Threading.Tasks;
using System.ComponentModel;

namespace TellaRa.Droid.Views
{
    [DesignTimeVisible(true)]
    public class AulaSearchBar : RelativeLayout
    {
        private ImageButton _searchBtn;
        private ImageButton _closeBtn;
        private ImageButton _advancedSearchBtn;
        private FrameLayout _advancedSearchLayout;
        public EditText TextView;
        private ProgressBar _progressBar;
        private TextView _tvFolderNameInSearchBar;

        public Action<MessageFilterViewModel> GoToAdvancedSearchAction;

        public event OnSearchExecuteDelegate OnSearchExecuteDelegate;
        public event OnClearSearchExecuteDelegate OnClearSearchExecuteDelegate;
        /// <summary>
        /// Debounce timer. Stop followed by Start restarts the full interval, so only a pause of
        /// INPUT_DELAY_IN_MS without typing lets it elapse.
        /// </summary>
        public System.Timers.Timer inputTimer;
        public const double INPUT_DELAY_IN_MS = 750d;
        public bool TypeAheadEnable { get; set; }
        public bool ShouldShowFolderNameInSearch { get; set; }
        public bool IsAdvancedSearchActive => MessageFilterViewModel?.IsAdvancedSearchActive ?? false;

        /// <summary>
        /// Both close button visibility and the advanced button tint depend on
        /// IsAdvancedSearchActive, so they are refreshed after the filter is cleared.
        /// </summary>
        public void ClearAdvancedSearchData()
        {
            MessageFilterViewModel.ClearData();
            SetupCloseAndAdvancedSearchButtonVisibility();
        }

        public string Text
        {
            get => TextView.Text;
            set => TextView.Text = value;
        }

        /// <summary>
        /// News site and messages site uses their own spinners so it should not be controlled by the searchbar.
        /// </summary>
        public bool AllowControlSpinner { get; set; } = false;
        /// <summary>
        /// True for null, empty or whitespace-only text such as "  ".
        /// </summary>
        private bool IsSearchTextNullOrEmptyOrWhitespace => string.IsNullOrEmpty(Text) || string.IsNullOrWhiteSpace(Text);
        public readonly MessageFilterViewModel MessageFilterViewModel = new();
        public AulaSearchBar(Context context) : base(context)
        {
            Init(context);
        }

        public AulaSearchBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        /// <summary>
        /// Both constructors call this. All view fields, TextView and the timer are assigned here,
        /// so every other member depends on it having run.
        /// </summary>
        private void Init(Context context)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.custom_search_bar, this);

            _advancedSearchLayout = FindViewById<FrameLayout>(Resource.Id.advancedSearchLayout);
            _searchBtn = FindViewById<ImageButton>(Resource.Id.btnSearch);
            _closeBtn = FindViewById<ImageButton>(Resource.Id.btnCloseSearch);
            _advancedSearchBtn = FindViewById<ImageButton>(Resource.Id.advancedSearchBtn);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.searchProgressBar);

            _closeBtn.ContentDescription = AutoCompleteControlSelectionPageViewModel.DeleteSearchAccessibilityText;
            
            TextView = FindViewById<EditText>(Resource.Id.textSearch);
            _tvFolderNameInSearchBar = FindViewById<TextView>(Resource.Id.tvFolderNameInSearchBar);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // InputTimerElapsed moves its work to the main thread.
            inputTimer = new System.Timers.Timer(INPUT_DELAY_IN_MS);
            inputTimer.Elapsed += InputTimerElapsed;

            TextView.FocusableInTouchMode = true;
            TextView.Hint = "Søg";
            TextView.SetHintTextColor(Context.Resources.GetColor(Resource.Color.grey1));
            TextView.Enabled = true;
            TextView.TextChanged += OnTextChanged;
            TextView.EditorAction += OnEditorAction;
            TextView.Click += delegate
            {
                TextView.SetCursorVisible(true);
            };
            _searchBtn.Click += OnSearch;
            _closeBtn.Click += OnCloseButtonClicked;
            _advancedSearchBtn.Click += OnAdvancedSearchButtonClicked;

            SetBackgroundResource(Resource.Drawable.DroidRoundedBackgroundWhite);

            SetAdvancedSearchColor();

            // The advanced search button is announced by the filter's title in lower case and
            // marked important for accessibility.
            _advancedSearchBtn.ContentDescription = MessageFilterViewModel.TITLE.ToLower();
            AccessibilityUtils.SetImportantForAccessibility(_advancedSearchBtn, true);
            
        }

        private void OnAdvancedSearchButtonClicked(object sender, EventArgs e)
        {
            GoToAdvancedSearchAction?.Invoke(MessageFilterViewModel);
        }

        public void ShowAdvancedSearchBtn(bool isShown)
        {
            Utils.Utils.SetVisibility(_advancedSearchLayout, isShown);
        }

        public void SetAdvancedSearchColor()
        {
            // The tint is teal while advanced search is active and dark blue otherwise. Callers
            // re-run this after the filter state changes.
            var nonAdvancedSearchColor = new Color(ContextCompat.GetColor(Context, Resource.Color.BrandDarkBlue));
            var advancedSearchColor = new Color(ContextCompat.GetColor(Context, Resource.Color.BrandDarkTeal));
            _advancedSearchBtn.ImageTintList =
                   ColorStateList.ValueOf(IsAdvancedSearchActive ? advancedSearchColor : nonAdvancedSearchColor);
        }

        /// <summary>
        /// Clearing the text also raises TextChanged. With type-ahead on, that restarts the timer,
        /// so 750 ms later the elapsed handler runs. It raises the clear callback again, or
        /// searches if advanced search is active.
        /// </summary>
        private void OnCloseButtonClicked(object sender, EventArgs e)
        {
            ClearSearch();
            UpdateFolderNameVisibilityAndText(String.Empty);
            SetupCloseAndAdvancedSearchButtonVisibility();
        }

        public void SetHint(string hint)
        {
            TextView.Hint = hint;
            if (Context?.ApplicationContext != null)
            {
                TextView.SetHintTextColor(Context.ApplicationContext.Resources.GetColor(Resource.Color.grey1));
            }
        }

        void OnSearch(object sender, EventArgs e)
        {
            MakeSearch();
        }

        /// <summary>
        /// Calling the OnSearchExecuteDelegate with the search-text and sets the appropriate visibility and coloring on other elements in the SearchBar. 
        /// </summary>
        /// <returns></returns>
        private async void MakeSearch()
        {
            try
            {
                // With AllowControlSpinner false, the default, the bar shows its own progress bar
                // for the length of the search.
                if (!AllowControlSpinner) StartLoading();
                if (OnSearchExecuteDelegate is not null)
                    await OnSearchExecuteDelegate(TextView.Text);    //Invoke callback for search
                // This runs after the owner's search completes. The folder label is shown only
                // when enabled and there is non-blank text or an active advanced search.
                Utils.Utils.SetVisibility(_tvFolderNameInSearchBar, ShouldShowFolderNameInSearch && (!IsSearchTextNullOrEmptyOrWhitespace || IsAdvancedSearchActive));
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                //Hide the progress bar and show the search button again after search
                if (!AllowControlSpinner) StopLoading();
            }
        }

        public void StartLoading()
        {
            // StartLoading and StopLoading are mirror images: exactly one of progress bar and
            // search button is visible after either call.
            _progressBar.Visibility = ViewStates.Visible;   //Show the progressbar
            _searchBtn.Visibility = ViewStates.Gone;        //Hide the search button
        }

        public void StopLoading()
        {
            _progressBar.Visibility = ViewStates.Gone;       //Hide the progressbar
            _searchBtn.Visibility = ViewStates.Visible;      //Show the search button again after search
        }

        /// <summary>
        /// Shows or hides the close button and updates the tint of the advanced search button
        /// </summary>
        private void SetupCloseAndAdvancedSearchButtonVisibility()
        {
            // Same visibility rule as in OnTextChanged: the close button shows when there is any
            // text or an active advanced search.
            if (_closeBtn is not null)
                Utils.Utils.SetVisibility(_closeBtn, !string.IsNullOrEmpty(TextView?.Text) || IsAdvancedSearchActive);
            SetAdvancedSearchColor();
        }

        void ClearSearch()
        {
            TextView.Text = String.Empty;
            OnClearSearchExecuteDelegate?.Invoke();
        }

        /// <summary>
        /// Set visibility and text of a Textview(for folder search) depending on the text in original SearchBar-TextView
        /// </summary>
        /// <param name="newText"></param>
        public void UpdateFolderNameVisibilityAndText(string newText)
        {
            var isNullOrEmpty = StringUtils.IsNullOrEmpty(newText);

            Utils.Utils.SetVisibility(_tvFolderNameInSearchBar, !isNullOrEmpty);

            // Non-empty names are cut by GetTruncatedTextAtMaxLength with a limit of 25. Empty
            // input hides the label and is stored unchanged.
            _tvFolderNameInSearchBar.Text = isNullOrEmpty ? newText : newText.GetTruncatedTextAtMaxLength(25);
        }

        void OnEditorAction(object sender, Android.Widget.TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
            {
                MakeSearch();
            }

            // The keyboard is hidden on every editor action, not only on the search action.
            AndroidKeyboardUtils.HideKeyboard(Context, TextView);
        }

        private void InputTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The timer auto-resets by default, so it is stopped first to keep it from firing
            // again every 750 ms.
            inputTimer.Stop();
            // The returned task is not awaited, so the handler returns at once while the UI work
            // is queued on the main thread.
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    // The keyword is copied into the filter before deciding whether to search, so
                    // an advanced search uses the current text.
                    MessageFilterViewModel.Keyword = TextView?.Text;
                    // Whitespace-only text such as "  " fails both tests, so it neither searches
                    // nor raises the clear callback.
                    if (!IsSearchTextNullOrEmptyOrWhitespace || IsAdvancedSearchActive)
                    {
                        MakeSearch();
                    }
                    else if (string.IsNullOrEmpty(Text))
                    {
                        OnClearSearchExecuteDelegate?.Invoke();
                    }
                }
                finally
                {
                    // This runs as soon as MakeSearch reaches its first await, not when the search
                    // finishes, and it runs regardless of AllowControlSpinner.
                    StopLoading();
                }
            });
        }

        private void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (_closeBtn != null)
                Utils.Utils.SetVisibility(_closeBtn, !string.IsNullOrEmpty(TextView?.Text) || IsAdvancedSearchActive);

            if (TypeAheadEnable)
            {
                // Typing "a" and then "b" 300 ms later restarts the timer twice. The search fires
                // 750 ms after "b".
                inputTimer.Stop();
                inputTimer.Start();
            }

            // Blank text drops any folder search label.
            if (IsSearchTextNullOrEmptyOrWhitespace)
            { // remove possible folder search
                UpdateFolderNameVisibilityAndText(string.Empty);
            }
        }
    }
}
