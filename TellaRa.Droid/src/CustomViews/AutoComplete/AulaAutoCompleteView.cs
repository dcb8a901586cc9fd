/*
 * A composite search field that inflates a layout holding an autocomplete text box, a search icon,
 * a progress bar and a close layout. Setup connects an adapter and a data provider into a search
 * closure, and PerformSearch runs that closure through a single-task manager in three stages: show
 * the spinner, fetch and replace the adapter data, then show the dropdown. Typing, the keyboard
 * search action and the search icon all lead to PerformSearch. A row or section click clears the
 * text and sets a one-shot flag that swallows the search the clearing would trigger. Validation
 * results swap the background shape, and a small listener reports only real focus changes.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.Droid.CustomViews.AutoComplete.Abstracts;
using TellaRa.Droid.Interface;
using TellaRa.Droid.Utils;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Plugins.TaskManagers;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels;
using I18NPortable;
using Java.Lang;
using View = Android.Views.View;

namespace TellaRa.Droid.CustomViews.AutoComplete
{
    public class AulaAutoCompleteView : FrameLayout, IControlWithValidation, IHintable
    {
        private LinearLayout _containerView;
        /// <summary>
        /// Every search started by the closure from Setup passes through this manager's RunTask,
        /// built with a 500 ms span.
        /// </summary>
        private readonly SingleTaskExecutionManager _singleTaskExecutionManager = new SingleTaskExecutionManager(TimeSpan.FromMilliseconds(500));

        /// <summary>
        /// Used as the group name of the free-text entry placed at the top of results; the
        /// write-only property below replaces it.
        /// </summary>
        private string _freeTextHeaderStr = "FREE_TEXT_HEADER".Translate();
        public string FreeTextHeaderStr { set => _freeTextHeaderStr = value; }

        /// <summary>
        /// Assigned only in Setup; until then PerformSearch returns without doing anything.
        /// </summary>
        protected Func<Task> _searchAction;

        protected BaseAdapter AulaAutoCompleteAdapter;
        public ExtendAutoCompleteTextView AutoCompleteTextField;
        private ProgressBar _progressBar;
        private ImageView _searchImageView;

        public bool IsTypeAhead { get; set; } = true;

        /// <summary>
        /// No attributes here, so _autoLabelingUtils stays null and OnAttachedToWindow skips it
        /// through the null-conditional call.
        /// </summary>
        public AulaAutoCompleteView(Context context) : base(context)
        {
            Init(null);
        }

        public AulaAutoCompleteView(Context context, IAttributeSet attrs) : base(context,
            attrs)
        {
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init(attrs);
        }

        public AulaAutoCompleteView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init(attrs);
        }

        /// <summary>
        /// Runs no Init, so the child view fields stay unassigned on this path.
        /// </summary>
        protected AulaAutoCompleteView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        private bool _isAutoLabelOn;
        private bool _isAutoHintOn;
        private bool _isAutoContentDescriptionOn;
        private AutoLabelingUtils _autoLabelingUtils;

        public string Hint
        {
            get => AutoCompleteTextField.Hint;
            // The hint colour is applied again each time the hint text changes.
            set
            {
                AutoCompleteTextField.Hint = value;
                AutoCompleteTextField.SetHintTextColor(Context.Resources.GetColor(Resource.Color.hint_text_color));
            }
        }

        public int MinimumLength
        {
            get => AutoCompleteTextField.MinimumLength;
            set => AutoCompleteTextField.MinimumLength = value;
        }

        public Action<bool> OnDropdownShown;

        private bool _isDisableSearch;

        public bool IsDisableSearch
        {
            get => _isDisableSearch;
            // True detaches the adapter from the text field and makes TextChanged return early;
            // false attaches AulaAutoCompleteAdapter again, which is null before Setup.
            set
            {
                _isDisableSearch = value;
                AutoCompleteTextField.Adapter = (IListAdapter)(value ? null : AulaAutoCompleteAdapter);
                ShowRightView();
            }
        }

        /// <summary>
        /// One-shot flag: PerformSearch consumes it and skips exactly one search.
        /// </summary>
        protected bool ShouldNotMakeNextSearch;

        public bool AllowFreeText { get; set; } = false;

        public void SetAutoCompleteVerticalOffset(int dp)
        {
            // The value is in dp and converted to pixels; Init sets 5 dp.
            AutoCompleteTextField.DropDownVerticalOffset = Utils.MeasureUnitUtils.ConvertDpToPixels(dp);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            _autoLabelingUtils?.OnAttachedToWindow(Parent, Resource.Id.autoCompleteEditText);
        }

        private void Init(IAttributeSet attrs)
        {
            // Only the dropDownAnchor attribute is read, at index 0 of the styled array.
            TypedArray a = null;
            if (attrs != null)
            {
                int[] attribute = { Resource.Attribute.dropDownAnchor };
                a = Context.ObtainStyledAttributes(attrs, attribute);
            }

            var autoCompleteLayout = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.AulaAutoComplete, this);
            AutoCompleteTextField = FindViewById<ExtendAutoCompleteTextView>(Resource.Id.autoCompleteEditText);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            _progressBar.Visibility = ViewStates.Gone;

            _searchImageView = FindViewById<ImageView>(Resource.Id.searchImageView);
            _searchImageView.Click  += (sender, args) =>
            {
                PerformSearch();
            };
            _closeLayout = FindViewById<FrameLayout>(Resource.Id.closeLayout);

            AutoCompleteTextField.Threshold = 0;
            AutoCompleteTextField.TextChanged += AutoCompleteTextFieldOnTextChanged;
            AutoCompleteTextField.EditorAction += AutoCompleteTextFieldOnEditorAction;
            AutoCompleteTextField.FocusChange += OnFocusChanged;

            // A missing attribute gives -1, and 0 is treated the same, so either case anchors the
            // dropdown to the inflated container under a newly generated id.
            int anchor = a?.GetInt(0, -1) ?? -1;
            if (anchor != -1 && anchor != 0)
            {
                AutoCompleteTextField.DropDownAnchor = anchor;
            }
            else
            {
                // _containerView is assigned only in this branch, and SetPaddingOnContainer uses
                // it.
                _containerView = FindViewById<LinearLayout>(Resource.Id.autoCompleteContainerView);
                _containerView.Id = GenerateViewId();
                AutoCompleteTextField.DropDownAnchor = _containerView.Id;
            }

            SetAutoCompleteVerticalOffset(5);
            AutoCompleteTextField.SetHintTextColor(Context.Resources.GetColor(Resource.Color.hint_text_color));

            ImportantForAccessibility = ImportantForAccessibility.Yes;
        }

        /// <summary>
        /// The arguments are dp values, each converted to pixels before padding is applied.
        /// </summary>
        public void SetPaddingOnContainer(int left, int top, int right, int bottom)
        {
            var leftPx = Utils.MeasureUnitUtils.ConvertDpToPixels(left);
            var topPx = Utils.MeasureUnitUtils.ConvertDpToPixels(top);
            var rightPx = Utils.MeasureUnitUtils.ConvertDpToPixels(right);
            var bottomPx = Utils.MeasureUnitUtils.ConvertDpToPixels(bottom);

            _containerView.SetPadding(leftPx, topPx, rightPx, bottomPx);
        }

        private void OnFocusChanged(object sender, FocusChangeEventArgs e)
        {
            // Clearing the text on blur fires TextChanged, which can run a search for the empty
            // text.
            if (!e.HasFocus)
            {
                AutoCompleteTextField.Text = string.Empty;
            }
        }

        private void AutoCompleteTextFieldOnEditorAction(object sender,
            TextView.EditorActionEventArgs editorActionEventArgs)
        {
            // Only the Search action runs a search, but the keyboard is hidden for any editor
            // action.
            if (editorActionEventArgs.ActionId == ImeAction.Search)
            {
                PerformSearch();
            }

            AndroidKeyboardUtils.HideKeyboard(Context, this);
        }

        private void AutoCompleteTextFieldOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // The disabled check comes before IsTyping is set, so a disabled field never marks
            // itself as typing.
            if (IsDisableSearch)
                return;

            if (!IsTyping)
            {
                IsTyping = true;
            }

            // IsPerformingCompletion covers text the widget writes itself from a chosen
            // suggestion; with type-ahead off, only the icon or the keyboard search action starts
            // a search.
            if (AutoCompleteTextField.IsPerformingCompletion || !IsTypeAhead)
            {
                return;
            }

            PerformSearch();
        }

        public void Setup<TData>(AutoCompleteDataProviderDelegate<TData> dataProvider,
            BaseAulaAutoCompleteAdapter<TData> adapter, Func<IEnumerable<TData>> selectedDataFunc,
            Action<IndexPath, TData> onRowSelected = null, Action<int, IAutoCompleteGroupData<TData>> onSectionSelectedEvent = null, Func<string, TData> generateFreeTextModelFunc = null)
        {
            AulaAutoCompleteAdapter = adapter;
            adapter.SelectedDataFunc = selectedDataFunc;

            // Clearing the text below fires TextChanged; with type-ahead on, the flag set first
            // makes that PerformSearch return once. With type-ahead off the flag stays false,
            // because TextChanged already returns early.
            adapter.OnRowClicked += (indexPath, data) =>
            {
                ShouldNotMakeNextSearch = IsTypeAhead;
                AutoCompleteTextField.Text = string.Empty;
                AutoCompleteTextField.DismissDropDown();
                OnDropdownShown?.Invoke(false);

                onRowSelected?.Invoke(indexPath, data);
            };

            adapter.OnSectionClicked += (section, data) =>
            {
                ShouldNotMakeNextSearch = IsTypeAhead;
                AutoCompleteTextField.Text = string.Empty;
                AutoCompleteTextField.DismissDropDown();
                OnDropdownShown?.Invoke(false);

                onSectionSelectedEvent?.Invoke(section, data);
            };

            AutoCompleteTextField.Adapter = adapter;
            
            _searchAction = async () => 
            {
                // The text is captured once here, so all three stages work on the same query even
                // if the field changes meanwhile.
                var text = AutoCompleteTextField.Text;

                // Example: MinimumLength 3 and text "ab" empties the adapter and returns without
                // calling the data provider or showing the spinner.
                if (text.Length < this.MinimumLength)
                {
                    //Make adapter empty
                    adapter.Data.Clear();
                    AulaAutoCompleteAdapter.NotifyDataSetChanged();
                    return;
                }

                // The first stage only posts StartLoading to the main thread, which shows the
                // spinner and hides the search icon.
                async Task LoadData(CancellationToken ctoken)
                {
                    ThreadingUtils.ExecuteOnMainThread(StartLoading);
                }

                async Task GetDataAsync(CancellationToken ctoken)
                {
                    // Example: text "abc" with AllowFreeText on and a generator given puts a group
                    // named by the free-text header at index 0. That group holds the single item
                    // generated from "abc" and comes before the provider's groups.
                    var result = (await dataProvider(text, ctoken)).ToList();
                    if (!string.IsNullOrEmpty(text) && AllowFreeText && generateFreeTextModelFunc != null)
                    {
                        result.Insert(0, new AutoCompleteGroupData<TData>
                        {
                            Data = new List<TData>(new[] { generateFreeTextModelFunc(text) }),
                            Name = _freeTextHeaderStr
                        });
                    }

                    // Adapter data is replaced and the adapter notified together on the main thread.
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        adapter.Data.Clear();
                        adapter.Data.AddRange(result);
                        AulaAutoCompleteAdapter.NotifyDataSetChanged();
                    });
                }
                
                // The last stage clears IsTyping, refreshes the list, opens the dropdown and hides
                // the spinner, all on the main thread.
                async Task ShowDataAsync(CancellationToken ctoken)
                {
                    ThreadingUtils.ExecuteOnMainThread(() =>
                    {
                        IsTyping = false;
                        AulaAutoCompleteAdapter.NotifyDataSetChanged();
                        ExecuteShowDropdown();
                        StopLoading();
                    });
                }

                // The stages are handed over in load, fetch, show order; what happens when a new
                // search arrives during a running one is decided by the manager.
                _singleTaskExecutionManager.RunTask(LoadData, GetDataAsync, ShowDataAsync);
            };
            // Sets the icon's starting visibility from IsDisableSearch.
            ShowRightView();
        }

        public bool IsTyping { get; set; }

        void StartLoading()
        {
            _progressBar.Visibility = ViewStates.Visible;
            _searchImageView.Visibility = ViewStates.Gone;
        }

        void StopLoading()
        {
            _progressBar.Visibility = ViewStates.Gone;
            _searchImageView.Visibility = GetDefaultRightViewStates();
        }

        protected void ShowRightView()
        {
            _progressBar.Visibility = ViewStates.Gone;
            _searchImageView.Visibility = GetDefaultRightViewStates();
        }

        protected ViewStates GetDefaultRightViewStates()
        {
            // The icon is hidden while search is disabled and shown otherwise; StopLoading and
            // ShowRightView both rely on this.
            if (IsDisableSearch)
            {
                return ViewStates.Gone;
            }
            return ViewStates.Visible;
        }

        protected void HideRightView()
        {
            _progressBar.Visibility = ViewStates.Gone;
            _searchImageView.Visibility = ViewStates.Gone;
        }

        protected void ShowCloseView() {
            _closeLayout.Visibility = ViewStates.Visible;
        }


        protected void HideCloseView() {
            _closeLayout.Visibility = ViewStates.Gone;
        }

        FrameLayout _closeLayout;

        public async void PerformSearch()
        {
            // The flag set by a row or section click is consumed here, so only the next call is
            // skipped.
            if (ShouldNotMakeNextSearch)
            {
                ShouldNotMakeNextSearch = false;
                return;
            }

            if (_searchAction == null)
                return;

            await _searchAction();
        }

        public void ExecuteShowDropdown()
        {
            // With TalkBack on, the dropdown gets a fixed height of 300 pixels; otherwise it wraps
            // its content.
            var height = TellaRa.Droid.Utils.AccessibilityUtils.IsTalkBackOn(Context)
                ? 300
                : ViewGroup.LayoutParams.WrapContent;
            AutoCompleteTextField.DropDownHeight = height;
            AutoCompleteTextField.ShowDropDown();
            OnDropdownShown?.Invoke(true);
        }

        public void DisableAutoComplete(bool disable)
        {
            // Only the inner field's enabled state changes; unlike Enabled, no colours or icon
            // visibility are touched.
            AutoCompleteTextField.Enabled = !disable;
        }

        private IControlWithValidation _additionalValidationLayout;

        public override bool Enabled
        {
            // The getter reads the inner field, so calling DisableAutoComplete alone also changes
            // what this returns.
            get => AutoCompleteTextField.Enabled;
            set
            {
                base.Enabled = value;
                if (value)
                {
                    this.SetBackgroundColor(Color.White);
                    AutoCompleteTextField.SetBackgroundColor(Color.White);
                    AutoCompleteTextField.Enabled = value;
                    AutoCompleteTextField.SetTextColor(Context.Resources.GetColor(Resource.Color.aula_black, Context.Theme));
                    this.Clickable = value;
                    _searchImageView.Visibility = ViewStates.Visible;
                }
                else
                {
                    this.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.aula_light_gray)));
                    AutoCompleteTextField.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, Resource.Color.aula_light_gray)));
                    AutoCompleteTextField.Enabled = value;
                    // The disabled text colour is derived from the normal black through
                    // ColorUtils.
                    AutoCompleteTextField.SetTextColor(Utils.ColorUtils.GetColorInDisabledMode(Context.Resources.GetColor(Resource.Color.aula_black, Context.Theme)));
                    this.Clickable = value;
                    _searchImageView.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// The given control receives the same validation results after this view updates its own
        /// background.
        /// </summary>
        public void SetupValidation(IControlWithValidation layout)
        {
            _additionalValidationLayout = layout;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            try
            {
                // Any result means failure and sets the error shape; an empty array restores the
                // initial shape.
                if (result.Any())
                {
                    this.SetBackgroundResource(Resource.Drawable.project_text_field_error_shape);
                }
                else
                {
                    this.SetBackgroundResource(Resource.Drawable.project_text_field_initial_shape);
                }

                _additionalValidationLayout?.IsValid(result);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    /// <summary>
    /// Passes focus events to the two callbacks, but only when the focus state differs from the
    /// last one seen.
    /// </summary>
    public class FocusChangeListener : Java.Lang.Object, View.IOnFocusChangeListener
    {
        public Action OnViewHasFocus;
        public Action OnViewLoseFocus;

        /// <summary>
        /// Null at first, so the first event always fires a callback whichever value it carries.
        /// </summary>
        bool? _lastFocus = null;

        public void OnFocusChange(View v, bool hasFocus)
        {
            // A repeated event with the same focus value is dropped without calling either action.
            if (_lastFocus == hasFocus)
                return;

            if (!hasFocus)
            {
                OnViewLoseFocus?.Invoke();
            }
            else
            {
                OnViewHasFocus?.Invoke();
            }

            _lastFocus = hasFocus;
        }
    }
}
