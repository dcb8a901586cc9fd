/*
 * Binds one revision row: the question text becomes the title, and the revision text becomes the
 * content with the updater name and update time bolded inside it.
 */
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.MasterDataRevision;

namespace TellaRa.Droid.Activities.AdditionalMasterData.RevisionHistory
{
    internal class AdditionalDataHistoryItemViewHolder : RecyclerView.ViewHolder
    {
        private Android.Widget.TextView _titleLabel;
        private Android.Widget.TextView _contentLabel;
        /// <summary>
        /// Both labels are looked up once here, and SetData reuses them on every rebind.
        /// </summary>
        public AdditionalDataHistoryItemViewHolder(Android.Views.View itemView) : base(itemView)
        {
            _titleLabel = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.OverviewAdditionalDataHistoryItemTitle);
            _contentLabel = itemView.FindViewById<Android.Widget.TextView>(Resource.Id.OverviewAdditionalDataHistoryItemContent);
        }

        public void SetData(MasterDataRevisionViewModel model)
        {
            _titleLabel.Text = model.QuestionText;
            _contentLabel.Text = model.RevisionText;
            var boldengParts = new string[] { model.UpdaterName, model.UpdateAt };
            AndroidHtmlUtils.BoldSubStrings(_contentLabel, boldengParts);
        }
    }
}
