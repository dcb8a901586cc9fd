/*
 * Presents the revision history as sections, one per profile group. Each section header shows the
 * group's Profile, and its rows show the group's Revisions. The IndexPath passed in picks the
 * group by Section and the revision by Row.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels;
using TellaRa.ViewModels.MasterDataRevision;
using System.Collections.Generic;
using Exception = System.Exception;

namespace TellaRa.Droid.Activities.AdditionalMasterData.RevisionHistory
{
    public class AdditionalDataRevisionPageAdapter : RecycleViewSectionAdapter
    {
        List<MasterDataRevisionGroupByProfileViewModel> _groupByProfile;
        public AdditionalDataRevisionPageAdapter(List<MasterDataRevisionGroupByProfileViewModel> groupByProfile)
        {
            _groupByProfile = groupByProfile;
        }

        /// <summary>
        /// Row count of one section; for example, a group with 3 revisions yields 3 cells under its
        /// header.
        /// </summary>
        public override int ItemsInSectionCount(int section)
        {
            return _groupByProfile[section].Revisions.Count;
        }

        public override int SectionCount()
        {
            return _groupByProfile.Count;
        }

        /// <summary>
        /// The as cast yields null for any other holder type, and SetData then throws
        /// NullReferenceException, so cell holders must come from OnCreateViewHolderForCell.
        /// </summary>
        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            (holder as AdditionalDataHistoryItemViewHolder).SetData(_groupByProfile[indexPath.Section].Revisions[indexPath.Row]);
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
            (holder as AdditionalDataRevisionPageInstitutionProfileViewHolder).SetData(_groupByProfile[section].Profile);
        }

        /// <summary>
        /// Inflated without attaching; the RecyclerView attaches the row itself.
        /// </summary>
        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            return new AdditionalDataHistoryItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.overview_additional_data_history_item, parent, false)); 
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            return new AdditionalDataRevisionPageInstitutionProfileViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.overview_additional_data_history_institutionprofile_cell, parent, false));
        }
    }
}
