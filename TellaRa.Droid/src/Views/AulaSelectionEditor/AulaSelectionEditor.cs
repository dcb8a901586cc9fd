/*
 * A form field that shows the current choice as read-only text with an arrow and opens the
 * selection page when tapped. A SelectionPageUtil instance holds the choices and the current
 * selection. Its callbacks route back here, so a confirmed pick goes through SetSelectedItemAsync,
 * which updates the text and accessibility description, stores the item and then raises
 * OnSelectedItemChange. OnBeforeItemSelected can reject a pick before that happens. The Enabled
 * setter drives the enabled and disabled look and whether taps open the page. IsValid recolours
 * the text for validation results and passes them on to an optional extra validation view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.Droid.Utils;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    public class AulaSelectionEditor : RelativeLayout, IControlWithValidation
    {
        public static int NoBorderBackgroundResourceId => global::Android.Resource.Color.Transparent;
        protected EditText _textView;
        protected ImageButton _arrowImgButton;
        private ViewGroup _containerLayout;

        /// <summary>
        /// Virtual and read inside Init, which runs during base construction. An override must
        /// therefore not depend on fields that a subclass constructor sets.
        /// </summary>
        protected virtual int DefaultBackgroundResourceId { get; set; } = Resource.Drawable.aula_form_text_box_with_border_normal;
        protected virtual int DisabledBackgroundResourceId { get; set;} = Resource.Drawable.aula_form_text_box_with_nonbordered_disabled;

        private IControlWithValidation _validationView;
        /// <summary>
        /// Awaited after a selection is stored, both for picks made on the selection page and when
        /// SelectedItem or SetSelectedItemAsync is called with invokeSelected true.
        /// </summary>
        public Func<ISelection, Task> OnSelectedItemChange;
        /// <summary>
        /// Consulted before a pick from the selection page is accepted. When it is null, every pick
        /// is accepted.
        /// </summary>
        public Func<ISelection, Task<bool> > OnBeforeItemSelected;
        /// <summary>
        /// When set, its result replaces the item's own Text as the displayed text and the content
        /// description.
        /// </summary>
        public Func<ISelection, string> SetCustomTextForSelectedItemHandler;

        public string PageTitle { set => selectionPageUtil.PageTitle = value; }

        public string DefaultText 
        { 
            // A null value is shown as an empty field.
            set => _textView.Text = value ?? string.Empty; 
        }

        public GravityFlags TextViewGravity 
        { 
            set => _textView.Gravity = value; 
        }

        public int ArrowImageHorizontalMargin
        {
            set
            {
                var layoutParams = _arrowImgButton.LayoutParameters as ViewGroup.MarginLayoutParams;
                // The dp value is converted to pixels and applied to both the start and end
                // margins. Assigning LayoutParameters again makes the view pick up the changed
                // margins.
                layoutParams.MarginStart = MeasureUnitUtils.ConvertDpToPixels(value);
                layoutParams.MarginEnd = MeasureUnitUtils.ConvertDpToPixels(value);
                _arrowImgButton.LayoutParameters = layoutParams;
            }
        }
        protected virtual int LayoutId => Resource.Layout.AulaSelectionEditor;
        
        private bool ShouldHaveWhiteBackground { get; set; } = false;

        public ISelection SelectedItem
        {
            get => selectionPageUtil.Selected;
            // The setter starts SetSelectedItemAsync with invokeSelected true and does not wait
            // for it, so OnSelectedItemChange fires on every assignment.
            set => SetSelectedItemAsync(value, true);
        }

        private SelectionPageUtil selectionPageUtil;

        public AulaSelectionEditor(Context context) : base(context)
        {
            Init();
        }

        public AulaSelectionEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public AulaSelectionEditor(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        protected AulaSelectionEditor(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public AulaSelectionEditor(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        /// <summary>
        /// Every constructor calls this, including the JNI handle constructor. LayoutId is virtual,
        /// so subclasses can supply their own layout before any child views are looked up.
        /// </summary>
        private void Init()
        {
            ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(LayoutId, this);

            _containerLayout = FindViewById<ViewGroup>(Resource.Id.ContainerLayout);
            _textView = FindViewById<EditText>(Resource.Id.TextView);
            _arrowImgButton = FindViewById<ImageButton>(Resource.Id.ArrowImgBtn);

            _arrowImgButton.SetMaxHeight(3 * _textView.Height / 4);
            selectionPageUtil = new SelectionPageUtil(false, Context)
            {
                OnItemSelectedFromAulaSelectionActivity = OnItemSelectedFromAulaSelectionActivity,
                OnBeforeItemSelectedFromAulaSelectionActivity = OnBeforeItemSelectedFromAulaSelectionActivity
            };

            Click += (s, e) =>
            {
                OpenSelectionPage();
            };

            this.Clickable = true;
            _textView.Clickable = true;
            // Tapping the text is forwarded to the control's own click, so it also opens the
            // selection page.
            _textView.Click += delegate (object o, EventArgs e) { this.PerformClick(); };
            _textView.LongClickable = false;
            // The text and the arrow are hidden from accessibility, so the whole control is one
            // focus target whose description is the selected text.
            _textView.ImportantForAccessibility = ImportantForAccessibility.No;
            this.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _arrowImgButton.ImportantForAccessibility = ImportantForAccessibility.No;

            // Setting Enabled goes through the override, which applies the enabled colours,
            // clickability and arrow visibility.
            Enabled = true;
            SetBackgroundResource(DefaultBackgroundResourceId);
        }

        private void OpenSelectionPage() 
        {
            // Disabled controls ignore taps, even when clicks reach this method.
            if (!Enabled)
                return;
            
            // The background setting is copied at the moment the page opens, so
            // SetSelectItemShouldHaveWhiteBackground affects the next opening only.
            selectionPageUtil.ShouldHaveWhiteBackground = ShouldHaveWhiteBackground;
            selectionPageUtil.OpenSelectionPage();
            
        }

        /// <summary>
        /// selectedItem must not be null, and the displayed text must not be null because it is
        /// lowercased. The text and description are updated and the selection is stored before the
        /// change callback runs, so the callback sees the new state.
        /// </summary>
        public async Task SetSelectedItemAsync(ISelection selectedItem, bool invokeSelected = false) 
        {
            var text = SetCustomTextForSelectedItemHandler == null ? selectedItem.Text : SetCustomTextForSelectedItemHandler.Invoke(selectedItem);

            _textView.Text = text;
            // The lowercased text becomes the content description of both the text view and the
            // control, so screen readers read the selection the same way in both places.
            _textView.ContentDescription = text.ToLower();
            this.ContentDescription = text.ToLower();
            selectionPageUtil.Selected = selectedItem;

            if (invokeSelected)
            {
                await (OnSelectedItemChange?.Invoke(selectedItem) ?? Task.CompletedTask);
            }

        }

        public void SetSelectItemShouldHaveWhiteBackground(bool value) 
        {
            ShouldHaveWhiteBackground = value;
        }

        private async Task<bool> OnBeforeItemSelectedFromAulaSelectionActivity(ISelection chosenItem)
        {
            if (OnBeforeItemSelected == null)
                return true;
            return await OnBeforeItemSelected.Invoke(chosenItem);
        }

        /// <summary>
        /// Confirmed picks from the selection page always raise OnSelectedItemChange.
        /// </summary>
        private async Task OnItemSelectedFromAulaSelectionActivity(ISelection chosenItem) 
            => await SetSelectedItemAsync(chosenItem, true);

        /// <summary>
        /// Virtual so that subclasses can use their own colours and backgrounds. The base version
        /// switches between the default and the disabled background.
        /// </summary>
        protected virtual void OnEnabledStateChanged(bool value)
        {
            if (value)
            {
                _textView.SetTextColor(Context.Resources.GetColor(Resource.Color.aula_text_field_text, Context.Theme));
                this.Clickable = true;
                _arrowImgButton.Visibility = ViewStates.Visible;
                SetBackgroundResource(DefaultBackgroundResourceId);
            }
            else
            {
                _textView.SetTextColor(Context.Resources.GetColor(Resource.Color.aula_text_field_text, Context.Theme).GetColorInDisabledMode());
                this.Clickable = false;
                _arrowImgButton.Visibility = ViewStates.Gone;
                SetBackgroundResource(DisabledBackgroundResourceId);
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;

            set
            {
                base.Enabled = value;
                OnEnabledStateChanged(value);
            }
        }

        public void SetSource(IEnumerable<ISelection> selections) => selectionPageUtil.SetSource(selections);
        public void SetSource<TModel>(List<SelectionTableDataGroup<TModel>> selections) where TModel : ISelection => selectionPageUtil.SetSource(selections);

        /// <summary>
        /// The new background is applied at once only when the control is enabled. Otherwise it is
        /// stored and used the next time the control becomes enabled.
        /// </summary>
        public void SetDefaultBackground(int backgroundResourceId)
        {
            DefaultBackgroundResourceId = backgroundResourceId;
            if (Enabled)
                SetBackgroundResource(DefaultBackgroundResourceId);
        }

        /// <summary>
        /// Mirrors SetDefaultBackground: the background is applied at once only when the control is
        /// currently disabled.
        /// </summary>
        public void SetDisabledBackground(int backgroundResourceId)
        {
            DisabledBackgroundResourceId = backgroundResourceId;
            if (!Enabled)
                SetBackgroundResource(DisabledBackgroundResourceId);
        }


        public void SetupAdditionValidationView(IControlWithValidation validationView)
        {
            _validationView = validationView;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            // An empty result array means the value is valid and gets the normal text colour. Any
            // entry switches the text to the error colour.
            int resourceId = result.Length == 0 ? Resource.Color.aula_text_field_text : Resource.Color.aula_state_highlight_error;
            global::Android.Graphics.Color color = ColorUtils.GetColor(Context, resourceId);

            _textView.SetTextColor(color);
            _validationView?.IsValid(result);
        }
    }
}
