/*
 * Red error line that sits under another field and is driven only through IsValid; Text also lets
 * the message be set directly.
 */
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.Utils.ValidationPattern.Models;

namespace TellaRa.Droid.Views.AulaValidationField
{
    /// <summary>
    /// The error line under a field: hidden while its property is valid, else showing the first
    /// failure message.
    /// </summary>
    public class AulaValidationErrorTextLayout : LinearLayout, IControlWithValidation
    {
        private readonly TextView _errorTextView;

        public AulaValidationErrorTextLayout(Context context) : this(context, null)
        {
        }

        public AulaValidationErrorTextLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _errorTextView = new TextView(context);
            _errorTextView.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.aulaRed)));
            AddView(_errorTextView);
            // Hidden until an IsValid call brings a message.
            Visibility = ViewStates.Gone;
        }

        public string Text
        {
            get => _errorTextView.Text;
            set => _errorTextView.Text = value;
        }

        public void IsValid(ValidationPropertyResult[] result)
        {
            // A null array, no results or only empty messages all give null and so count as valid.
            var message = result?.SelectMany(r => r.Message).FirstOrDefault(m => !string.IsNullOrEmpty(m));
            Text = message ?? string.Empty;
            // Gone, so a valid field's error line takes no room in the layout.
            Visibility = message != null ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
