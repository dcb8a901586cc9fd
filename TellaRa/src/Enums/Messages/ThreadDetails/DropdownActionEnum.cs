/*
 * Eleven thread drop-down actions, numbered AddRecipient 0 through CreateDocument 10.
 */
namespace TellaRa.Enums.Messages.ThreadDetails;

public enum DropdownActionEnum
{
    AddRecipient,
    Forwarding,
    ToggleMute,
    Leave,
    ToggleSensitive,
    ExportThreadToDocument,
    MarkAsImportant,
    MoveToFolder,
    Delete,
    ToggleReadStatus,
    CreateDocument
}
