/*
 * A custom RelativeLayout field that shows a selection summary and opens the multi-selection
 * screen when tapped. Init inflates the layout into the control, forwards taps on the inner text
 * field to the control's own click, and that click calls the view model's OnClick. SetupControl
 * must run before the first tap, because the click handler uses the stored view model. The view
 * model, holding this control as presenter, can call BindSelectedText to show text or
 * NavigateToSelectionPage to start MultipleAulaSelectionActivity.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Views.MultipleAulaSelectionEditor;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    public class MultipleAulaSelectionEditor : RelativeLayout, IMultipleAulaSectionEditorPresenter
    {
        private EditText _textView;
        private ImageButton _arrowImgButton;
        private ViewGroup _containerLayout;
        private MultipleAulaSelectionEditorViewModel _controllerModel;
        private AutoLabelingUtils? _autoLabelingUtils;
        /// <summary>
        /// Stores the view model and registers this control as its presenter; the click handler set
        /// in Init depends on it.
        /// </summary>
        public void SetupControl(MultipleAulaSelectionEditorViewModel controllerModel)
        {
            _controllerModel = controllerModel;
            _controllerModel.SetPresenter(this);
        }

        public MultipleAulaSelectionEditor(Context context) : base(context)
        {
            Init();
        }

        public MultipleAulaSelectionEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Only constructors given attributes create the labeling helper; otherwise it stays
            // null and OnAttachedToWindow skips it.
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        public MultipleAulaSelectionEditor(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        protected MultipleAulaSelectionEditor(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public MultipleAulaSelectionEditor(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        void Init()
        {
            ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.listitem_editor_multiple_selection_control, this);
            _containerLayout = this.FindViewById<ViewGroup>(Resource.Id.relativeLayoutMultipleSelectionItems);
            _textView = this.FindViewById<EditText>(Resource.Id.editTextMultipleSelectionText);
            _arrowImgButton = this.FindViewById<ImageButton>(Resource.Id.imageButtonMultipleSelectionArrow);
            _arrowImgButton.SetMaxHeight(3 * _textView.Height / 4);
            // Forwarding to PerformClick makes a tap on the text field run the same handler as a
            // tap anywhere else on the control.
            _textView.Click += (sender, args) => 
            {
                this.PerformClick();
            };
            this.Click += (sender, args) => 
            {
                _controllerModel.OnClick();
            };
            this.Clickable = true;
            // Goes through the Enabled override below, which also applies the enabled background.
            Enabled = true;
            this.SetBackgroundResource(Resource.Drawable.rounded_text_box_white_background_with_black_border);
        }
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            _autoLabelingUtils?.OnAttachedToWindow(this.Parent, this.Id);
        }


        /// <summary>
        /// base.Enabled is set first; then true restores the rounded bordered drawable and false
        /// replaces it with a flat gray color.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                if (value)
                {
                    this.SetBackgroundResource(Resource.Drawable.rounded_text_box_white_background_with_black_border);
                }
                else
                {
                    this.SetBackgroundColor(this.Resources.GetColor(Resource.Color.gray_text, this.Context.Theme));
                }
            }
        }

        /// <summary>
        /// The same text becomes the content description so accessibility services read the
        /// summary.
        /// </summary>
        public void BindSelectedText(string text)
        {
            _textView.Text = text;
            this.ContentDescription = text;
        }


        public void NavigateToSelectionPage(MultipleAulaSelectionPageViewModel pageViewModel)
        {
            if (this.Context != null)
            {
                // NewIntent stores the page view model in a static slot; the started activity
                // picks it up in OnCreate.
                Intent intent = MultipleAulaSelectionActivity.NewIntent(Context, pageViewModel);
                Context.StartActivity(intent);
            }
        }
    }
}
