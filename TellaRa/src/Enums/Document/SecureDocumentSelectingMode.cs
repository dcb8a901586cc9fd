namespace TellaRa.Enums.Document;

/// <summary>
/// Modes that decide how selecting secure documents behaves.
/// </summary>
public enum SecureDocumentSelectingMode
{
    Attachment,
    SecureDocumentExport,
    Normal,
    RemoveAssociation,
    SecureDocumentOverview,
    /// <summary>
    /// Not selecting: the overview is only browsed.
    /// </summary>
    Disabled
}
