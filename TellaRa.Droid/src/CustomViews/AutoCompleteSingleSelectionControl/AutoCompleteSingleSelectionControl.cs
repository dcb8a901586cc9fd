/*
 * Turns the autocomplete view into a single-choice picker, where a search result or, when free
 * text is allowed, typed text becomes the one SelectedValue. Every set of SelectedValue writes its
 * text into the field, locks or unlocks typing, swaps the clear button with the right-side view,
 * closes the dropdown and raises OnSelectionChanged. When focus leaves the field, typed free text
 * is either committed through a caller-supplied converter or the field is restored to the current
 * selection. SetupSelectionList must be called to wire the data provider, adapter and converter,
 * and the helper class offers ready setups for resource and recipient data.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using TellaRa.Droid.CustomViews.AutoComplete;
using TellaRa.Droid.CustomViews.AutoComplete.Abstracts;
using TellaRa.Droid.CustomViews.AutoCompleteSelectionList;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Calendar.Resource;
using System.Collections.Generic;
using TellaRa.CustomViews.AutoComplete.Models;
using TellaRa.CustomViews.AutoCompleteControl;

namespace TellaRa.Droid.CustomViews.AutoCompleteSingleSelectionControl
{
    public class AutoCompleteSingleSelectionControl : AulaAutoCompleteView
    {
        /// <summary>
        /// Clear button container; SetTextFieldResult shows it when a value is selected and hides
        /// it otherwise.
        /// </summary>
        FrameLayout _closeImageView;

        public AutoCompleteSingleSelectionControl(Context context) : base(context)
        {
            InitControl();
        }

        public AutoCompleteSingleSelectionControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitControl();
        }

        public AutoCompleteSingleSelectionControl(Context context, IAttributeSet attrs, int defStyleAttr) : base(
            context, attrs, defStyleAttr)
        {
            InitControl();
        }

        void InitControl()
        {
            // Focus changes drive a search when the field is entered and the commit-or-restore
            // step when it is left.
            AutoCompleteTextField.OnFocusChangeListener = new FocusChangeListener
            {
                OnViewHasFocus = OnTextFieldHasFocus,
                OnViewLoseFocus = OnTextFieldLoseFocus
            };

            if (AllowFreeText)
                HideRightView();

            _closeImageView = FindViewById<FrameLayout>(Resource.Id.CloseImage_View);
            _closeImageView.ContentDescription = AutoCompleteControlSelectionPageViewModel.DeleteAccessbilityText;
            // The clear button starts hidden because nothing is selected yet.
            HideCloseView();

            _closeImageView.Click += OnCloseButtonClicked;

            SetBackgroundResource(Resource.Drawable.AutoSuggestText_background);
        }

        /// <summary>
        /// With free text, an empty field clears the selection, and text that differs from the
        /// current value's ToString becomes a new value. Without free text, the field is reset to
        /// the selected value and any unmatched typing is discarded.
        /// </summary>
        void OnTextFieldLoseFocus()
        {
            if (AllowFreeText)
            {
                if (string.IsNullOrEmpty(AutoCompleteTextField.Text))
                {
                    SelectedValue = null;
                    return;
                }

                // Example: the selection shows "Room A" and the user typed "Room B". The texts
                // differ, so the converter builds a value from "Room B". If SetupSelectionList got
                // no converter, nothing happens and the typed text stays.
                if (SelectedValue == null || SelectedValue.ToString() != AutoCompleteTextField.Text)
                {
                    _generateFreeTextModelAct?.Invoke(AutoCompleteTextField.Text);
                }
            }
            else
                SetTextFieldResult();
        }

        /// <summary>
        /// Results reopen on focus only when the field already holds at least MinimumLength
        /// characters; with MinimumLength 2, "ab" searches and "a" does not.
        /// </summary>
        void OnTextFieldHasFocus()
        {
            if (AutoCompleteTextField.Text != null && AutoCompleteTextField.Text.Length >= MinimumLength)
                PerformSearch();
        }

        /// <summary>
        /// Setting true hides and disables the button; setting false shows and enables it.
        /// </summary>
        public bool DisableClearButton
        {
            // The getter reflects Enabled, not Visibility, which SetTextFieldResult also changes.
            get => !_closeImageView.Enabled;
            set
            {
                if (value)
                {
                    _closeImageView.Enabled = !value;
                    _closeImageView.Visibility = ViewStates.Gone;
                    return;
                }

                _closeImageView.Enabled = !value;
                _closeImageView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Clearing the selection empties the field and unlocks typing through SetTextFieldResult.
        /// The field then takes focus and the soft keyboard is forced open for a new search.
        /// </summary>
        void OnCloseButtonClicked(object sender, EventArgs e)
        {
            SelectedValue = null;
            AutoCompleteTextField.RequestFocus();
            var inputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
        }

        /// <summary>
        /// Runtime wrapper constructor; it skips InitControl, so no listeners or views are set up
        /// on this path.
        /// </summary>
        protected AutoCompleteSingleSelectionControl(IntPtr javaReference, JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        /// <summary>
        /// Raised after every assignment to SelectedValue, including null or the same value again.
        /// </summary>
        public EventHandler OnSelectionChanged;
        /// <summary>
        /// Set in SetupSelectionList; while it is null, typed free text never turns into a value.
        /// </summary>
        Action<string> _generateFreeTextModelAct;

        /// <summary>
        /// Forces the adapter into single selection and hands the base Setup the provider, the
        /// adapter, a selection reader and a row handler bound to TData. Calling this again with a
        /// null converter keeps the earlier wrapper.
        /// </summary>
        public void SetupSelectionList<TData>(AutoCompleteDataProviderDelegate<TData> dataProvider,
            BaseAulaAutoCompleteAdapter<TData> adapter, Func<string, TData> generateFreeTextModelFunc = null)
        {
            if (generateFreeTextModelFunc != null)
                _generateFreeTextModelAct = text =>
                {
                    SelectedValue = generateFreeTextModelFunc(text);
                };

            adapter.SingleSelection = true;
            Setup(dataProvider, adapter, this.GetSelected<TData>, this.OnSearchRowSelected<TData>, null, generateFreeTextModelFunc);
        }

        /// <summary>
        /// Reports the selection as zero or one items; the cast throws InvalidCastException if
        /// SelectedValue holds something that is not a TData.
        /// </summary>
        IEnumerable<TData> GetSelected<TData>()
        {
            if (SelectedValue == null)
                return new TData[0];
            return new[] { (TData)SelectedValue };
        }

        /// <summary>
        /// Storing the row fills the field. Clearing focus then runs OnTextFieldLoseFocus: with
        /// free text the texts now match, so no converter runs; otherwise the field is rewritten
        /// from the same value.
        /// </summary>
        void OnSearchRowSelected<TData>(IndexPath path, TData obj)
        {
            SelectedValue = obj;
            AutoCompleteTextField.ClearFocus();
        }

        /// <summary>
        /// Backing store; writing it directly skips the field update and the event.
        /// </summary>
        object _selectedValue { get; set; }

        public object SelectedValue
        {
            get => _selectedValue;
            // The field is refreshed before OnSelectionChanged fires, so handlers see the updated
            // text.
            set
            {
                _selectedValue = value;
                SetTextFieldResult();
                OnSelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void SetTextFieldResult()
        {
            // The flag is set before the text is replaced, so the base view already sees it when
            // this programmatic change arrives.
            ShouldNotMakeNextSearch = true;
            AutoCompleteTextField.Text = SelectedValue?.ToString() ?? string.Empty;
            // The spoken label gains the shown text, for example the delete label followed by " -
            // Room A"; with no selection it ends in " - ".
            _closeImageView.ContentDescription = AutoCompleteControlSelectionPageViewModel.DeleteAccessbilityText + " - " +
                                     AutoCompleteTextField.Text;
            // With no selection, the field is editable with sentence capitalisation, the clear
            // button hides and the right-side view returns. With a selection, typing is blocked
            // with InputTypes.Null and the clear button replaces the right-side view.
            if (SelectedValue == null)
            {
                AutoCompleteTextField.Selected = false;
                AutoCompleteTextField.InputType = InputTypes.TextFlagCapSentences;

                _closeImageView.Visibility = ViewStates.Gone;
                ShowRightView();
            }
            else
            {
                AutoCompleteTextField.Selected = true;
                AutoCompleteTextField.InputType = InputTypes.Null;

                _closeImageView.Visibility = ViewStates.Visible;
                HideRightView();
            }

            AutoCompleteTextField.DismissDropDown();
            // Listeners are told the dropdown closed, so they stay in step with the dismissal
            // above.
            OnDropdownShown?.Invoke(false);
        }
    }

    public static class AutoCompleteSingleSelectionControlHelpers
    {
        /// <summary>
        /// Resource pickers always pass ResourceViewModel.ConvertFreeTextToViewModel, so typed text
        /// can become a resource value.
        /// </summary>
        public static void SetupResourceAutoCompleteSingleSelection(this AutoCompleteSingleSelectionControl autoSuggestSelectionControl, AutoCompleteDataProviderDelegate<ResourceViewModel> dataProviderDelegate)
        {
            var adapter = new AulaAutoCompleteAdapter<ResourceViewModel>(autoSuggestSelectionControl);
            autoSuggestSelectionControl.SetupSelectionList<ResourceViewModel>(dataProviderDelegate, adapter, ResourceViewModel.ConvertFreeTextToViewModel);
        }

        /// <summary>
        /// Recipient pickers build free-text values only when a converter is passed.
        /// </summary>
        public static void SetupRecipientAutoCompleteSingleSelection(
            this AutoCompleteSingleSelectionControl autoSuggestSelectionControl,
            AutoCompleteDataProviderDelegate<IControlWithText> dataProviderDelegate,
            Func<string, IControlWithText> generateFreeTextModelFunc = null)
        {
            var adapter = new AulaAutoCompleteAdapter<IControlWithText>(autoSuggestSelectionControl);
            autoSuggestSelectionControl.SetupSelectionList(dataProviderDelegate, adapter, generateFreeTextModelFunc);
        }
    }
}
