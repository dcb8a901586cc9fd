/*
 * Feeds a RecyclerView with daily overview rows: each row inflates comegopickup_item into a
 * DailyOverviewItemViewHolder and binds the item at its position. Holders get their event handlers
 * when attached to the window and lose them when detached, so only on-screen rows keep handlers.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.ViewModels.ComeGo.ParentsDailyOverview;
using System.Collections.Generic;

namespace TellaRa.Droid.Activities.ComeGo.DailyOverviewTab
{
    public class DailyOverviewAdapter : RecyclerView.Adapter
    {
        private List<ParentsDailyOverviewItemViewModel> _data = new();

        public DailyOverviewAdapter()
        {
        }

        /// <summary>
        /// Stores the given list reference and raises no change notification itself.
        /// </summary>
        public void SetData(List<ParentsDailyOverviewItemViewModel> viewModel)
        {
            _data = viewModel;
        }

        public override int ItemCount => _data.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Skips binding when the position is past the end of the list, which can happen if a
            // shorter list was set without a matching notification.
            if (_data.Count <= position)
            {
                return;
            }

            ((DailyOverviewItemViewHolder) holder).BindData(_data[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.comegopickup_item, parent, false);
            return new DailyOverviewItemViewHolder(itemView);
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            base.OnViewAttachedToWindow(holder);
            if (holder is DailyOverviewItemViewHolder viewHolder)
            {
                viewHolder.SetEventHandlers();
            }
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            base.OnViewDetachedFromWindow(holder);
            if (holder is DailyOverviewItemViewHolder viewHolder)
            {
                viewHolder.UnsetEventHandlers();
            }
        }
    }
}
