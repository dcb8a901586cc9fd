/*
 * Feeds a sectioned RecyclerView from a list of grouping view models: each grouping becomes one
 * section, whose header shows its role as friendly text, and each of its members becomes one row.
 * The base adapter uses SectionCount and ItemsInSectionCount to lay out positions. It then calls
 * the create and bind pairs with either a section index or an IndexPath. Both bind methods read
 * from the single list built in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Enums;
using TellaRa.Models.Groups;
using TellaRa.ViewModels;

namespace TellaRa.Droid.Activities.Common.GenericProfileList
{
    public class GenericProfileListAdapter : RecycleViewSectionAdapter
    {
        readonly List<GroupMembershipGroupingByProfileTypeViewModel> _item;

        public GenericProfileListAdapter(IEnumerable<GroupMembershipGroupingByProfileTypeViewModel> items)
        {
            // ToList enumerates the sequence once, so the section indices stay fixed. Items added
            // to the source sequence later do not appear.
            _item = items.ToList();
        }

        public override int SectionCount()
        {
            return _item.Count;
        }

        public override int ItemsInSectionCount(int section)
        {
            // A grouping with no members still counts as a section but contributes zero rows; for
            // example, groupings with 3 and 0 members give two sections holding 3 and 0 rows.
            return _item[section].Members.Count;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            return new GenericProfileListItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.generic_profile_list_item, parent, false));
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            return new GenericProfileListSectionViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.generic_grouping_header, parent, false));
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // Section picks the grouping and Row picks the member within it, so IndexPath (1, 2)
            // is the third member of the second grouping; its display fields are copied into a
            // fresh RecipientDisplayEntity for the holder.
            var member = _item[indexPath.Section].Members[indexPath.Row];
            (holder as GenericProfileListItemViewHolder).SetData(new RecipientDisplayEntity
            {
                ImageViewModel = member.ImageViewModel,
                RegularText = member.RegularText,
                BoldText = member.BoldText,
                RecipientViewModel = member.RecipientViewModel
            });
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            (holder as GenericProfileListSectionViewHolder).SetData(_item[section].Role.ToFriendlyString());
        }
    }
}
