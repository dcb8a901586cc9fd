/*
 * Feeds the folder list into a RecyclerView as a single section. Each entry's runtime type picks
 * its cell layout: section headers, top-level inbox rows, or subfolder rows. Only subfolder rows
 * wire delete and update actions. Clicks from the view holders are re-raised as the adapter's
 * ItemClick, DeleteFolderClick and UpdateFolderClick events. The public IsEdit and IsDialog flags
 * are passed to every folder cell on bind, so changing them takes effect only after a rebind such
 * as EditFolder or UpdateData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Message;
using TellaRa.ViewModels.Message.MessageFolders;
using TellaRa.ViewModels.Message.MessageFolders.ListItems;
using TellaRa.ViewModels.Notification;

namespace TellaRa.Droid.Activities.Messages.MessageFolder
{
    /// <summary>
    /// Callback contract covering selection, create or edit, delete and update of a folder.
    /// </summary>
    public interface IMessageFolderAdapterDelegate
    {
        void OnItemSelect(IMessageFolderListItem folder);
        
        void CreateNewFolder(bool isEdit, IMessageFolderListItem folder);
        
        void OnDeleteClick(IMessageFolderListItem folder);
        
        void OnUpdateClick(IMessageFolderListItem folder);
    }

    public class MessageFolderAdapter: RecycleViewSectionAdapter
    {
        public event EventHandler<IMessageFolderListItem> ItemClick;
        public event EventHandler<IMessageFolderListItem> DeleteFolderClick;
        public event EventHandler<IMessageFolderListItem> UpdateFolderClick;

        /// <summary>
        /// Starts empty, so the list shows no rows until UpdateData is called.
        /// </summary>
        private List<IMessageFolderListItem> _folders = new List<IMessageFolderListItem>();
        /// <summary>
        /// One helper instance is shared by every view holder this adapter creates.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new ();
        public bool IsEdit;
        private NotificationMessageListViewModel _notificationVM;

        private const int FOLDER_CELL_SECTION = 0;
        private const int FOLDER_CELL_FOLDER = 1;
        private const int FOLDER_CELL_SUBFOLDER = 2;

        public bool IsDialog;

        /// <summary>
        /// Copies the sequence into a new list, then rebinds everything. A null sequence would
        /// throw in ToList.
        /// </summary>
        public void UpdateData(IEnumerable<IMessageFolderListItem> folders)
        {
            _folders = folders.ToList();
            NotifyDataSetChanged();
            
        }
    
        /// <summary>
        /// All rows live in the one section, so the row count is the full folder count.
        /// </summary>
        public override int ItemsInSectionCount(int section)
        {
            return _folders.Count;
        }

        public override int SectionCount()
        {
            return 1;
        }

        /// <summary>
        /// A view type outside the three cell codes gets no holder. GetItemViewTypeForCell only
        /// ever returns those three.
        /// </summary>
        protected override RecyclerView.ViewHolder OnCreateViewHolderForCell(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case FOLDER_CELL_FOLDER:
                    FolderItemViewHolder folderItemViewHolder = new FolderItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MessageFolderItemCell, parent, false), _stressClickHelper);
                    // Top-level folder cells are wired for opening only.
                    folderItemViewHolder.OpenFolder += (IMessageFolderListItem IMessageFolderListItem) => OnClick(IMessageFolderListItem);
                    return folderItemViewHolder;
                case FOLDER_CELL_SUBFOLDER:
                    var subFolderItemViewHolder = new SubFolderItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MessageSubFolderItemCell, parent, false), _stressClickHelper);

                    subFolderItemViewHolder.OpenFolder += (IMessageFolderListItem IMessageFolderListItem)
                                                          => OnClick(IMessageFolderListItem);

                    subFolderItemViewHolder.DeleteFolder += (IMessageFolderListItem IMessageFolderListItem)
                                                          => OnDeleteClick(IMessageFolderListItem);
                    subFolderItemViewHolder.UpdateFolder += (IMessageFolderListItem IMessageFolderListItem)
                                                          => OnUpdateClick(IMessageFolderListItem);
                    return subFolderItemViewHolder;
                case FOLDER_CELL_SECTION:
                    return new FolderSectionItemViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.FolderSectionCell, parent, false));
            }
            return null;
        }

        private void OnUpdateClick(IMessageFolderListItem folder)
        {
            UpdateFolderClick?.Invoke(this, folder);
        }

        private void OnDeleteClick(IMessageFolderListItem folder)
        {
            DeleteFolderClick?.Invoke(this, folder);
        }

        protected override void OnBindViewHolderForCell(RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            // Rows index straight into _folders, which relies on there being exactly one section.
            // A null entry leaves the recycled holder showing its previous data.
            IMessageFolderListItem viewModel = _folders[indexPath.Row];
            if (viewModel is null)
            {
                return;
            }
            switch (holder)
            {
                case FolderSectionItemViewHolder folderSectionItemViewHolder:
                    // The as cast yields null if a section holder is ever bound to a non-section
                    // item.
                    folderSectionItemViewHolder.SetData(viewModel as FolderSectionItem);
                    break;
                case FolderItemViewHolder folderItemViewHolder:
                    folderItemViewHolder.SetData(viewModel, IsEdit, IsDialog);
                    break;
                case SubFolderItemViewHolder subFolderItemViewHolder:
                    subFolderItemViewHolder.SetData(viewModel, IsEdit, IsDialog);
                    break;
            }
        }

        /// <summary>
        /// Rebinds every row so each cell redraws in or out of edit mode.
        /// </summary>
        public void EditFolder(bool isEdit)
        {
            IsEdit = isEdit;
            NotifyDataSetChanged();
        }

        private void OnClick(IMessageFolderListItem folder)
        {
            if (this != null)
            {
                ItemClick?.Invoke(this, folder);
            }
        }
        
        /// <summary>
        /// FolderSectionItem maps to a section cell, and either inbox header type maps to a folder
        /// cell. Every other item type falls through to a subfolder cell, which is the only cell
        /// with delete and update actions.
        /// </summary>
        public override int GetItemViewTypeForCell(IndexPath position)
        {
            IMessageFolderListItem viewModel = _folders[position.Row];
            switch (viewModel)
            {
                case FolderSectionItem _:
                    return FOLDER_CELL_SECTION;
                case FolderInboxHeaderItem _:
                case FolderCommonInboxHeaderItem _:
                    return FOLDER_CELL_FOLDER;
                default:
                    return FOLDER_CELL_SUBFOLDER;
            }
        }
        
        protected override void OnBindViewHolderForSection(RecyclerView.ViewHolder holder, int section)
        { }

        protected override RecyclerView.ViewHolder OnCreateViewHolderForSection(ViewGroup parent, int viewType)
        {
            return null;
        }
    }
}
