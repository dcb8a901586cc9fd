/*
 * Lays out one row inside a message bundle and draws the connector lines that join it to its
 * neighbours. SetSubjectFieldText hides the subject unless the row is a regular message reply.
 * SetFoldOutVisibility first hides all six segment lines. It then shows either the plain fold-out
 * line set or the reply-to-creator line set, depending on the bundle kind. Finally it enables at
 * most one segment, chosen by the row's position type, and skips this step for a lone fold-out
 * cell.
 */
using TellaRa.Enums.Messages;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.Droid.Utils;
using Android.Widget;
using Android.Graphics;
using System;

namespace TellaRa.Droid.Activities.Messages {
    public class MessageThreadViewHolderFoldOutCell : MessageThreadViewHolder {
        public MessageThreadViewHolderFoldOutCell(MessagesOverviewListAdapter adapter, HandlingStressClickHelper stressHelper)
            : base(adapter, stressHelper) {
        }

        /// <summary>
        /// Only hides the subject; for RegularMessageReply rows the subject view is left as it is.
        /// </summary>
        protected override void SetSubjectFieldText(MessageOverviewCellData cellData, string searchString) {
            if (cellData.BundledMessageType != BundledMessageType.RegularMessageReply) {
                Utils.Utils.SetVisibility(CellSubject, false);
            }
        }

        public void SetFoldOutVisibility(MessageOverviewCellData cellData, bool isOnlyFoldOutCell) {
            // Resetting first matters because view holders are reused, so a segment shown for an
            // earlier row would otherwise stay visible next to the new one.
            HideFoldOutVisibility();
            var isReplyToCreatorBundle = cellData.IsBundledMessageOfReplyToCreator;

            // The two line groups exclude each other: plain bundles show the fold-out lines and
            // centre dot, while reply-to-creator bundles show their own lines.
            Utils.Utils.SetVisibility(FoldOutLinesView, !isReplyToCreatorBundle);
            Utils.Utils.SetVisibility(FoldOutCenterDot, !isReplyToCreatorBundle);
            Utils.Utils.SetVisibility(ReplyToCreatorBundleLinesView, isReplyToCreatorBundle);

            // For example, a reply-to-creator RegularReplyToAll row is Visible, but a
            // reply-to-creator RegularMessageReply row or any plain row is Invisible, which keeps
            // its layout space.
            ReplyToCreatorBundleCurvedLine.Visibility = isReplyToCreatorBundle && cellData.BundledMessageType != BundledMessageType.RegularMessageReply
                ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
            // The background follows read or draft state even while the line is invisible.
            ReplyToCreatorBundleCurvedLine.SetBackgroundResource(cellData.IsReadOrDraft
                ? Resource.Drawable.customborder_reply_to_creator_bundle_body_bottom
                : Resource.Drawable.customborder_reply_to_creator_bundle_body_bottom_unread);

            // A lone cell gets no segment, so after the reset none of the six lines shows.
            if (isOnlyFoldOutCell) {
                return;
            }

            // Each listed type turns on exactly one segment, and any other type leaves all six
            // hidden.
            switch (cellData.BundledMessageType) {
                case BundledMessageType.FirstMessage:
                    Utils.Utils.SetVisibility(FoldOutLineTop, true);
                    break;
                case BundledMessageType.MiddleMessage:
                    Utils.Utils.SetVisibility(FoldOutLineMiddle, true);
                    break;
                case BundledMessageType.LastMessage:
                    Utils.Utils.SetVisibility(FoldOutLineBottom, true);
                    break;
                case BundledMessageType.RegularMessageReply:
                    Utils.Utils.SetVisibility(ReplyToCreatorBundleTopLine, true);
                    break;
                case BundledMessageType.RegularReplyToAll:
                    Utils.Utils.SetVisibility(ReplyToCreatorBundleMiddleLine, true);
                    break;
                case BundledMessageType.SystemMessageRepliedToAll:
                    Utils.Utils.SetVisibility(ReplyToCreatorBundleBottomLine, true);
                    break;
            }
        }

        private void HideFoldOutVisibility() {
            Utils.Utils.SetVisibility(FoldOutLineTop, false);
            Utils.Utils.SetVisibility(FoldOutLineMiddle, false);
            Utils.Utils.SetVisibility(FoldOutLineBottom, false);
            Utils.Utils.SetVisibility(ReplyToCreatorBundleTopLine, false);
            Utils.Utils.SetVisibility(ReplyToCreatorBundleMiddleLine, false);
            Utils.Utils.SetVisibility(ReplyToCreatorBundleBottomLine, false);
        }
    }
}
