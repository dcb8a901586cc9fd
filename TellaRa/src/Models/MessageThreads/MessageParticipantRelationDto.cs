using TellaRa.Enums;
using TellaRa.Models.MessageThreads.Messages;

namespace TellaRa.Models.MessageThreads;

/// <summary>
/// An exatric copy of ${MessageRecipientRelationDto} for the "Detailed message views"
/// Since that new object is a near copy of its predecessor, which is used for the "Detailed message views",
/// We have to create a near identical class for old DTO to be usable in new API.
/// </summary>
public class MessageParticipantRelationDto
{
    public InstitutionRole Type { get; set; }
    /// <summary>
    /// The name is spelled this way, and JSON binding follows the property name.
    /// </summary>
    public string InstitutioName { get; set; }
    public string Class { get; set; }

    public List<MessagesStubbedChild> Children { get; set; }
}
