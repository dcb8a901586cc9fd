/*
 * Lists attached files and links in a sectioned list for the editor, each row with a remove
 * button. Section 0 shows FileAttachmentList and section 1 shows LinkAttachmentList. A remove tap
 * on a row raises OnRequestDeleteItem with that row's IndexPath through the click helper, and the
 * subscriber is left to change the lists.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.RichEditor.File;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.CustomViews.Editor
{
    public class AttachmentSelectionListAdapter : RecycleViewSectionAdapter
    {

        /// <summary>
        /// Both lists are read without null checks, so they must be set before the list asks for
        /// counts.
        /// </summary>
        public List<AulaEditionFileViewModel> FileAttachmentList { get; set; }
        public List<AulaEditionLinkFileModel> LinkAttachmentList { get; set; }

        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        public bool AllowToDelete { get; set; }  = true;

        public event Action<IndexPath> OnRequestDeleteItem;

        public AttachmentSelectionListAdapter(List<AulaEditionFileViewModel> fileAttachmentList,
            List<AulaEditionLinkFileModel> linkAttachmentList)
        {
            FileAttachmentList = fileAttachmentList;
            LinkAttachmentList = linkAttachmentList;
        }

        /// <summary>
        /// The click goes through the helper's Run before the delete request is raised.
        /// </summary>
        private void OnCloseBtnClick(IndexPath position)
        {
            _stressClickHelper.Run(() =>
            {
                OnRequestDeleteItem?.Invoke(position);
            });
        }

        public override int SectionCount()
        {
            return 2;
        }

        /// <summary>
        /// Any section other than 0 is counted from the link list.
        /// </summary>
        public override int ItemsInSectionCount(int section)
        {
            if (section == 0)
            {
                return FileAttachmentList.Count;
            }
            else
            {
                return LinkAttachmentList.Count;
            }
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            AttachmentSelectionListViewHolder vh = new AttachmentSelectionListViewHolder(LayoutInflater.From(parent.Context).
                Inflate(Resource.Layout.attachment_view_field_Item, parent, false));
            // Each holder is wired once when it is created; the IndexPath comes from the holder's
            // latest bind.
            vh.OnCloseClicked += OnCloseBtnClick;
            vh.RemoveImageView.ContentDescription = AulaEditionFileViewModel.DeleteAccessbilityText;
            return vh;
        }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            // No header views are created; the section bind below does nothing.
            return null;
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            AttachmentSelectionListViewHolder viewHolder = holder as AttachmentSelectionListViewHolder;
            if (viewHolder != null)
            {
                if (indexPath.Section == 0)
                {
                    // Rows in section 0 index the file list, and rows in every other section index
                    // the link list.
                    viewHolder.BindData(FileAttachmentList[indexPath.Row], indexPath);
                }
                else
                {
                    viewHolder.BindData(LinkAttachmentList[indexPath.Row], indexPath);
                }

                // Set on every bind so reused holders match the current AllowToDelete.
                viewHolder.RemoveImageView.Visibility = (AllowToDelete ? ViewStates.Visible : ViewStates.Gone);
            }
        }

        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        {
        }
    }
}
