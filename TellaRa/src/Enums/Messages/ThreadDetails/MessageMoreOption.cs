/*
 * Per-message options Edit, Delete and Forward, numbered 0 to 2.
 */
namespace TellaRa.Enums.Messages.ThreadDetails;

public enum MessageMoreOption
{
    Edit,
    Delete,
    Forward
}
