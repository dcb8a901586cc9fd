/*
 * Wraps an inflated layout holding a text field and a row of feature buttons into one editor view
 * that takes part in validation and hint handling. Init inflates the layout, looks up the field
 * and the button row, and hooks focus and touch handling. SetFeatures fills the row, and focus
 * changes show or hide it when features exist. IsValid switches the field background between
 * normal and error and forwards results to an optional second control set through SetupValidation.
 * A nested touch listener lets a focused field keep touch gestures away from its scrolling parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Interface;
using TellaRa.Droid.Utils;
using TellaRa.Utils;
using TellaRa.Utils.ValidationPattern.Models;
using Java.Lang;
using TellaRa.Plugins.ControlValidationManager;
using Object = Java.Lang.Object;

namespace TellaRa.Droid.CustomViews.Editor
{
    public class AndroidAulaEditor : LinearLayout, IControlWithValidation, IHintable
    {
        /// <summary>
        /// Touch listener that, while the field has focus, asks the parent not to intercept touches
        /// so the field's own gestures are not taken by an enclosing scroll container.
        /// </summary>
        private class AndroidAulaEditorAbsorbScrollTouchListener : Object, Android.Views.View.IOnTouchListener
        {
            private EditText _editText;

            public AndroidAulaEditorAbsorbScrollTouchListener(EditText editText)
            {
                _editText = editText;
            }

            public bool OnTouch(Android.Views.View v, Android.Views.MotionEvent e)
            {
                if (_editText.HasFocus)
                {
                    // Applies to every touch while focused; without it a parent scroll view could
                    // steal the gesture.
                    _editText.Parent.RequestDisallowInterceptTouchEvent(true);

                    // The action is masked so pointer index bits do not stop the Scroll action
                    // from matching.
                    if ((e.Action & Android.Views.MotionEventActions.Mask) == Android.Views.MotionEventActions.Scroll)
                    {
                        // For a scroll action the parent may intercept again, and returning true
                        // consumes the event.
                        _editText.Parent.RequestDisallowInterceptTouchEvent(false);
                        return true;
                    }
                }

                // Returning false leaves normal handling to the field itself.
                return false;
            }
        }

        public AndroidMediaPickerPlugin AndroidMediaPickerPlugin { get; set; }

        public EditText EditText;
        private LinearLayout _controlLayout;
        private List<IAndroidAulaEditorFeature> _features;
        private IControlWithValidation _additionalValidationLayout;

        /// <summary>
        /// Click work for feature buttons is passed through this helper's Run.
        /// </summary>
        private HandlingStressClickHelper _stressClickHelper =
            new HandlingStressClickHelper();

        /// <summary>
        /// Items currently placed in the button row; SetFeatures reads the previous list while it
        /// builds the new one.
        /// </summary>
        private List<AndroidAulaEditorFeatureItem> _addedItems = new List<AndroidAulaEditorFeatureItem>();
        private AutoLabelingUtils _autoLabelingUtils;
        private int _minEditTextHeight;

        public AndroidAulaEditor(Context context) : base(context)
        {
            Init();
        }

        public AndroidAulaEditor(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Only the constructors that receive attributes create the auto-labeling helper, so it
            // stays null in the context-only constructor.
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        public AndroidAulaEditor(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            _autoLabelingUtils = new AutoLabelingUtils(this, context, attrs);
            Init();
        }

        /// <summary>
        /// Runtime wrapping constructor; it does not call Init.
        /// </summary>
        protected AndroidAulaEditor(
            IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int MinEditTextHeight
        {
            get { return _minEditTextHeight; }
            // The value is stored even before the field exists and is applied to the field when it
            // does.
            set
            {
                _minEditTextHeight = value;
                EditText?.SetMinHeight(value);
            }
        }

        public int EditTextHeightBehavior
        {
            // Reports 0 when the field or its layout parameters are missing.
            get { return EditText?.LayoutParameters?.Height ?? default; }
            set
            {
                // Without layout parameters the assignment is ignored.
                if (EditText?.LayoutParameters != null)
                {
                    EditText.LayoutParameters.Height = value;
                }
            }
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Skipped when the helper was never created.
            _autoLabelingUtils?.OnAttachedToWindow(Parent, Resource.Id.aulaEditEmpty);
        }


        public void SetFeatures(List<IAndroidAulaEditorFeature> features)
        {
            _features = features;
            // Each feature gets one new button item whose click forwards to the feature when it is
            // an attachment feature.
            _addedItems = features.Select(feature =>
            {
                var item = new AndroidAulaEditorFeatureItem(Context);
                item.SetData(feature);

                item.Click += async (s, e) =>
                {
                    _stressClickHelper.Run(() =>
                    {
                        if (feature is AndroidAulaAttachmentFeature attachmentFeature)
                        {
                            // The tapped icon is handed to the feature before OnClick, which lets
                            // the feature use it as the click position.
                            attachmentFeature.ClickPositionView = item.ImageViewIcon;
                            attachmentFeature.OnClick();
                        }
                    });
                };

                // Inside the Select, _addedItems still holds the list from before this call, so
                // any earlier attachment items are taken out of the row before the new one is
                // added. Their View is the item itself, because the item inflates with attach set
                // to true.
                if (feature is AndroidAulaAttachmentFeature)
                {
                    _addedItems.Where(androidAulaEditorFeatureItem =>
                            androidAulaEditorFeatureItem.Feature is AndroidAulaAttachmentFeature)
                        .ForEach(androidAulaEditorFeatureItem =>
                        {
                            _controlLayout.RemoveView(androidAulaEditorFeatureItem.View);
                        });
                }

                _controlLayout.AddView(item);
                return item;
            }).ToList();
        }

        /// <summary>
        /// False both before SetFeatures is called and after it is called with an empty list.
        /// </summary>
        public bool HasFeatures => _features != null && _features.Any();

        public string Hint
        {
            get { return EditText.Hint; }
            set
            {
                EditText.Hint = value;
                if (Context?.ApplicationContext != null)
                {
                    // The hint color is applied only when an application context is available.
                    EditText.SetHintTextColor(Context.ApplicationContext.Resources.GetColor(Resource.Color.aulaGrey));
                }
            }
        }

        public override bool Enabled
        {
            // Reads the field's enabled state, not the container's.
            get { return EditText.Enabled; }
            set
            {
                base.Enabled = value;
                EditText.Enabled = value;
                // A disabled field uses the same black resource run through
                // GetColorInDisabledMode.
                EditText.SetTextColor(value
                    ? Context.Theme.Resources.GetColor(Resource.Color.aulaBlack, Context.Theme)
                    : Context.Theme.Resources.GetColor(Resource.Color.aulaBlack, Context.Theme).GetColorInDisabledMode());
                EditText.SetBackgroundResource(value ? Resource.Drawable.editbox_selector : Resource.Drawable.disabled_editbox_selector);
            }
        }

        private void Init()
        {
            // Inflate with attach set to true returns this view, so lookups search the editor's
            // own children.
            var view = (LinearLayout)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService))
                .Inflate(Resource.Layout.android_aulaeditor_layout, this, true);
            _controlLayout = view.FindViewById<LinearLayout>(Resource.Id.llController);
            EditText = view.FindViewById<EditText>(Resource.Id.aulaEditEmpty);
            EditText.FocusChange += EditText_FocusChange;
            // Scroll absorbing is on by default; SetShouldAbsorbScrollFromParent can swap or clear
            // the listener later.
            EditText.SetOnTouchListener(new AndroidAulaEditorAbsorbScrollTouchListener(EditText));
        }

        private void EditText_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            // With no features, focus changes leave the row as it is.
            if (!HasFeatures)
            {
                return;
            }

            if (e.HasFocus)
            {
                _controlLayout.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                _controlLayout.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        public void SetShouldAbsorbScrollFromParent(bool shouldAbsorbScrolls)
        {
            if (shouldAbsorbScrolls)
            {
                EditText.SetOnTouchListener(new AndroidAulaEditorAbsorbScrollTouchListener(EditText));
            }
            else
            {
                EditText.SetOnTouchListener(null);
            }
        }

        public void SetupValidation(IControlWithValidation layout)
        {
            _additionalValidationLayout = layout;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            try
            {
                // Any result at all, even one entry, shows the error background; an empty array
                // restores the normal one.
                if (result.Any())
                {
                    EditText.SetBackgroundResource(Resource.Drawable.error_editbox_selector);
                }
                else
                {
                    EditText.SetBackgroundResource(Resource.Drawable.editbox_selector);
                }

                // The same results go to the linked control, if one was set.
                _additionalValidationLayout?.IsValid(result);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void SetMaxCharacters(int maxCharacters)
        {
            // Replaces every existing input filter with a single length filter.
            EditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxCharacters) });
        }
    }
}
