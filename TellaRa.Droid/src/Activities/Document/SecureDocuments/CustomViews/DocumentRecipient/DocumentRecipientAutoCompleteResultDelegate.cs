using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews.AutoCompleteControl.ResultTable;
using TellaRa.Droid.CustomViews.AutoCompleteSelectionList;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.CustomViews.DocumentRecipient;

/// <summary>
/// The rows of the recipients a document is shared with: beside the name and the remove button,
/// each document recipient has a switch for whether it may edit the document.
/// </summary>
public class DocumentRecipientAutoCompleteResultDelegate : AutoCompleteControlResultTableDelegate
{
    public DocumentRecipientAutoCompleteResultDelegate(Context context) : base(context)
    {
    }

    public override BaseAulaAutoCompleteSelectionListResultViewHolder<IControlWithText> CreateView(ViewGroup parent, int viewType)
        => new DocumentRecipientViewHolder(LayoutInflater.From(parent.Context)
            .Inflate(Resource.Layout.secure_document_recipient_item, parent, false));

    public override void BindView(RecyclerView.ViewHolder holder, IControlWithText data)
    {
        base.BindView(holder, data);
        ((DocumentRecipientViewHolder)holder).BindRecipient(data as IDocumentRecipient);
    }

    private class DocumentRecipientViewHolder : BaseAulaAutoCompleteSelectionListResultViewHolder<IControlWithText>
    {
        private readonly Switch _canEditSwitch;
        private IDocumentRecipient _recipient;

        public DocumentRecipientViewHolder(View itemView) : base(itemView)
        {
            TextView = itemView.FindViewById<TextView>(Resource.Id.selected_recipient_item_name_label);
            RemoveImageView = itemView.FindViewById<ImageView>(Resource.Id.selected_recipient_item_remove_btn);
            DeleteContainerLayout = itemView.FindViewById<RelativeLayout>(Resource.Id.delete_container);
            _canEditSwitch = itemView.FindViewById<Switch>(Resource.Id.selected_recipient_item_can_edit);
            _canEditSwitch.Text = ProfileRecipientViewModel.CanEditTitleText;
            _canEditSwitch.CheckedChange += (_, e) =>
            {
                if (_recipient != null)
                    _recipient.CanEdit = e.IsChecked;
            };
        }

        public override TextView TextView { get; protected set; }
        public override ImageView RemoveImageView { get; protected set; }
        public override RelativeLayout DeleteContainerLayout { get; protected set; }

        /// <summary>
        /// Only document recipients get the switch; the recipient is set after the switch so that
        /// setting its state does not count as a change.
        /// </summary>
        public void BindRecipient(IDocumentRecipient recipient)
        {
            _recipient = null;
            _canEditSwitch.Visibility = recipient == null ? ViewStates.Gone : ViewStates.Visible;
            _canEditSwitch.Checked = recipient?.CanEdit ?? false;
            _recipient = recipient;
        }
    }
}
