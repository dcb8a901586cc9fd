/*
 * Renders a group's name as a section header. The row itself, not the inner text view, is the
 * accessibility element. On API 28 and above it is also marked as a heading, because
 * AccessibilityHeading is available only from that level.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.SelectionTableView;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    internal class AulaSelectionActivityHeaderViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _textView;
        private View _view;

        public AulaSelectionActivityHeaderViewHolder(View itemView) : base(itemView)
        {
            _view = itemView;
            _textView = itemView.FindViewById<TextView>(Resource.Id.Text);
            _textView.ImportantForAccessibility = ImportantForAccessibility.No;
            _view.ImportantForAccessibility = ImportantForAccessibility.Yes;
            if ((int)Build.VERSION.SdkInt >= 28)
            {
                _view.AccessibilityHeading = true;
            }
        }

        /// <summary>
        /// The name is set as both the visible text and the row's content description, since the
        /// text view itself is hidden from accessibility.
        /// </summary>
        public void SetData(SelectionTableDataGroup<ISelection> data)
        {
            _textView.Text = data.Name;
            _view.ContentDescription = data.Name;
        }
    }
}
