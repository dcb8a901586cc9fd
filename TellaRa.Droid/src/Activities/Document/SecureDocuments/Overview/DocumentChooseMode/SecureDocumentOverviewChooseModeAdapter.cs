using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums;
using TellaRa.Enums.Document;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using TellaRa.ViewModels.Document.SecureDocument.Selecting;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview.DocumentChooseMode
{
    /// <summary>
    /// The list in which documents are picked: a tap selects or unselects a row (with IsMultiple
    /// off, a new pick replaces the old one), select-all picks every loaded row, and while the
    /// picked documents are confirmed a row can be taken off the list.
    /// </summary>
    public class SecureDocumentOverviewChooseModeAdapter : BaseSecureDocumentOverviewAdapter
    {
        private readonly SecureDocumentSelectingArguments _selectingArguments;
        public Action OnItemRemoved;

        public SecureDocumentOverviewChooseModeAdapter(Context context, SecureDocumentOverviewPageViewModel pageViewModel,
            SecureDocumentSelectingArguments selectingArguments, bool shouldShowHeader) : base(context, pageViewModel)
        {
            _selectingArguments = selectingArguments ?? new SecureDocumentSelectingArguments();
            pageViewModel.ShouldShowHeader = shouldShowHeader;
            IsSelectingList = _selectingArguments.SelectedDocuments?.Select(document => document.Id).ToList() ?? new List<long>();
        }

        /// <summary>
        /// The ids of the picked documents.
        /// </summary>
        public List<long> IsSelectingList { get; set; }

        protected override BaseSecureDocumentRecycleViewHolder CreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.secure_document_choose_mode_item, parent, false);
            var holder = new SecureDocumentOverviewChooseModeAdapterViewHolder(view);
            holder.OnRemoveFromListClickAction = RemoveDocument;
            holder.ItemView.Click += (_, _) => ToggleSelection(holder);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            if (holder is not SecureDocumentOverviewChooseModeAdapterViewHolder chooseHolder || chooseHolder.SecureDocumentSimpleVm == null)
                return;
            var isConfirming = SecureDocumentSimpleViewModel.AssociationMode.Value == AssociationModeEnum.Confirm;
            chooseHolder.UpdateCheckboxAndRemoveButtonVisibility(!isConfirming, isConfirming);
            // Only sharing picks are limited to shareable documents; the others are marked.
            chooseHolder.SetShareableBackgroundColor(
                _selectingArguments.SelectingMode != SecureDocumentSelectingMode.SecureDocumentOverview
                || chooseHolder.SecureDocumentSimpleVm.IsShareable);
            chooseHolder.SetSelected(IsSelectingList.Contains(chooseHolder.SecureDocumentSimpleVm.Id));
        }

        /// <summary>
        /// Registered before the base adapter's click, so it runs before OnItemClick and the
        /// listener reads the new selection.
        /// </summary>
        private void ToggleSelection(SecureDocumentOverviewChooseModeAdapterViewHolder holder)
        {
            var document = holder.SecureDocumentSimpleVm;
            if (document == null || SecureDocumentSimpleViewModel.AssociationMode.Value == AssociationModeEnum.Confirm)
                return;
            if (_selectingArguments.SelectingMode == SecureDocumentSelectingMode.SecureDocumentOverview && !document.IsShareable)
                return;
            if (!IsSelectingList.Remove(document.Id))
            {
                if (!_selectingArguments.IsMultiple)
                    IsSelectingList.Clear();
                IsSelectingList.Add(document.Id);
            }
            NotifyDataSetChanged();
        }

        private void RemoveDocument(long documentId)
        {
            var document = DocumentSource.FirstOrDefault(d => d.Id == documentId);
            if (document != null)
                DocumentSource.Remove(document);
            IsSelectingList.Remove(documentId);
            OnItemRemoved?.Invoke();
        }

        /// <summary>
        /// With select-all on, every loaded document is picked, also those of a page loaded
        /// later.
        /// </summary>
        public void NotifySelectAll()
        {
            if (PageViewModel.IsSelectAllObservable.Value)
            {
                var selectable = DocumentSource.Where(document =>
                    _selectingArguments.SelectingMode != SecureDocumentSelectingMode.SecureDocumentOverview || document.IsShareable);
                foreach (var document in selectable)
                {
                    if (!IsSelectingList.Contains(document.Id))
                        IsSelectingList.Add(document.Id);
                }
            }
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Select-all turned off unpicks everything.
        /// </summary>
        public void ClearSelectedSecureDocumentsIfNeeded()
        {
            if (!PageViewModel.IsSelectAllObservable.Value)
                IsSelectingList.Clear();
        }

        public SecureDocumentSelectingResultModel GetSelectedSecureDocuments() => new SecureDocumentSelectingResultModel
        {
            Documents = DocumentSource.Where(document => IsSelectingList.Contains(document.Id)).ToList()
        };
    }
}
