/*
 * Builds the rows of the plain document list on top of BaseSecureDocumentOverviewAdapter. Each
 * row's action buttons are wired once, when its holder is created, so a recycled holder keeps its
 * handlers and only its bound document changes.
 */
using Android.Content;
using Android.Views;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

/// <summary>
/// The plain overview list: each row carries the actions that the document allows (edit, view
/// revisions, lock, share, export, delete, more), and a tap on one is reported through
/// OnActionClicked with the tapped view.
/// </summary>
public class SecureDocumentOverviewAdapter : BaseSecureDocumentOverviewAdapter
{
    /// <summary>
    /// Set by whoever owns the list. While it is null, taps on the action buttons do nothing.
    /// </summary>
    public OnSecureDocumentItemActionClicked OnActionClicked;

    public SecureDocumentOverviewAdapter(Context context, SecureDocumentOverviewPageViewModel pageViewModel, bool isGuardian)
        : base(context, pageViewModel)
    {
    }

    protected override BaseSecureDocumentRecycleViewHolder CreateViewHolder(ViewGroup parent)
    {
        var view = LayoutInflater.From(parent.Context)
            .Inflate(Resource.Layout.secure_document_overview_item, parent, false);
        var holder = new SecureDocumentRecycleViewHolder(view, Context);
        AddAction(holder, holder.EditActionBtn, OverviewSecureDocumentActionEnum.Edit);
        AddAction(holder, holder.ViewRevisionTextBtn, OverviewSecureDocumentActionEnum.ViewRevision);
        AddAction(holder, holder.LockDocumentBtn, OverviewSecureDocumentActionEnum.UpdateLockStatus);
        AddAction(holder, holder.ShareWithActionBtn, OverviewSecureDocumentActionEnum.Share);
        AddAction(holder, holder.DownloadDocumentBtn, OverviewSecureDocumentActionEnum.ExportPdf);
        AddAction(holder, holder.DeleteDocumentBtn, OverviewSecureDocumentActionEnum.Delete);
        AddAction(holder, holder.MoreActionsDocumentBtn, OverviewSecureDocumentActionEnum.More);
        return holder;
    }

    /// <summary>
    /// The handler reads holder.SecureDocumentSimpleVm at tap time instead of capturing a document,
    /// so after a rebind it reports the row's current document. A holder that is not yet bound
    /// reports nothing, and sender is handed on as the tapped view.
    /// </summary>
    private void AddAction(BaseSecureDocumentRecycleViewHolder holder, View button, OverviewSecureDocumentActionEnum action)
    {
        button.Click += (sender, _) =>
        {
            if (holder.SecureDocumentSimpleVm != null)
                OnActionClicked?.Invoke(holder.SecureDocumentSimpleVm, action, sender as View);
        };
    }
}
