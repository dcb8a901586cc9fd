/*
 * Provides view holders for rows of chosen items. The non-generic base declares the text view,
 * remove icon and delete container that subclasses must supply. The generic holder stores the
 * bound item, which the adapter's delete click reads, and decides whether the delete controls
 * show.
 */
namespace TellaRa.Droid.CustomViews.AutoCompleteSelectionList
{
    using AndroidX.RecyclerView.Widget;

    using Android.Views;
    using Android.Widget;

    using TellaRa.CustomViews.AutoComplete.Interfaces;

    public abstract class BaseAulaAutoCompleteSelectionListResultViewHolder : RecyclerView.ViewHolder
    {
        public BaseAulaAutoCompleteSelectionListResultViewHolder(View itemView) : base(itemView)
        {
        }

        public abstract TextView TextView { get; protected set; }
        public abstract ImageView RemoveImageView { get; protected set; }
        public abstract RelativeLayout DeleteContainerLayout { get; protected set; }
    }

    public abstract class BaseAulaAutoCompleteSelectionListResultViewHolder<TData> : BaseAulaAutoCompleteSelectionListResultViewHolder
    {
        public TData Data;

        public BaseAulaAutoCompleteSelectionListResultViewHolder(View itemView) : base(itemView)
        {
        }

        /// <summary>
        /// Delete controls are decided in order: a false adapter flag hides them; otherwise an item
        /// implementing IAutoCompleteRemovable decides; otherwise they show.
        /// </summary>
        public virtual void BindData(TData data, string text, bool removable)
        {
            Data = data;
            if (!removable)
            {
                DeleteContainerLayout.Visibility = RemoveImageView.Visibility = ViewStates.Gone;
            }
            else if (data is IAutoCompleteRemovable autoCompleteRemovable)
            {
                RemoveImageView.Visibility = DeleteContainerLayout.Visibility = autoCompleteRemovable.Removable ? ViewStates.Visible : ViewStates.Gone;
            }
            else
            {
                RemoveImageView.Visibility = DeleteContainerLayout.Visibility = ViewStates.Visible;
            }
            // A null text falls back to the item's ToString.
            TextView.Text = text ?? data.ToString();
        }
    }
}
