namespace TellaRa.Models.MessageThreads.AutoReply.Argument;

/// <summary>
/// An auto reply message to a mail. Currently in production in AULA, the replies can't be set
/// to a specific institution profile/mailbox owner, instead all the child inst profile.
/// </summary>
public class SetAutoReplyArguments
{
    public string ReplyText { get; set; }

    /// <summary>
    /// Null means the auto reply has no end.
    /// </summary>
    public DateTime? EndDateTime { get; set; }

    public DateTime StartDateTime { get; set; }
}
