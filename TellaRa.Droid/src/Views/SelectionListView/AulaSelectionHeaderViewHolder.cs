/*
 * Finds the row's text view once, when the holder is created, so that each rebind of a recycled
 * header only sets the section title.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.Views.SelectionListView
{
    /// <summary>
    /// The title row of a section of a selection list.
    /// </summary>
    public class AulaSelectionHeaderViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _textView;

        public AulaSelectionHeaderViewHolder(View itemView) : base(itemView)
        {
            _textView = itemView.FindViewById<TextView>(Resource.Id.Text);
        }

        public void UpdateText(string text)
        {
            _textView.Text = text;
            // Screen readers announce the whole row with the same title that is shown on screen.
            ItemView.ContentDescription = text;
        }
    }
}
