/*
 * Actions in a message thread cell's more menu, numbered 0 to 2.
 */
namespace TellaRa.Enums.Messages;

public enum MessageThreadCellMoreMenuActionEnum
{
    MoveToFolder,
    MarkAsImportant,
    Forward
}
