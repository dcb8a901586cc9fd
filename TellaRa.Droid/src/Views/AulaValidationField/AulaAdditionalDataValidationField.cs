using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.Views.AulaValidationField
{
    /// <summary>
    /// The free-text answer to an additional master data question: each edit is handed to the
    /// model through TextToModel; view mode greys it out, edit mode lets it be typed in, and a
    /// failed validation shows its message under it.
    /// </summary>
    public class AulaAdditionalDataValidationField : LinearLayout, IControlWithValidation
    {
        private readonly EditText _editText;
        private readonly TextView _errorTextView;

        public event Action TextToModel;

        public AulaAdditionalDataValidationField(Context context) : this(context, null)
        {
        }

        public AulaAdditionalDataValidationField(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
            _editText = new EditText(context);
            _errorTextView = new TextView(context) { Visibility = ViewStates.Gone };
            _errorTextView.SetTextColor(new Color(ContextCompat.GetColor(context, Resource.Color.aulaRed)));
            AddView(_editText);
            AddView(_errorTextView);
            _editText.TextChanged += (sender, e) => TextToModel?.Invoke();
        }

        public string Text
        {
            get => _editText.Text;
            set => _editText.Text = value ?? string.Empty;
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                _editText.Enabled = value;
            }
        }

        /// <summary>
        /// Fills in the answer given before and reports the text's focus changes.
        /// </summary>
        public void Setup(string existingResponse, EventHandler<FocusChangeEventArgs> onFocusChange)
        {
            Text = existingResponse;
            if (onFocusChange != null)
            {
                _editText.FocusChange += onFocusChange;
            }
        }

        public void SetEditMode(Color textColor)
        {
            _editText.SetTextColor(textColor);
            _editText.Focusable = true;
        }

        public void SetViewMode(Color textColor, Color borderColor)
        {
            _editText.SetTextColor(textColor);
            _editText.Focusable = false;
            var border = new Android.Graphics.Drawables.GradientDrawable();
            border.SetStroke(1, borderColor);
            _editText.Background = border;
        }

        /// <summary>
        /// An empty answer in view mode is left out of what screen readers read.
        /// </summary>
        public void SetAccessibility(bool isImportant)
        {
            ImportantForAccessibility = isImportant ? ImportantForAccessibility.Yes : ImportantForAccessibility.NoHideDescendants;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            var message = result?.SelectMany(r => r.Message).FirstOrDefault(m => !string.IsNullOrEmpty(m));
            _errorTextView.Text = message ?? string.Empty;
            _errorTextView.Visibility = message != null ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
