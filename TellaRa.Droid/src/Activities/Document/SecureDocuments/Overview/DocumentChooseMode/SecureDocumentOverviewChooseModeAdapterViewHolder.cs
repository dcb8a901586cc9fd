/*
 * Binds one row of a secure document list in choose mode. The constructor looks up the checkbox
 * square, tick image and remove button in the row view and wires the remove tap, which passes the
 * bound document's id to OnRemoveFromListClickAction. The other methods toggle the checkbox and
 * remove button visibility, the tick and selected state, and a background color chosen by the
 * shareable flag. Only the visibility change is posted to the main thread.
 */
using System;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview.DocumentChooseMode
{
    public class SecureDocumentOverviewChooseModeAdapterViewHolder : BaseSecureDocumentRecycleViewHolder
    {
        private readonly ImageView _imageView;
        private readonly View _itemView;
        private readonly ImageView _removeImageView;
        private readonly RelativeLayout _checkboxLayout;
        public Action<long> OnRemoveFromListClickAction;

        public SecureDocumentOverviewChooseModeAdapterViewHolder(View itemView) : base(itemView)
        {
            _itemView = itemView;
            _checkboxLayout = _itemView.FindViewById<RelativeLayout>(Resource.Id.square);
            _imageView = _itemView.FindViewById<ImageView>(Resource.Id.tickImageView);
            _removeImageView = _itemView.FindViewById<ImageView>(Resource.Id.removeFromListButton);
            // Removing the handler before adding it leaves this handler attached exactly once.
            _removeImageView.Click -= OnRemoveFromListClick;
            _removeImageView.Click += OnRemoveFromListClick;
        }

        private void OnRemoveFromListClick(object sender, EventArgs e)
        {
            // Removal is reported only while the association mode is Confirm; in any other mode the
            // tap is ignored.
            if (SecureDocumentSimpleViewModel.AssociationMode.Value != TellaRa.Enums.AssociationModeEnum.Confirm)
            {
                return;
            }
            
            // Sends the id of the document bound to this holder; if no action is assigned, nothing
            // is sent.
            OnRemoveFromListClickAction?.Invoke(SecureDocumentSimpleVm.Id);
        }

        public void UpdateCheckboxAndRemoveButtonVisibility(bool shouldShowCheckBox, bool shouldShowRemoveButton)
        {
            // The visibility changes run later inside the posted callback, not before this method
            // returns.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // The null-conditionals skip any view that FindViewById did not find in the row
                // layout.
                _checkboxLayout?.SetVisibility(shouldShowCheckBox);
                _removeImageView?.SetVisibility(shouldShowRemoveButton);
            });
        }


        public void SetShareableBackgroundColor(bool isShareable)
        {
            ItemView.SetBackgroundColor(isShareable
                ? ItemView.Context.Resources.GetColor(Resource.Color.navStatusBar)
                : ItemView.Context.Resources.GetColor(Resource.Color
                    .secure_document_overview_background_non_shareable));
        }

        internal void SetSelected(bool isSelecting)
        {
            // The row's Selected state is set together with the drawable, so view state that
            // depends on selection follows the tick image.
            _imageView.SetImageResource(isSelecting ? Resource.Drawable.Aa_ic_tick : Resource.Drawable.Aa_circle);
            _itemView.Selected = isSelecting;
        }
    }
}
