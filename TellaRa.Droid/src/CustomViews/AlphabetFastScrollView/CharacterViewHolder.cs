using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TellaRa.Droid.CustomViews.AlphabetFastScrollView
{   
    /// <summary>
    /// Holds the text view of one letter row.
    /// </summary>
    public class CharacterViewHolder : RecyclerView.ViewHolder
    {
        public TextView _textView;

        public CharacterViewHolder(View itemView) : base(itemView)
        {
            _textView = itemView.FindViewById<TextView>(Resource.Id.tvChar);
        }

        public void BindData(AlphabetItem item, int position)
        {
            // A null item or text leaves the previous letter and its selection in the recycled view.
            if (item == null || item.Text == null)
                return;

            _textView.Text = item.Text;
            _textView.Selected = item.IsActive;
        }
    }
}
