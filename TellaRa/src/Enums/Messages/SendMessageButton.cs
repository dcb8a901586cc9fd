/*
 * Which reply button was used: REPLY_SINGLE 0 or REPLY_ALL 1.
 */
namespace TellaRa.Enums.Messages;

public enum SendMessageButton
{
    REPLY_SINGLE,
    REPLY_ALL,
}
