using System;
using System.Linq;
using Android.Views;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.Views.AulaValidationField
{
    /// <summary>
    /// Gives validation to a view that has none of its own (a list, a selector): a failure draws the
    /// error border around it and shows the message in its validation label.
    /// </summary>
    public class AulaValidationViewWrapper : IControlWithValidation
    {
        private readonly View _view;
        private IControlWithValidation _validationLabel;

        public AulaValidationViewWrapper(View view)
        {
            _view = view;
        }

        public void SetupValidationLabel(IControlWithValidation validationLabel)
        {
            _validationLabel = validationLabel;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            try
            {
                _view?.SetBackgroundResource(result.Any() ? Resource.Drawable.project_text_field_error_shape : Resource.Drawable.project_text_field_initial_shape);
                _validationLabel?.IsValid(result);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
