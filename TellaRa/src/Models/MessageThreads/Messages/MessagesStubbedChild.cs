/*
 * Minimal child record: id, display name, class and institution name.
 */
namespace TellaRa.Models.MessageThreads.Messages;

public class MessagesStubbedChild
{
    public long Id { get; set; }

    public string DisplayName { get; set; }

    public string Class { get; set; }

    public string InstitutionName { get; set; }
}
