/*
 * A variant of the selection editor with its own layout and no default background. Enabling and
 * disabling only change the text colour, clickability and arrow visibility. All selection,
 * callback and validation behaviour comes from the base class.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using TellaRa.Droid.Utils;
using TellaRa.Plugins.ControlValidationManager;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    public class AulaSelectionEditorNoBorder : AulaSelectionEditor
    {
        /// <summary>
        /// Returns 0 whatever SetDefaultBackground stores, so the base Init's SetBackgroundResource
        /// call passes 0 and no background drawable is set.
        /// </summary>
        protected override int DefaultBackgroundResourceId => 0;
        /// <summary>
        /// An expression-bodied constant, so it already returns the right value when the base
        /// constructor's Init reads it, before this class's constructor body has run.
        /// </summary>
        protected override int LayoutId => Resource.Layout.AulaSelectionEditorNoBorder;

        public AulaSelectionEditorNoBorder(Context context) : base(context)
        {
        }

        public AulaSelectionEditorNoBorder(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AulaSelectionEditorNoBorder(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected AulaSelectionEditorNoBorder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AulaSelectionEditorNoBorder(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// Replaces the base behaviour completely without calling it. Neither the default nor the
        /// disabled background is applied here, and the text uses the primary text colour, dimmed
        /// when disabled.
        /// </summary>
        protected override void OnEnabledStateChanged(bool value)
        {
            if (value)
            {
                _textView.SetTextColor(Context.Resources.GetColor(Resource.Color.aula_text_primary, Context.Theme));
                this.Clickable = true;
                _arrowImgButton.Visibility = ViewStates.Visible;
            }
            else
            {
                _textView.SetTextColor(Context.Resources.GetColor(Resource.Color.aula_text_primary, Context.Theme).GetColorInDisabledMode());
                this.Clickable = false;
                _arrowImgButton.Visibility = ViewStates.Gone;
            }
        }
    }
}
