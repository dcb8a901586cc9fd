/*
 * Supplies the recipient institution profile ids for attachment sharing, asynchronously.
 */
namespace TellaRa.Interfaces;

public interface IDocumentAttachmentSharingDelegate
{
    Task<List<long>> GetRecipientInstitutionProfileIds();
}
