/*
 * Shows a section header in the group picker, indented by 20 dp for each level above the first.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ContactList;

namespace TellaRa.Droid.Activities.ContactsList.OverView
{
    public class ContactListFilteringGroupHeaderViewHolder : RecyclerView.ViewHolder
    {
        public TextView Header;


        public View IndentView { get; }
        public ContactListFilteringGroupHeaderViewHolder(View view) : base(view)
        {
            Header = view.FindViewById<TextView>(Resource.Id.tv_filter_text);
            IndentView = view.FindViewById<View>(Resource.Id.v_leading);
        }

        internal void SetData(ContactListFilteringGroupSectionHolderItem data)
        {
            Header.Text = data.Text;
            // The header is indented one level less than a selectable row: an IndentLevel of 2
            // gives 20 dp here, while a selectable row at level 2 gets 40 dp. The width is changed
            // in place, so RequestLayout is called to apply it.
            IndentView.LayoutParameters.Width = MeasureUnitUtils.ConvertDpToPixels(20 * (data.IndentLevel - 1));
            ItemView.RequestLayout();
        }
    }
}
