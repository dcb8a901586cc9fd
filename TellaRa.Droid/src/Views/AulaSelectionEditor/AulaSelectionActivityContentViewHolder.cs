/*
 * Renders one selectable row as a label with a display-only radio-style checkbox and an optional
 * icon. The constructor fixes the look of the checkbox and the row background. SetData copies an
 * item's text, selected state and icon into the views and records the item in Entity.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.Droid.ViewModels;
using TellaRa.ViewModels;
using Color = Android.Graphics.Color;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
    internal class AulaSelectionActivityContentViewHolder : RecyclerView.ViewHolder
    {
        private View _view;

        /// <summary>
        /// The checkbox is not clickable and is disabled, so taps go to the row, whose click
        /// handler is attached by the adapter. The checked state shows a custom inner-dot drawable
        /// and the unchecked state is transparent.
        /// </summary>
        public AulaSelectionActivityContentViewHolder(View view, bool shouldHaveWhiteBackground = false) : base(view)
        {
            _view = view;
            TextView = view.FindViewById<TextView>(Resource.Id.Text);
            ImageView = view.FindViewById<ImageView>(Resource.Id.ImageIcon);

            AulaCheckbox = view.FindViewById<AulaCheckbox.AulaCheckbox>(Resource.Id.Checkbox);
            AulaCheckbox.Text = string.Empty;
            AulaCheckbox.Clickable = false;
            AulaCheckbox.Enable = false;
            AulaCheckbox.CustomCheckMark = Resource.Drawable.radio_inner_normal_copy_2;
            AulaCheckbox.CustomUncheckMark = global::Android.Resource.Color.Transparent;
            AulaCheckbox.SetSelectedStyle();
            AulaCheckbox.SetScaleType(ImageView.ScaleType.CenterInside);

            view.SetBackgroundColor(shouldHaveWhiteBackground ? Color.White : Color.Transparent);
        }

        /// <summary>
        /// Updated on each bind, so click handlers that read it at click time get the item
        /// currently shown in this recycled row.
        /// </summary>
        public ISelection Entity { get; private set;}

        public void SetData(ISelection entity)
        {
            Entity = entity;
            TextView.Text = entity.Text;
            TextView.ContentDescription = entity.Text;

            // The false argument is passed through to AulaCheckbox.SetSelected together with the
            // item's selected state.
            AulaCheckbox.SetSelected(entity.IsSelected, false);

            _view.Selected = entity.IsSelected;

            // Only items that also implement IAndroidSelection can carry an icon, given as a
            // drawable resource id. All other items, and those with no image value, hide the icon
            // with Gone.
            if (entity is IAndroidSelection androidOption)
            {
                ImageView.Visibility = androidOption.Image.HasValue ? ViewStates.Visible : ViewStates.Gone;
                if(androidOption.Image.HasValue)
                    ImageView.SetImageResource(androidOption.Image.Value);               
            }
            else
            {
                ImageView.Visibility = ViewStates.Gone;
            }
        }

        public AulaCheckbox.AulaCheckbox AulaCheckbox { get; }
        public TextView TextView { get; }
        public ImageView ImageView { get; }
    }
}
