/*
 * Holds one selected-item row and looks up its text view, delete container and remove icon once,
 * when the holder is built, so the base class can bind them through the overridden properties.
 */
using Android.Views;
using Android.Widget;

namespace TellaRa.Droid.CustomViews.AutoCompleteSelectionList
{
    class AulaAutoCompleteSelectionListViewHolder<TData> : BaseAulaAutoCompleteSelectionListResultViewHolder<TData>
    {
        public override TextView TextView { get; protected set; }
        public override ImageView RemoveImageView { get; protected set; }
        public override RelativeLayout DeleteContainerLayout { get; protected set; }

        public AulaAutoCompleteSelectionListViewHolder(View itemView) : base(itemView)
        {
            // The lookups run in the constructor, so the properties are set before any binding
            // reads them.
            InitViews();
        }

        void InitViews()
        {
            TextView = ItemView.FindViewById<TextView>(Resource.Id.TextView);
            DeleteContainerLayout = ItemView.FindViewById<RelativeLayout>(Resource.Id.DeleteTextViewContainer);
            RemoveImageView = ItemView.FindViewById<ImageView>(Resource.Id.RemoveIcon);
        }
    }
}
