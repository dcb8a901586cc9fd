/*
 * Lists child entries in a RecyclerView and reports taps through OnItemClick. Each row gets one
 * click handler when its holder is created, and that handler passes on whatever child the holder
 * currently shows. After a holder is rebound to another position, its tap therefore reports the
 * new child, not the one shown when the row was inflated.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.DataManager;

namespace TellaRa.Droid.Activities.ComeGo.TimesTab
{
    class ComeGoTimesTabChooseChildAdapter : RecyclerView.Adapter
    {
        public Action<ComeGoConfigurationChildViewModel> OnItemClick { get; set; }
        public List<ComeGoConfigurationChildViewModel> Children { get; set; } = new List<ComeGoConfigurationChildViewModel>();

        /// <summary>
        /// A null or empty Children list gives zero rows.
        /// </summary>
        public override int ItemCount => Children?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((ViewTimesChildViewHolder)holder).SetData(Children[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ComeGo_Time_ChildList_Item, parent, false);
            var holder = new ViewTimesChildViewHolder(itemView);
            // Attached once per created holder, not per bind, so recycled rows don't pile up
            // handlers.
            itemView.Click += (sender, obj) =>
            {
                OnItemClick(holder.Child);
            };

            return holder;
        }
    }
}
