using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Views.SelectionListView
{
    /// <summary>
    /// One option of a selection list: its text and a check mark that shows whether it is the
    /// chosen one.
    /// </summary>
    public class AulaSelectionViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _textView;
        private readonly AulaCheckbox.AulaCheckbox _checkbox;

        public AulaSelectionViewHolder(View itemView) : base(itemView)
        {
            _textView = itemView.FindViewById<TextView>(Resource.Id.Text);
            _checkbox = itemView.FindViewById<AulaCheckbox.AulaCheckbox>(Resource.Id.Checkbox);
            // Taps go to the row, which reports the option.
            _checkbox.Enable = false;
            _checkbox.Clickable = false;
        }

        public ISelection Entity { get; private set; }

        public void UpdateData(ISelection entity)
        {
            Entity = entity;
            _textView.Text = entity.Text;
            _checkbox.SetSelected(entity.IsSelected, false);
            ItemView.Selected = entity.IsSelected;
        }
    }
}
