/*
 * Extends the autocomplete view with a list of chosen items shown in a separate RecyclerView,
 * whose adapter holds the selection itself. SetupSelectionList passes the base Setup callbacks
 * that read the selection and add a chosen row or a whole section, then installs the result
 * adapter and sizes the list. Insertions, deletions and resets change the adapter's SelectedData,
 * resize the list to fit its items unless KeepResultTableHeight is set, and raise
 * OnSelectionChanged. One handler of that event blocks input once MaximumItems is reached. The
 * selection is found by casting the RecyclerView's adapter, so TData in later calls must match the
 * type used at setup.
 */
namespace TellaRa.Droid.CustomViews.AutoCompleteSelectionList
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using AndroidX.RecyclerView.Widget;

    using I18NPortable;

    using TellaRa.CustomViews.AutoComplete.Models;
    using TellaRa.Droid.CustomViews.AutoComplete;
    using TellaRa.Droid.CustomViews.AutoComplete.Abstracts;
    using TellaRa.Droid.Utils;
    using TellaRa.Utils;

    using Android.Content;
    using Android.Content.Res;
    using Android.Util;
    using Android.Views;

    public class AulaAutoCompleteSelectionListTextView : AulaAutoCompleteView
    {
        /// <summary>
        /// Translated once, when the instance is created.
        /// </summary>
        private readonly string _maximumWarningString = "INPUT_MAX_ITEMS".Translate();

        private RecyclerView _resultRecyclerView;

        public EventHandler<AulaAutoCompleteChangedArgs> OnSelectionChanged;

        public EventHandler<int> OnAddNewItem;

        /// <summary>
        /// The default of int.MaxValue means the number of items is not limited.
        /// </summary>
        public int MaximumItems { get; set; } = int.MaxValue;

        public bool KeepResultTableHeight { get; set; } = false;

        /// <summary>
        /// Holds the normal hint while the maximum warning is shown, so the hint can be put back
        /// when the count drops.
        /// </summary>
        private string _previousPlaceholder;

        public AulaAutoCompleteSelectionListTextView(Context context) : base(context)
        {
            InitControl();
        }

        public AulaAutoCompleteSelectionListTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitControl();
        }

        public AulaAutoCompleteSelectionListTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitControl();
        }

        protected AulaAutoCompleteSelectionListTextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InitControl();
        }

        private void InitControl()
        {
            // Focus gain may rerun the search for the text already typed, and focus loss clears
            // the field.
            AutoCompleteTextField.OnFocusChangeListener = new FocusChangeListener()
            {
                OnViewHasFocus = OnTextFieldHasFocus,
                OnViewLoseFocus = OnTextFieldLoseFocus
            };
        }

        private void OnTextFieldHasFocus()
        {
            // The search reruns only if the current text meets MinimumLength; null text never
            // searches.
            if (AutoCompleteTextField.Text != null && AutoCompleteTextField.Text.Length >= MinimumLength)
            {
                PerformSearch();
            }
        }

        private void OnTextFieldLoseFocus()
        {
            // The flag is set before the text is emptied. Leaving the field throws away any partly
            // typed query.
            ShouldNotMakeNextSearch = true;
            AutoCompleteTextField.Text = string.Empty;
        }

        public void SetupSelectionList<TData>(AutoCompleteDataProviderDelegate<TData> dataProvider, BaseAulaAutoCompleteAdapter<TData> suggestionListAdapter, RecyclerView resultRecyclerView, BaseAulaAutoCompleteSelectionListResultAdapter<TData> resultListAdapter = null, Func<string, TData> generateFreeTextModelFunc = null)
        {
            resultListAdapter = resultListAdapter is not null ? resultListAdapter : new AulaAutoCompleteSelectionListAdapter<TData>();
            // The base view receives this class's generic methods as callbacks, so it reads and
            // adds to the result adapter's list directly.
            Setup(dataProvider, suggestionListAdapter, GetSelectedData<TData>, OnSearchRowSelected<TData>, OnSearchSectionSelected<TData>, generateFreeTextModelFunc);
            SetupResultRecyclerView(resultRecyclerView, resultListAdapter);
            CalculateSize<TData>();
            // After every insert, removal or triggered reset, the field is locked or unlocked
            // against MaximumItems.
            OnSelectionChanged += OnSelectionChangedToCalculateMaximumItems<TData>;
        }

        private void OnSelectionChangedToCalculateMaximumItems<TData>(object sender, AulaAutoCompleteChangedArgs e)
        {
            if (GetSelectedData<TData>().Count() >= MaximumItems)
            {
                // If the warning is already showing, the saved hint is kept, so repeated calls at
                // the limit do not overwrite it with the warning text.
                _previousPlaceholder = string.Equals(Hint, _maximumWarningString, StringComparison.CurrentCultureIgnoreCase)
                    ? _previousPlaceholder : AutoCompleteTextField.Hint;
                AutoCompleteTextField.Focusable = false;
                AutoCompleteTextField.Enabled = false;
                AutoCompleteTextField.Hint = _maximumWarningString;
            }
            else
            {
                // In Android, setting FocusableInTouchMode to true also makes the view focusable
                // again, which undoes the Focusable = false above.
                AutoCompleteTextField.FocusableInTouchMode = true;
                AutoCompleteTextField.Enabled = true;
                AutoCompleteTextField.Hint = _previousPlaceholder;
            }

            if (Context?.ApplicationContext != null)
            {
                AutoCompleteTextField.SetHintTextColor(Context.ApplicationContext.Resources.GetColor(Resource.Color.text_secondary));
            }
        }

        /// <summary>
        /// Adds each item in the group through the same duplicate and limit checks, then resizes
        /// once after the loop.
        /// </summary>
        private void OnSearchSectionSelected<TData>(int section, IAutoCompleteGroupData<TData> groupData)
        {
            foreach (var data in groupData.Data)
            {
                InsertDataToResult(data);
            }

            CalculateSize<TData>();
        }

        private void OnSearchRowSelected<TData>(TellaRa.ViewModels.IndexPath path, TData obj)
        {
            // The list is resized only when the item was actually added.
            if (InsertDataToResult(obj))
            {
                CalculateSize<TData>();
            }
        }

        private bool InsertDataToResult<TData>(TData obj)
        {
            var adapter = GetResultAdapter<TData>();
            // Items already selected (by Equals) and additions beyond MaximumItems are refused.
            // The false result lets callers skip resizing.
            if (adapter.SelectedData.Contains(obj) || GetSelectedData<TData>().Count() >= MaximumItems)
            {
                return false;
            }

            adapter.SelectedData.Add(obj);
            // The base view's suggestion adapter is refreshed along with the inserted row in the
            // result list.
            AulaAutoCompleteAdapter.NotifyDataSetChanged();
            adapter.NotifyItemInserted(adapter.SelectedData.IndexOf(obj));
            OnSelectionChanged?.Invoke(this, new AulaAutoCompleteChangedArgs(AutoCompleteChangedType.Insert, obj.ToSingleElementList()));
            // Because equal items were refused above, IndexOf finds the element just appended,
            // which is the last position.
            OnAddNewItem?.Invoke(this, adapter.SelectedData.IndexOf(obj));
            return true;
        }

        internal void SetRemovable<TData>(bool removable)
        {
            GetResultAdapter<TData>().Removable = removable;
        }

        /// <summary>
        /// Returns the adapter's own list, not a copy, so changes to it change the displayed
        /// selection.
        /// </summary>
        public List<TData> GetSelectedData<TData>()
        {
            var adapter = GetResultAdapter<TData>();

            return adapter.SelectedData;
        }

        public void SetSelectedData<TData>(IEnumerable<TData> selectedData, bool shouldTriggerOnSelectionChangedHandler = false)
        {
            // Copying first turns null into an empty list, and it keeps the data when the caller
            // passes the adapter's own list, which Clear would otherwise empty.
            selectedData = selectedData?.ToList() ?? new List<TData>();
            var previousSelectedData = GetSelectedData<TData>();

            previousSelectedData.Clear();
            previousSelectedData.AddRange(selectedData);
            GetResultAdapter<TData>().NotifyDataSetChanged();
            
            CalculateSize<TData>();

            if (shouldTriggerOnSelectionChangedHandler)
            {
                // Only when asked is the change reported, and then as one Reset carrying the whole
                // new selection.
                OnSelectionChanged?.Invoke(this, new AulaAutoCompleteChangedArgs(AutoCompleteChangedType.Reset, selectedData));
            }
        }

        private void SetupResultRecyclerView<TData>(RecyclerView resultRecyclerView, BaseAulaAutoCompleteSelectionListResultAdapter<TData> resultAdapter)
        {
            _resultRecyclerView = resultRecyclerView;

            _resultRecyclerView.AddItemDecoration(new AulaAutoCompleteRecyclerViewItemMarginDecoration());

            if (_resultRecyclerView.GetLayoutManager() is null)
            {
                var layoutManager = new OutOfBoundCatchingLinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
                _resultRecyclerView.SetLayoutManager(layoutManager);
            }

            // The adapter only asks for deletion; OnItemDeleted changes the list, resizes and
            // reports the removal.
            resultAdapter.OnRequestDeleteItem += OnItemDeleted;
            resultRecyclerView.SetAdapter(resultAdapter);
        }

        private void OnItemDeleted<TData>(TData obj)
        {
            var adapter = GetResultAdapter<TData>();
            var index = adapter.SelectedData.IndexOf(obj);
            adapter.SelectedData.RemoveAt(index);
            adapter.NotifyItemRemoved(index);
            CalculateSize<TData>();
            OnSelectionChanged?.Invoke(this, new AulaAutoCompleteChangedArgs(AutoCompleteChangedType.Remove, obj.ToSingleElementList()));
        }

        private BaseAulaAutoCompleteSelectionListResultAdapter<TData> GetResultAdapter<TData>()
        {
            // This cast needs SetupSelectionList to have set the adapter, with the same TData.
            return (BaseAulaAutoCompleteSelectionListResultAdapter<TData>)_resultRecyclerView.GetAdapter();
        }

        private void CalculateSize<TData>()
        {
            // With KeepResultTableHeight the list keeps the height set by its layout.
            if (KeepResultTableHeight)
            {
                return;
            }
            var layoutParams = _resultRecyclerView.LayoutParameters;
            var total = GetSelectedData<TData>().Count;
            // Each row takes CustomHeight dp (50 if unset), with 5 dp between rows, and 10 pixels
            // are added after conversion. Example: 3 rows at the default give 3×50 + 2×5 = 160 dp,
            // converted to pixels, plus 10.
            layoutParams.Height = MeasureUnitUtils.ConvertDpToPixels((total * (GetResultAdapter<TData>().CustomHeight ?? 50)) + ((total - 1) * 5)) + 10;
            _resultRecyclerView.LayoutParameters = layoutParams;
        }
    }
}
