using TellaRa.Enums;
using TellaRa.Mapper;

namespace TellaRa.Models.MessageThreads.Messages;

/// <summary>
/// An exatric copy of ${MessageParticipantRelationDto} for the "Basic message views"
/// </summary>
public class MessageRecipientRelationDto
{
    /// <summary>
    /// THIS as STRING is for DTO <-> API PURPOSES
    /// ONLY, USE ${UserRelationType} on Frontend
    /// </summary>
    public string Type { get; set; }

    /// <summary>
    /// Runs both ways through AutoMapper on every access, so the backing value is always Type.
    /// </summary>
    public InstitutionRole UserRelationType
    {
        get => AutoMapperConfig.AulaMapper.Map<InstitutionRole>(Type);
        // Setting this overwrites Type with the mapped string.
        set => Type = AutoMapperConfig.AulaMapper.Map<string>(value);
    }

    public string Class { get; set; }

    public List<MessagesStubbedChild> Children { get; set; }

    public string InstitutionName { get; set; }
}
