/*
 * Shows the current selection as a list under a search field that cannot be typed into; tapping
 * the control opens a selection page activity, and the picks come back through the view model's
 * OnPickingFinished handler. SetupControl must run before the selection, deletion and Disabled
 * members are used, because it stores the model and creates the result adapter. The model's
 * OriginalSelectedData backs the result list. Each deletion or successful pick changes that list,
 * refreshes the adapter, awaits OnSelectionResultChanged and then recomputes whether the clear-all
 * button shows. Validation results swap the background drawable and are passed on to an optional
 * second control.
 */
namespace TellaRa.Droid.CustomViews.AutoCompleteControl
{
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Threading.Tasks;

    using CommonServiceLocator;

    using AndroidX.RecyclerView.Widget;

    using I18NPortable;

    using TellaRa.CustomViews.AutoCompleteControl;
    using TellaRa.Droid.CustomViews.AutoComplete;
    using TellaRa.Droid.CustomViews.AutoCompleteSelectionList;
    using TellaRa.Droid.CustomViews.AutoCompleteControl.ResultTable;
    using TellaRa.Droid.CustomViews.AutoCompleteControl.SelectionPage;
    using TellaRa.Droid.Interface;
    using TellaRa.Droid.Utils;
    using TellaRa.Models.Common;
    using TellaRa.Utils.ValidationPattern.Models;
    using TellaRa.Plugins.ControlValidationManager;
    using TellaRa.Services.CrossPlatform;
    using TellaRa.ViewModels;

    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using System;
    using System.ComponentModel;
    using TellaRa.Interfaces;
    using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;

    [DesignTimeVisible(true)]
    public class AutoCompleteControlEditor : FrameLayout, IControlWithValidation, IHintable
    {
        /// <summary>
        /// Expression-bodied, so the text is translated again on each access and follows the
        /// language active at that moment.
        /// </summary>
        private static string ClearAllRecipientsButtonAccessibilityLabel =>
            "CLEAR_ALL_RECIPIENTS_BUTTON_ACCESSIBILITY_LABEL".Translate();

        private static string ClearAllRecipientsWarningText =>
            "CLEAR_ALL_RECIPIENTS_AUTOCOMPLETE_EDITOR_WARNING".Translate();

        private ImageView _searchImageView;
        private ImageView _clearAllButton;
        private FrameLayout _autoCompleteLayout;
        private EditText _autoCompleteTextField;

        private AutoCompleteControlResultTableDelegate _tableResultDelegate;
        private RecyclerView _resultRecyclerView;
        private AutoCompleteControlSelectionPageViewModel _dataModel;
        private AutoCompleteControlSelectionPageDelegate _delegate;
        private AutoCompleteControlResultAdapter _resultAdapter;
        private IControlWithValidation _additionalValidationLayout;
        private readonly AutoLabelingUtils _autoLabelingUtils;

        /// <summary>
        /// When false, UpdateClearAllButtonVisibility returns early, so only the ClearAllEnabled
        /// setter changes the button's visibility.
        /// </summary>
        private bool _clearAllEnable = true;

        /// <summary>
        /// Awaited after each deletion and after each successful pick, with the selection as it is
        /// after that change.
        /// </summary>
        public Func<IEnumerable<IControlWithText>, Task> OnSelectionResultChanged;
        public EventHandler OnClearSelectionList;

        /// <summary>
        /// Wraps the opening of the selection page in OnControlClicked.
        /// </summary>
        private HandlingStressClickHelper _stressClickHelper = new();

        public AutoCompleteControlEditor(Context context) : base(context)
        {
            Init();
        }

        public AutoCompleteControlEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // The context-only constructor never creates _autoLabelingUtils, so OnAttachedToWindow
            // skips labeling for a view built that way.
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        public AutoCompleteControlEditor(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        public AutoCompleteControlEditor(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object; Init is not called,
        /// so the child view fields stay unset.
        /// </summary>
        protected AutoCompleteControlEditor(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The getter reports the text field's state; the setter also touches _resultAdapter, so it
        /// needs SetupControl to have run first.
        /// </summary>
        public bool Disabled
        {
            get
            {
                return !_autoCompleteTextField.Enabled;
            }
            set
            {
                var backgroundColor = value ? new Color(Context.GetColor(Resource.Color.gray)) : Color.White;
                // Enabling resets the drawable to the normal background; disabling leaves the
                // drawable as it is and only greys the inner layout.
                if (!value)
                {
                    SetBackground(false);
                }
                _autoCompleteLayout.SetBackgroundColor(backgroundColor);
                _autoCompleteTextField.Enabled = !value;
                this.Enabled = !value;
                // Rebinding after changing AllowToDelete lets every visible row pick up the new
                // delete permission.
                _resultAdapter.AllowToDelete = !value;
                _resultAdapter.NotifyDataSetChanged();
            }
        }

        public string Hint
        {
            get => _autoCompleteTextField.Hint;
            set
            {
                _autoCompleteTextField.Hint = value;
                // The hint is copied to the content description so screen readers announce the
                // control by it.
                this.ContentDescription = value;
                if (Context?.ApplicationContext != null)
                {
                    _autoCompleteTextField.SetHintTextColor(Context.ApplicationContext.Resources.GetColor(Resource.Color.text_secondary));
                }
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // The helper exists only when the view was built with attributes, so the
            // null-conditional call skips labeling otherwise.
            _autoLabelingUtils?.OnAttachedToWindow(Parent, Resource.Id.autoCompleteTextField);
        }

        public void SetupControl(AutoCompleteControlSelectionPageViewModel dataModel,
            AutoCompleteControlSelectionPageDelegate @delegate,
            RecyclerView resultRecyclerView,
            AutoCompleteControlResultTableDelegate tableResultDelegate = null)
        {
            // When the caller passes no table delegate, a default one is built from this view's
            // Context.
            _tableResultDelegate = tableResultDelegate is not null ? tableResultDelegate : new AutoCompleteControlResultTableDelegate(Context);
            _resultRecyclerView = resultRecyclerView;
            _dataModel = dataModel;
            _delegate = @delegate;

            _dataModel.OnPickingFinished += OnPickingFinished;

            _resultAdapter = new AutoCompleteControlResultAdapter(dataModel, _tableResultDelegate);
            // Removing the handler before adding it keeps OnItemDeleted attached once to this
            // adapter.
            _resultAdapter.OnItemDeleteBtnClicked -= OnItemDeleted;
            _resultAdapter.OnItemDeleteBtnClicked += OnItemDeleted;

            _resultRecyclerView.AddItemDecoration(new AulaAutoCompleteRecyclerViewItemMarginDecoration());

            // A layout manager the caller already set on the RecyclerView is kept; otherwise the
            // list becomes a vertical linear one.
            if (_resultRecyclerView.GetLayoutManager() is null)
            {
                var layoutManager = new OutOfBoundCatchingLinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
                _resultRecyclerView.SetLayoutManager(layoutManager);
            }

            resultRecyclerView.SetAdapter(_resultAdapter);
            SetBackgroundResource(Resource.Drawable.editor_background_normarl);
        }

        public void SetSelectedData(IEnumerable<IControlWithText> selectedData)
        {
            // Replaces the model's selection from the given source and then redraws the rows.
            _dataModel.SetDataFromOriginalSource(selectedData);
            _resultAdapter.NotifyDataSetChanged();
            UpdateClearAllButtonVisibility();

            // An empty list is taken out of focus navigation. ScreenReaderFocusable exists only
            // from API 28, so API 27 (O_MR1) and below fall back to Focusable alone.
            if (_resultAdapter.ItemCount == 0)
            {
                _resultRecyclerView.Focusable = false;
                if ((int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.OMr1)
                {
                    _resultRecyclerView.Focusable = false;
                }
                else
                {
                    _resultRecyclerView.ScreenReaderFocusable = false;
                }
            }
        }

        public void UpdateAdapter()
        {
            _resultAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns a copy, so a caller changing the returned list does not change the model's
        /// selection.
        /// </summary>
        public List<IControlWithText> GetSelectedData() => _dataModel.OriginalSelectedData.ToList();

        public bool ClearAllEnabled
        {
            get => _clearAllEnable;
            set
            {
                _clearAllEnable = value;
                _clearAllButton.SetVisibility(value);
            }
        }

        /// <summary>
        /// Shows a yes/cancel dialog. Only a yes answer clears focus, hides the button and raises
        /// OnClearSelectionList; the selection itself is left to that event's subscribers.
        /// </summary>
        private async void OnCloseImageTapped(object sender, EventArgs e)
        {
            if (await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                .Show(new ConfirmBoxTexts
                {
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    OKBtnTxt = ConfirmBoxTexts.GenericYesBtnTitle,
                    Description = ClearAllRecipientsWarningText
                }))
            {
                ResetSearchEditor();
                OnClearSelectionList.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Called if user confirmed warning for removing all recipients. 
        /// </summary>
        private void ResetSearchEditor()
        {
            ClearFocus();
            _clearAllButton.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// If any selected item is a RecipientViewModel, the button shows only when at least one
        /// item is a removable recipient or a RecipientRoleGroupingViewModel. Example: two
        /// recipients with Removable false hide it, and adding one role grouping shows it again.
        /// Without recipients, any non-empty selection shows it.
        /// </summary>
        private void UpdateClearAllButtonVisibility()
        {
            if (!ClearAllEnabled)
            {
                return;
            }
            if (_dataModel.OriginalSelectedData.Any(data => data is RecipientViewModel))
            {
                var onlyCanDelete = _dataModel.OriginalSelectedData.Where(data =>
                {
                    var recipient = (data as RecipientViewModel);
                    return recipient != null ? recipient.Removable : data is RecipientRoleGroupingViewModel;
                });
                _clearAllButton.SetVisibility(onlyCanDelete.Any());
            }
            else
            {
                _clearAllButton.SetVisibility(ClearAllEnabled && _dataModel.OriginalSelectedData?.Count != 0);
            }
        }

        private async void OnItemDeleted(IControlWithText obj)
        {
            // Items no longer in the selection are ignored, so a second tap on the same delete
            // button does nothing.
            var index = _dataModel.OriginalSelectedData.IndexOf(obj);
            if (index < 0)
            {
                return;
            }
            _dataModel.OriginalSelectedData.RemoveAt(index);
            // Notifying a single removal at the found index lets the list update that row alone
            // instead of rebinding every row.
            _resultAdapter.NotifyItemRemoved(index);

            if (OnSelectionResultChanged != null)
            {
                // The callback gets an array snapshot, so later changes to the model's list do not
                // reach it.
                await OnSelectionResultChanged?.Invoke(_dataModel.OriginalSelectedData.ToArray());
            }

            UpdateClearAllButtonVisibility();
        }


        /// <summary>
        /// Runs when the selection page finishes. The picks are bound into the model, and only on
        /// success are the rows refreshed, the callback awaited and the button updated; the result
        /// goes back to the caller of the model event.
        /// </summary>
        private async Task<bool> OnPickingFinished(IEnumerable<IControlWithText> selectedData)
        {
            var success = await _dataModel.StartBindingDataFromSelection(selectedData);
            if (success)
            {
                _resultAdapter.NotifyDataSetChanged();

                if (OnSelectionResultChanged != null)
                {
                    await OnSelectionResultChanged?.Invoke(selectedData);
                }
                UpdateClearAllButtonVisibility();
            }
            return success;
        }

        private void Init()
        {
            // Inflating with attachToRoot true makes the layout's views children of this
            // FrameLayout, so the FindViewById calls below find them.
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.auto_complete_control_editor, this, true);

            _autoCompleteLayout = this.FindViewById<FrameLayout>(Resource.Id.autoCompleteLayout);
            _autoCompleteTextField = this.FindViewById<EditText>(Resource.Id.autoCompleteTextField);
            _searchImageView = this.FindViewById<ImageView>(Resource.Id.searchImageView);
            _searchImageView.ImageTintList = Android.Content.Res.ColorStateList.ValueOf(Context.Resources.GetColor(Resource.Color.text_tertiary));

            _autoCompleteTextField.SetHintTextColor(Context.Resources.GetColor(Resource.Color.text_secondary));

            _clearAllButton = this.FindViewById<ImageView>(Resource.Id.clearAllButton);
            _clearAllButton.Click += OnCloseImageTapped;
            _clearAllButton.ContentDescription = ClearAllRecipientsButtonAccessibilityLabel;

            // Manually handling onclick event
            this.Click += OnControlClicked;
            // Have to set onclick event on control container and its text field for it to work even on disabled state
            _autoCompleteTextField.Click += OnControlClicked;

            // The field cannot take focus, so tapping it raises Click instead of starting text
            // entry; selection is done on the separate page.
            _autoCompleteTextField.Focusable = false;
        }

        private void OnControlClicked(object sender, System.EventArgs e)
        {
            _stressClickHelper.Run(() =>
            {
                // Clears the previous search results and hands the page a copy of the confirmed
                // selection, so the page works on its own list rather than on
                // OriginalSelectedData.
                _dataModel.Data?.Clear();
                _dataModel.SelectedData = _dataModel.OriginalSelectedData.ToList();
                Context.StartActivity(AutoCompleteControlSelectionPageActivity.NewIntent(Context, _dataModel, _delegate));
            });
        }

        public void SetupValidation(IControlWithValidation layout)
        {
            _additionalValidationLayout = layout;
        }

        /// <summary>
        /// Any validation result marks the control invalid, and an empty array restores the normal
        /// background. A view that is already disposed is ignored instead of throwing.
        /// </summary>
        public void IsValid(ValidationPropertyResult[] result)
        {
            try
            {
                SetBackground(result.Any());
                _additionalValidationLayout?.IsValid(result);
            }
            catch (System.ObjectDisposedException)
            {
            }
        }

        private void SetBackground(bool isNotValid)
        {
            SetBackgroundResource(isNotValid ? Resource.Drawable.editor_background_invalid : Resource.Drawable.editor_background_normarl);
        }

        /// <summary>
        /// Only the result list is hidden; the selection data is unchanged.
        /// </summary>
        public void HideRecipientList(bool shouldHide)
        {
            _resultRecyclerView.Visibility = shouldHide ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
