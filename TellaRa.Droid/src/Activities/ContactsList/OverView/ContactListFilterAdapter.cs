/*
 * Binds the list of profile types for the contact filter and marks the selected one. Boy and Girl
 * rows are indented at level 2 and every other type at level 1. Tapping a row invokes
 * OnFilterItemClicked with the type at that row's current position.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ContactList;

namespace TellaRa.Droid.Activities.ContactsList.OverView
{
    class ContactListFilterAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// ItemCount and every bind read this list directly, so it has to be assigned before the
        /// adapter is attached.
        /// </summary>
        public List<ContactListFilterUserType> UserTypes;

        public Action<ContactListFilterUserType> OnFilterItemClicked;

        public override int ItemCount => UserTypes.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (holder as ContactListFilterItemViewHolder);
            viewHolder.BindData(UserTypes[position]);
            // The indent is set on every bind because holders are recycled; a holder that last
            // showed Boy must go back to level 1 for another type.
            if(UserTypes[position].FilteringProfile == TellaRa.Enums.Profile.ContactListFilteringProfileTypeEnum.Boy || UserTypes[position].FilteringProfile == TellaRa.Enums.Profile.ContactListFilteringProfileTypeEnum.Girl)
            {
                viewHolder.SetIndent(2);
            }
            else
            {
                viewHolder.SetIndent(1);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            var viewHolder = new ContactListFilterItemViewHolder(LayoutInflater
                .From(parent.Context)
                .Inflate(Resource.Layout.item_contact_list_filter_item, parent, false));
            // Wired once per holder and read at tap time, so a recycled row reports the type it
            // shows now.
            viewHolder.FilterItemLayout.Click += (o, e) => OnFilterItemClicked?.Invoke(UserTypes[viewHolder.BindingAdapterPosition]);
            return viewHolder;
        }
    }
}
