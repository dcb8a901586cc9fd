using TellaRa.Models.ProfileModels;

namespace TellaRa.Models.Consents;

/// <summary>
/// The consent answers of one institution profile.
/// </summary>
public class InstitutionProfileConsentDTO
{
    public InstitutionProfileConsent InstitutionProfile { get; set; }

    public List<ConsentResponsesDTO> ConsentResponses { get; set; }
}
