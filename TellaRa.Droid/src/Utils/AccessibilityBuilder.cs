/*
 * Fluent builder that sets accessibility properties on one view. Its return types stage the chain:
 * Create yields ISetContentDescription, SetContentDescription yields IIsImportant, and the other
 * setters yield IFinalize. Every step changes the same wrapped view in place.
 */
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.Utils
{
    public class AccessibilityBuilder<T>
        : IFinalize,
            ISetContentDescription,
            IIsImportant where T : View
    {
        View _view;

        AccessibilityBuilder(T view)
        {
            _view = view;
        }

        public static ISetContentDescription Create(T view)
        {
            return new AccessibilityBuilder<T>(view);
        }

        /// <summary>
        /// Only TextViews are changed, so other views pass through untouched; a null or empty text
        /// keeps the existing text.
        /// </summary>
        public IFinalize SetText(string text)
        {
            if (_view is TextView textView)
            {
                textView.Text = string.IsNullOrEmpty(text) ? textView.Text : text;
                _view = textView;
            }

            return this;
        }

        public IFinalize SetHint(string hint = "")
        {
            if (_view is TextView textView)
            {
                textView.Hint = string.IsNullOrEmpty(hint) ? textView.Hint : hint;
                _view = textView;
            }

            return this;
        }

        public IIsImportant SetContentDescription(string desc)
        {
            _view.ContentDescription = desc;

            return this;
        }

        public IFinalize IsImportantForAccessibility(ImportantForAccessibility importance)
        {
            _view.ImportantForAccessibility = importance;

            return this;
        }

        /// <summary>
        /// Casts with as, so it returns null when the wrapped view is not a T1.
        /// </summary>
        public T1 Build<T1>()
             where T1 : View
        {
            return _view as T1;
        }
    }
}
