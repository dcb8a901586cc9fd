/*
 * Holds the request for attaching a message thread to a secure document, with its title.
 */
using TellaRa.Models.Messages.AttachMessagesToSecureDocument;

namespace TellaRa.ViewModels.Document.Edition;

public class MessageInfo
{
    public AttachMessagesToSecureDocumentRequest Request { get; set; }

    public string Title { get; set; }
}
