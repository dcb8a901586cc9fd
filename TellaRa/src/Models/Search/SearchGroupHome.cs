/*
 * Identifies a group home by id and name, together with its OtpInboxId.
 */
namespace TellaRa.Models.Search;

public class SearchGroupHome
{
    public string Name { get; set; }
    public long OtpInboxId { get; set; }
    public long Id { get; set; }
}
