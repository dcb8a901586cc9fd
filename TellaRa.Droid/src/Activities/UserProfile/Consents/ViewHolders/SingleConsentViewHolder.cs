/*
 * Holds the widgets of one consent row, looked up once from an inflated view so they need not be
 * searched for again. The constructor stores the consent id and row position it is given, then
 * resolves each TextView and LinearLayout by resource id. Deriving from Java.Lang.Object lets an
 * instance be stored where Android expects a Java object, such as a view tag.
 */
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.Activities.UserProfile.Consents.ViewHolders
{
    public class SingleConsentViewHolder : Java.Lang.Object
    {
        /// <summary>
        /// Set only by the constructor here, but public and writable, so they can be changed after
        /// construction.
        /// </summary>
        public int Position;
        public int ConsentId;

        /// <summary>
        /// Three text and answer pairs, each grouped in its own LinearLayout, inside the outer
        /// consent layout.
        /// </summary>
        public TextView ConsentDescriptionTextView { get; set; }
        public TextView FirstConsentTextView { get; set; }
        public TextView FirstConsentAnswerTextView { get; set; }
        public TextView SecondConsentTextView { get; set; }
        public TextView SecondConsentAnswerTextView { get; set; }
        public TextView ThirdConsentTextView { get; set; }
        public TextView ThirdConsentAnswerTextView { get; set; }
        public LinearLayout ConsentLinearLayout { get; set; }
        public LinearLayout ThirdConsentLinearLayout { get; set; }
        public LinearLayout SecondConsentLinearLayout { get; set; }
        public LinearLayout FirstConsentLinearLayout { get; set; }

        public SingleConsentViewHolder(View view, int consentId, int position)
        {
            Position = position;
            ConsentId = consentId;

            // FindViewById searches the given view and its descendants, so any id missing from
            // that layout leaves its property null.
            ConsentDescriptionTextView = view.FindViewById<TextView>(Resource.Id.consentDescriptionTextView);
            FirstConsentTextView = view.FindViewById<TextView>(Resource.Id.firstConsentTextView);
            FirstConsentAnswerTextView = view.FindViewById<TextView>(Resource.Id.firstConsentAnswerTextView);
            SecondConsentTextView = view.FindViewById<TextView>(Resource.Id.secondConsentTextView);
            SecondConsentAnswerTextView = view.FindViewById<TextView>(Resource.Id.secondConsentAnswerTextView);
            ThirdConsentTextView = view.FindViewById<TextView>(Resource.Id.thirdConsentTextView);
            ThirdConsentAnswerTextView = view.FindViewById<TextView>(Resource.Id.thirdConsentAnswerTextView);
            ConsentLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.consentLinearLayout);
            FirstConsentLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.firstConsentLinearLayout);
            SecondConsentLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.secondConsentLinearLayout);
            ThirdConsentLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.thirdConsentLinearLayout);
        }
    }
}
