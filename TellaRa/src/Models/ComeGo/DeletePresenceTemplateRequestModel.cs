/*
 * Request naming a presence template and the day its deletion starts from.
 */
namespace TellaRa.Models.ComeGo;

public class DeletePresenceTemplateRequestModel
{
    public string DeleteFromDay { get; set; }

    public long? PresentTemplateId { get; set; }
}
