/*
 * Builds a vertical form field in code: a label, then a row holding an icon and a single-line text
 * box, then a red error line that starts hidden. Edits flow out through the TextToModel event, and
 * validation results flow in through IsValid, which fills the error line and swaps the text box
 * background between the error and initial shapes. EditMode switches whether the text box takes
 * input, and leaving edit mode hides any shown error.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.Views.AulaValidationField
{
    /// <summary>
    /// A contact field of the master data (e-mail, phone, description): a label over an icon and
    /// the text. It is editable only in edit mode; each edit is handed to the model through
    /// TextToModel, and a failed validation shows its message under the field.
    /// </summary>
    public class AulaMasterDataValidationField : LinearLayout, IControlWithValidation
    {
        private readonly EditText _editText;
        private readonly TextView _errorTextView;
        /// <summary>
        /// Kept so the setter can unsubscribe exactly the handler it added before.
        /// </summary>
        private EventHandler<FocusChangeEventArgs> _editTextFocusChange;

        public event Action TextToModel;

        public AulaMasterDataValidationField(Context context) : this(context, null)
        {
        }

        public AulaMasterDataValidationField(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
            Label = new TextView(context);
            Icon = new ImageView(context);
            _editText = new EditText(context) { MaxLines = 1 };
            _errorTextView = new TextView(context) { Visibility = ViewStates.Gone };
            _errorTextView.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.aulaRed)));
            var row = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            row.AddView(Icon);
            row.AddView(_editText);
            AddView(Label);
            AddView(row);
            AddView(_errorTextView);
            // Fires on every text change, including when Text is set in code, so handlers of
            // TextToModel also run for values the view writes itself.
            _editText.TextChanged += (sender, e) => TextToModel?.Invoke();
        }

        public TextView Label { get; }

        public ImageView Icon { get; }

        public string LabelText
        {
            get => Label.Text;
            set => Label.Text = value;
        }

        public string Text
        {
            get => _editText.Text;
            // A null value clears the box instead of reaching the EditText as null.
            set => _editText.Text = value ?? string.Empty;
        }

        public string Hint
        {
            get => _editText.Hint;
            set => _editText.Hint = value;
        }

        public InputTypes InputType
        {
            get => _editText.InputType;
            set => _editText.InputType = value;
        }

        public string[] AutofillHints { get; private set; } = Array.Empty<string>();

        public bool IsEditMode { get; private set; }

        /// <summary>
        /// Runs when the text gains or loses focus; setting it replaces the previous handler.
        /// </summary>
        public EventHandler<FocusChangeEventArgs> EditTextFocusChange
        {
            get => _editTextFocusChange;
            set
            {
                if (_editTextFocusChange != null)
                {
                    _editText.FocusChange -= _editTextFocusChange;
                }

                _editTextFocusChange = value;
                if (value != null)
                {
                    _editText.FocusChange += value;
                }
            }
        }

        public void SetAutofillHints(params string[] autofillHints)
        {
            // A call with an explicit null array arrives here as null; mapping it to empty keeps
            // AutofillHints non-null.
            AutofillHints = autofillHints ?? Array.Empty<string>();
        }

        public void SetImage(int drawableId)
        {
            Icon.SetImageResource(drawableId);
            // Showing the icon here undoes an earlier SetTitleAndIconContainerVisibility(false).
            Icon.Visibility = ViewStates.Visible;
        }

        public void SetTitleAndIconContainerVisibility(bool isVisible)
        {
            // Gone rather than Invisible, so the hidden label and icon take no space.
            Label.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
            Icon.Visibility = isVisible ? ViewStates.Visible : ViewStates.Gone;
        }

        public void EnableMultipleLines()
        {
            // Lifts the single-line limit set in the constructor.
            _editText.MaxLines = int.MaxValue;
            // The flag is OR-ed so the existing input class bits stay; a later InputType
            // assignment would replace it, so call this after setting InputType.
            _editText.InputType |= InputTypes.TextFlagMultiLine;
        }

        /// <summary>
        /// Out of edit mode the text is read only and a tap goes to the field itself (to call or
        /// write to the address).
        /// </summary>
        public void EditMode(bool isEditMode)
        {
            IsEditMode = isEditMode;
            _editText.Enabled = isEditMode;
            _editText.Focusable = isEditMode;
            _editText.Clickable = isEditMode;
            if (!isEditMode)
            {
                // Only the message line is hidden; the text box keeps whichever background IsValid
                // last set.
                _errorTextView.Visibility = ViewStates.Gone;
            }
        }

        public void ChangeEditTextBackground(int colorId)
        {
            // colorId is a color resource id, resolved against this view's context.
            _editText.SetBackgroundColor(new Color(ContextCompat.GetColor(Context, colorId)));
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            // Flattens each result's Message sequence and takes the first non-empty one, e.g.
            // messages [] and ["", "Invalid e-mail"] give "Invalid e-mail"; a null array or no
            // non-empty message gives null, meaning valid.
            var message = result?.SelectMany(r => r.Message).FirstOrDefault(m => !string.IsNullOrEmpty(m));
            _errorTextView.Text = message ?? string.Empty;
            _errorTextView.Visibility = message != null ? ViewStates.Visible : ViewStates.Gone;
            // The error shape depends on the message, not on the result count, so results holding
            // only empty messages count as valid.
            _editText.SetBackgroundResource(message != null ? Resource.Drawable.project_text_field_error_shape : Resource.Drawable.project_text_field_initial_shape);
        }
    }
}
