/*
 * Shows one selectable row in the group picker: its text, a check mark when chosen, an indent, and
 * bold text for institution items.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ContactList;

namespace TellaRa.Droid.Activities.ContactsList.OverView
{
    public class ContactListFilteringGroupSelectionViewHolder : RecyclerView.ViewHolder
    {
        public TextView Text;
        public ImageView CheckImage;

        /// <summary>
        /// The item this holder last bound; the adapter's click handler reads it when the row is
        /// tapped.
        /// </summary>
        public ContactListFilteringSelectableItem Data;

        public View IndentView { get; }
        public ContactListFilteringGroupSelectionViewHolder(View view) : base(view)
        {
            Text = view.FindViewById<TextView>(Resource.Id.tv_filter_text);
            CheckImage = view.FindViewById<ImageView>(Resource.Id.iv_check);
            // Starts hidden until SetData sets the chosen state.
            CheckImage.Visibility = ViewStates.Invisible;
            IndentView = view.FindViewById<View>(Resource.Id.v_leading);
        }

        public void SetData(ContactListFilteringSelectableItem data, bool selected)
        {
            Data = data;
            Text.Text = data.Text;
            CheckImage.Visibility = selected ? ViewStates.Visible : ViewStates.Invisible;
            // Screen readers hear the text followed by the chosen or not-chosen phrase.
            Text.ContentDescription = data.Text + " " + (selected ? GroupRecipientViewModel.AccessChosen : GroupRecipientViewModel.AccessNotChosen);
            // The indent is 20 dp per IndentLevel; for example, level 1 gives 20 dp and level 2
            // gives 40 dp.
            IndentView.LayoutParameters.Width = MeasureUnitUtils.ConvertDpToPixels(20 * data.IndentLevel);

            // The typeface is set on every bind in both branches, because a recycled holder may
            // have shown an institution before.
            if (data is ContactListFilteringInstitutionSelectableItem)
                Text.SetTypeface(null, TypefaceStyle.Bold);
            else
                Text.SetTypeface(null, TypefaceStyle.Normal);

        }

    }
}
