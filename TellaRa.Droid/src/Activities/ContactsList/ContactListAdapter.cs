/*
 * Feeds a RecyclerView with contact rows from a contact list view model, and shows a single
 * placeholder row when that list is empty. ItemCount, GetItemViewType and OnCreateViewHolder agree
 * on that placeholder: an empty list reports one item, position 0 gets type NoContacts, and that
 * type gets an empty view holder. Row taps go through RowClicked. It either passes the contact's
 * institution profile and group home id to the caller's callback, or asks the row's view model to
 * show its cannot-show notice.
 */
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ContactList;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRa.Droid.Activities.ContactsList
{
    class ContactListAdapter : RecyclerView.Adapter
    {
        ContactListPageViewModel _contactListViewModel;

        public Action<Models.ProfileModels.InstitutionProfile, Int64?> OnContactClicked;
        /// <summary>
        /// This is the same list object as the view model's ContactListData, taken once at
        /// construction and indexed by position when binding.
        /// </summary>
        public List<ContactListSimpleItemViewModel> ContactListData;

        private HandlingStressClickHelper _stressHelper = new HandlingStressClickHelper();

        public ContactListAdapter(ContactListPageViewModel vm, Action<Models.ProfileModels.InstitutionProfile, Int64?> onContactClicked)
        {
            _contactListViewModel = vm;
            ContactListData = vm.ContactListData;
            OnContactClicked += onContactClicked;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ContactItemEmptyViewHolder emptyItemHolder)
            {
                emptyItemHolder.BindData(_contactListViewModel.NoContactInContactListText);
                return;
            }
            
            var itemHolder = (ContactItemViewHolder)holder;

            itemHolder.BindData(ContactListData[position]);
            // The handler captures the holder, so RowClicked reads whichever view model was bound
            // to it most recently.
            itemHolder.CellView.Click += (o, e) => RowClicked(itemHolder);
        }

        private void RowClicked(ContactItemViewHolder contactItemViewHolder)
            => _stressHelper.Run(() =>
            {
                var value = contactItemViewHolder.ViewModel;

                if (value.AllowToShowInfo)
                {
                    OnContactClicked?.Invoke(value.InstitutionProfile, value.GroupHomeId);
                }
                else
                {
                    // The returned task is discarded, so the tap handler returns without waiting
                    // for the notice.
                    _ = value.ShowCannotShowContactInfoAsync();
                }
            });

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, [GeneratedEnum] int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.c_ContactListCell, parent, false);

            if (viewType == (int)ContactListCellItemType.NoContacts)
            {
                return new ContactItemEmptyViewHolder(itemView);
            }

            return new ContactItemViewHolder(itemView);
        }

        public override int GetItemViewType(int position)
        {
            // With no contacts, the empty view holder is shown
            if (position == 0 && !ContactListData.Any())
            {
                return (int)ContactListCellItemType.NoContacts;
            }

            return (int)ContactListCellItemType.Normal;
        }

        public override int ItemCount
        {
            get
            {
                // For example, an empty list gives 1, so position 0 is requested and becomes the
                // placeholder. Three contacts give 3.
                if (ContactListData.Count <= 0)
                    return 1;

                return ContactListData.Count;
            }
        }
    }
}
