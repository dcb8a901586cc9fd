/*
 * Two contracts for document sharing. One holds an implicit-sharing permission override. The other
 * is a recipient that is also a search cell and a text control, with edit and implicit-sharing
 * flags.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums.Document;
using TellaRa.Interfaces;

namespace TellaRa.ViewModels.Document.SecureDocument.Sharing;

public interface IDocumentImplicitSharing
{
    ImplicitSharingPermissionOverride PermissionOverride { get; set; }
}

public interface IDocumentRecipient : ISearchRecipientCellData, IControlWithText
{
    bool CanEdit { get; set; }
    public bool IsImplicitSharing { get; set; }
}
