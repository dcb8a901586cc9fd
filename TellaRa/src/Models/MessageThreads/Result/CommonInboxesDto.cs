using TellaRa.Enums.Messages;
using TellaRa.Models.MessageThreads.Folders;

namespace TellaRa.Models.MessageThreads.Result;

/// <summary>
/// A common inbox with its folders and participants.
/// </summary>
public class CommonInboxesDto
{
    public long Id { get; set; }

    public string Name { get; set; }

    public string Address { get; set; }

    public IList<Folder> Folders { get; set; }

    public IList<MessagingParticipantDto> Participants { get; set; }

    public CommonInboxType CommonInboxType { get; set; }
    
    /// <summary>
    /// AT has moved the Institution code to the ${MessagingAccount}.Participants[0] (object with 1 nested).
    /// To maintain the structure before this change, i have moved it up here
    /// </summary>
    public string InstitutionCode { get; set; }

    public string InstitutionName { get; set; }
}
