using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.CustomViews.AulaTextView
{
    /// <summary>
    /// The app's text field: a failed validation draws its error border and shows the message in
    /// the validation layout set up for it.
    /// </summary>
    public class AulaTextView : EditText, IControlWithValidation
    {
        private IControlWithValidation _additionalValidationLayout;

        public AulaTextView(Context context) : base(context)
        {
        }

        public AulaTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetupValidation(IControlWithValidation layout)
        {
            _additionalValidationLayout = layout;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            try
            {
                SetBackgroundResource(result.Any() ? Resource.Drawable.project_text_field_error_shape : Resource.Drawable.project_text_field_initial_shape);
                _additionalValidationLayout?.IsValid(result);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
