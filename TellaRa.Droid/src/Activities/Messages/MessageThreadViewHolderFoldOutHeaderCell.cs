/*
 * Header row of a message bundle. It puts the bundle's expand-button text in the message field and
 * shows a fold-out arrow. SetFoldOutButtonVisibility always makes the arrow visible with the grey
 * collapsed image. SetUnfoldButton can then swap it for the rotated image while the bundle is
 * open.
 */
using TellaRa.ViewModels.MessageThreads;
using TellaRa.Droid.Utils;
using Android.Widget;

namespace TellaRa.Droid.Activities.Messages {
    public class MessageThreadViewHolderFoldOutHeaderCell : MessageThreadViewHolder {
        public MessageThreadViewHolderFoldOutHeaderCell(MessagesOverviewListAdapter adapter, HandlingStressClickHelper stressHelper)
            : base(adapter, stressHelper) {
        }

        protected override void SetDescriptionFieldText(MessageOverviewCellData cellData, string searchString) {
            CellMessage.Text = cellData.BundleExpandButtonText;
        }

        protected override void SetFoldOutButtonVisibility() {
            CellFoldOutArrow.Visibility = Android.Views.ViewStates.Visible;
            CellFoldOutArrow.SetImageResource(Resource.Drawable.ic_arrow_drop_down_grey);
        }

        public void SetUnfoldButton(bool isUnfolded) {
            // Passing false restores the same grey image that SetFoldOutButtonVisibility sets.
            CellFoldOutArrow.SetImageResource(isUnfolded ? Resource.Drawable.ic_arrow_drop_down_rotate_180 : Resource.Drawable.ic_arrow_drop_down_grey);
        }
    }
}
