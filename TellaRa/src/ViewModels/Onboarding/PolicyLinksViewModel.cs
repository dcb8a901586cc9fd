/*
 * Pairs a policy document with its institution, exposing the document's title and attachment file
 * URL for building links.
 */
using TellaRa.Models.Document;
using TellaRa.Models.Institutions;

namespace TellaRa.ViewModels.Onboarding;

public class PolicyLinksViewModel
{
    public string Name => CommonFile.Title;
    public CommonFileDto CommonFile {get; set;}
    public string Url => CommonFile.Attachment?.File?.Url;
    public InstitutionIdentity Institution {get; set;}
}
