/*
 * Row holder for a group heading in the contact list filter; SetData copies the item's Text into
 * the organisationName text view.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ContactList;

namespace TellaRa.Droid.Activities.ContactsList.OverView
{
	public class ContactListFilteringGroupInfoViewHolder : RecyclerView.ViewHolder
	{
		public TextView TextView;

		public ContactListFilteringGroupInfoViewHolder(View view) : base(view)
		{
			TextView = view.FindViewById<TextView>(Resource.Id.organisationName);
		}

		internal void SetData(ContactListFilteringGroupInfoHolderItem data)
		{
			TextView.Text = data.Text;
		}
	}
}
