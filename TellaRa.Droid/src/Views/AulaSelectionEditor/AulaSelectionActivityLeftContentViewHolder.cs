/*
 * Renders one selectable row in the layout used when a Save button is shown. The icon acts as the
 * selection marker: it is visible only on the selected item. SetData records the bound item in
 * Entity so the adapter's click handler can report it.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    internal class AulaSelectionActivityLeftContentViewHolder : RecyclerView.ViewHolder
    {
        private View _view;

        public AulaSelectionActivityLeftContentViewHolder(View view) : base(view)
        {
            _view = view;
            TextView = view.FindViewById<TextView>(Resource.Id.Text);
            ImageView = view.FindViewById<ImageView>(Resource.Id.ImageIcon);

            view.SetBackgroundColor(Color.Transparent);
        }

        /// <summary>
        /// Reassigned on every bind, so it always refers to the item this recycled row currently
        /// shows.
        /// </summary>
        public ISelection Entity { get; private set; }
        public void SetData(ISelection entity)
        {
            Entity = entity;
            TextView.Text = entity.Text;
            TextView.ContentDescription = entity.Text;

            _view.Selected = entity.IsSelected;

            // Invisible rather than Gone keeps the icon's space, so row text stays aligned whether
            // or not the row is selected.
            if (entity.IsSelected)
                ImageView.Visibility = ViewStates.Visible;
            else
                ImageView.Visibility = ViewStates.Invisible;
        }

        public TextView TextView { get;  }
        public ImageView ImageView { get; }
    }
}
