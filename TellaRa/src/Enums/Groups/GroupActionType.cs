/*
 * Whether a group action leaves or joins: Leave 0, Join 1.
 */
namespace TellaRa.Enums.Groups;

public enum GroupActionType
{
    Leave,
    Join
}
