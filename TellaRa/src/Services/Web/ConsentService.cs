/*
 * Reads and writes the consents of institution profiles, with one Get and one SimplePost against
 * the consents endpoints.
 */
using TellaRa.Configuration;
using TellaRa.DTOs.Consent;
using TellaRa.Models.Consents;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web;

public class ConsentService : SimpleService
{
    /// <summary>
    /// Without an id the signed-in user's own consents are fetched; with one, those of that
    /// institution profile.
    /// </summary>
    public async Task<AulaServiceResponse<List<InstitutionProfileConsentDTO>>> GetConsents(long? institutionProfileId = null, bool isOnboarding = false)
    {
        // With no id, the key is left out of the query entirely rather than sent empty;
        // isOnboarding is sent in both cases.
        if (institutionProfileId.HasValue)
            return await Get<List<InstitutionProfileConsentDTO>>(Urls.GET_CONSENTS, new { institutionProfileId = institutionProfileId.Value, isOnboarding });

        return await Get<List<InstitutionProfileConsentDTO>>(Urls.GET_CONSENTS, new { isOnboarding });
    }

    public async Task<AulaServiceResponse<bool>> PostConsents(List<ProfileConsentUpdatesDTO> consentUpdates)
    {
        // The list is wrapped under instProfileConsentUpdates in the body.
        return await SimplePost(Urls.POST_CONSENTS, new { instProfileConsentUpdates = consentUpdates });
    }
}
