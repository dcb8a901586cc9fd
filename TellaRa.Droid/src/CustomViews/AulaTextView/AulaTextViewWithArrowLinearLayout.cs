/*
 * A horizontal row built in code from a text view and an arrow image; overriding Enabled keeps the
 * arrow in step with the row's enabled state, and SetText writes only to the inner text view.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.CustomViews.AulaTextView
{
    /// <summary>
    /// A text followed by a right arrow; the arrow shows only while the row is enabled.
    /// </summary>
    public class AulaTextViewWithArrowLinearLayout : LinearLayout
    {
        private readonly TextView _textView;
        private readonly ImageView _arrow;

        public AulaTextViewWithArrowLinearLayout(Context context) : this(context, null)
        {
        }

        public AulaTextViewWithArrowLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Children are added text first, so in the horizontal row the arrow sits after the
            // text.
            Orientation = Orientation.Horizontal;
            _textView = new TextView(context);
            _arrow = new ImageView(context);
            _arrow.SetImageResource(Resource.Drawable.ic_chevron_right);
            AddView(_textView);
            AddView(_arrow);
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // Until Enabled is first set, the arrow keeps the visibility it was created with.
                _arrow.SetVisibility(value);
            }
        }

        public void SetText(string text)
        {
            _textView.Text = text;
        }
    }
}
