/*
 * Binds the group picker list, which mixes three kinds of row: selectable groups, section headers
 * and info rows. GetItemViewType picks the view type from the item's class, and OnCreateViewHolder
 * inflates the matching layout. OnBindViewHolder binds only when the holder and item types match.
 * A selectable row is drawn as chosen when it equals PageViewModel.ChoosingItem, and tapping it
 * invokes OnGroupClicked with the item its holder last bound.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ContactList;

namespace TellaRa.Droid.Activities.ContactsList.OverView
{
    public class ContactListFilteringGroupAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids returned by GetItemViewType. Any item that is neither selectable nor a
        /// section header gets INFO_CELL_ID.
        /// </summary>
        private const int HEADER_CELL_ID = 0;
        private const int CONTENT_CELL_ID = 1;
        private const int INFO_CELL_ID = 2;


        /// <summary>
        /// The fragment replaces this list and then calls NotifyDataSetChanged. It starts empty, so
        /// ItemCount is 0 before the first load.
        /// </summary>
        public List<IContactListFilterGroupItem> Data = new List<IContactListFilterGroupItem>();

        public Action<ContactListFilteringSelectableItem> OnGroupClicked;

        public ContactListFilteringGroupAdapter()
        {
        }

        /// <summary>
        /// Must be set before selectable rows are bound, because their chosen state is read from
        /// its ChoosingItem.
        /// </summary>
        public ContactListFilterByGroupViewModel PageViewModel;

        public override int ItemCount => Data.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Data[position];
            switch (holder)
            {
                case ContactListFilteringGroupSelectionViewHolder selectionViewHolder:
                    {
                        if (item is ContactListFilteringSelectableItem d)
                        {
                            // The chosen state is compared with the view model's current choice at
                            // bind time, so a new choice shows its check only after a rebind.
                            selectionViewHolder.SetData(d, d.Equals(PageViewModel.ChoosingItem));
                        }

                        break;
                    }
                case ContactListFilteringGroupHeaderViewHolder headerViewHolder:
                    {
                        if (item is ContactListFilteringGroupSectionHolderItem d)
                        {
                            headerViewHolder.SetData(d);
                        }

                        break;
                    }
                case ContactListFilteringGroupInfoViewHolder infoViewHolder:
                    {
                        if (item is ContactListFilteringGroupInfoHolderItem d)
                        {
                            infoViewHolder.SetData(d);
                        }

                        break;
                    }
            }

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case CONTENT_CELL_ID:
                    {
                        View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_contact_list_filter_group, parent, false);
                        var selectViewHolder = new ContactListFilteringGroupSelectionViewHolder(view);
                        // The click reads the holder's Data at tap time, so a recycled holder
                        // reports the item it shows now.
                        view.Click += (a, d) => OnGroupClicked?.Invoke(selectViewHolder.Data);
                        return selectViewHolder;
                    }

                case HEADER_CELL_ID:
                    return new ContactListFilteringGroupHeaderViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_contact_list_filter_header, parent, false));

                // Every other view type, including INFO_CELL_ID, gets the info layout.
                default:
                    return new ContactListFilteringGroupInfoViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_contact_list_filter_group_info, parent, false));

            }
        }

        /// <summary>
        /// Selectable items are checked before section headers. For example, an item that is
        /// neither falls through to INFO_CELL_ID.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = Data[position];
            if (item is ContactListFilteringSelectableItem)
                return CONTENT_CELL_ID;
            if (item is ContactListFilteringGroupSectionHolderItem)
                return HEADER_CELL_ID;
            return INFO_CELL_ID;
        }
    }
}
