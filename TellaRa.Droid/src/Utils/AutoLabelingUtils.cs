using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.Utils
{
    /// <summary>
    /// Lets a form control be read out with its label: once the control is attached, the text
    /// view just before it in its parent (its visible label) is marked as the label of the
    /// control's input view, so that screen readers announce the two together.
    /// </summary>
    public class AutoLabelingUtils
    {
        private readonly View _owner;

        public AutoLabelingUtils(View owner, Context context, IAttributeSet attrs)
        {
            _owner = owner;
        }

        /// <param name="parent">The parent the control was attached to.</param>
        /// <param name="labeledViewId">The id of the view that takes the input (the control itself or a view inside it).</param>
        public void OnAttachedToWindow(IViewParent parent, int labeledViewId)
        {
            if (parent is not ViewGroup group)
                return;

            var index = group.IndexOfChild(_owner);
            for (var i = index - 1; i >= 0; i--)
            {
                var sibling = group.GetChildAt(i);
                if (sibling is EditText || sibling is Button)
                    return;

                if (sibling is TextView label && sibling.Visibility == ViewStates.Visible)
                {
                    if (labeledViewId == View.NoId)
                    {
                        _owner.Id = View.GenerateViewId();
                        labeledViewId = _owner.Id;
                    }

                    label.LabelFor = labeledViewId;
                    return;
                }
            }
        }
    }
}
