/*
 * Feeds a sectioned recycler list of recipients. Each entry of the item list becomes a section
 * with a header row that shows its SectionName, followed by one row per recipient entity. When the
 * summed adult and child participant counts are known and are not both zero, every section gets an
 * extra first row that shows those totals, and the entity rows below it move down by one.
 * UpdateData swaps in a new list, recounts the totals and redraws. Item clicks reach the row view
 * holders through OnItemClicked.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Activities.Common.GenericProfileList;

namespace TellaRa.Droid.Activities.Gallery
{
    public class GenericRecipientsListAdapter : RecycleViewSectionAdapter
    {
        private List<RecipientsListByTypeEntity> _items;

        private readonly bool _hideProfilePicture;

        private int? _adultParticipants;
        private int? _childParticipants;

        /// <summary>
        /// True only when both sums are non-null and at least one is non-zero. For example, 3
        /// adults and 0 children shows the row, while 0 and 0, or a null item list, hides it.
        /// </summary>
        private bool _showTotalCell => 
            (this._adultParticipants.HasValue && this._childParticipants.HasValue) &&
            (this._adultParticipants != 0 || this._childParticipants != 0);

        /// <summary>
        /// Read each time a row is bound and handed to that row, so rows bound before a handler is
        /// attached get whatever value the field held then.
        /// </summary>
        public Action<RecipientDisplayEntity> OnItemClicked;

        private bool _isItemClickable = true;


        public GenericRecipientsListAdapter(List<RecipientsListByTypeEntity> items, bool hideProfilePicture = false, bool isItemClickable = true)
        {
            _items = items;
            _hideProfilePicture = hideProfilePicture;

            // Totals are summed here over all sections; UpdateData recomputes them for each new
            // item list. A null item list leaves both sums null, which hides the total row.
            CountParticipants();

            _isItemClickable = isItemClickable;
        }

        public void UpdateData(List<RecipientsListByTypeEntity> items)
        {
            _items = items;
            CountParticipants();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Each sum runs over sections, then over their entities. A null entity or missing view
        /// model counts as 0. A null section or entity list yields null, which the outer nullable
        /// Sum skips instead of failing.
        /// </summary>
        private void CountParticipants()
        {
            this._adultParticipants = _items?.Sum((RecipientsListByTypeEntity profile) =>
                profile?.Entities?.Sum(entity => entity?.RecipientViewModel?.NumberOfAdultParticipants ?? 0));
            this._childParticipants = _items?.Sum((RecipientsListByTypeEntity profile) =>
                profile?.Entities?.Sum(entity => entity?.RecipientViewModel?.NumberOfChildParticipants ?? 0));
        }

        public override int SectionCount()
        {
            return _items?.Count ?? 0;
        }

        public override int ItemsInSectionCount(int section)
        {
            var itemsCount = _items[section].Entities.Count;
            // With the total row shown, a section of 3 entities reports 4 rows.
            return _showTotalCell ? itemsCount + 1 : itemsCount;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context)
                ?.Inflate(Resource.Layout.generic_profile_list_item_layout, parent, false);
            return new GenericProfileListItemViewHolder(view, _hideProfilePicture);
        }
        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context)
                ?.Inflate(Resource.Layout.generic_profile_list_section_header_layout, parent, false);
            return new GenericProfileListSectionViewHolder(view);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // When the total row is shown it takes row 0, so row 1 maps to entity 0. Without it,
            // rows map straight to entities.
            var overriddenItemRow = this._showTotalCell ? (indexPath.Row - 1) : indexPath.Row;
            if (holder is GenericProfileListItemViewHolder itemViewHolder)
            {
                if (_showTotalCell && indexPath.Row == 0)
                {
                    itemViewHolder?.SetTotalCellData(this._adultParticipants, this._childParticipants);
                    return;
                }
                if (_items[indexPath.Section].Entities[overriddenItemRow] is RecipientDisplayEntity profile)
                {
                    itemViewHolder?.SetData(_items[indexPath.Section].Entities[overriddenItemRow], OnItemClicked);
                }
                if (!_isItemClickable)
                {
                    itemViewHolder.DisableViewHolder();
                }
                // The divider is hidden only under the last entity. With 3 entities, mapped rows 0
                // and 1 show it and row 2 does not.
                var showDivider = overriddenItemRow != _items[indexPath.Section].Entities.Count - 1;
                itemViewHolder?.SetDividerVisibility(showDivider);
            }
        }
        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            if (holder is GenericProfileListSectionViewHolder sectionViewHolder)
            {
                sectionViewHolder?.SetData(_items[section].SectionName);
            }
        }
    }
}
