/*
 * Loads and saves institution-profile consents through ConsentService, mapping the DTOs to
 * SingleInstitutionProfileConsentViewModel lists with AutoMapper. The loaders differ in how errors
 * surface. The general and by-id variants replace the message when no profile has any consent
 * responses. The onboarding variant ignores errors and records on ProfileManager that consents
 * exist. Saving first filters out profiles without updates, so nothing is sent when nothing
 * changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DTOs.Consent;
using TellaRa.Mapper;
using TellaRa.Services.Singleton;
using TellaRa.Services.Web;
using TellaRa.ViewModels.Consent;
using I18NPortable;

namespace TellaRa.ServiceManagers;

public class ConsentServiceManager : GenericServiceManager<ConsentService>
{
    public ConsentServiceManager() : base(new ConsentService()) { }

    public async Task<List<SingleInstitutionProfileConsentViewModel>> GetConsents()
    {
        var result = await Service.GetConsents();

        if (result.Data != null)
        {
            // True when at least one DTO has a non-empty ConsentResponses. For example, two DTOs
            // whose ConsentResponses are null and empty give false, so the empty-consents message
            // is set before handling, while the data is still mapped and returned below.
            bool hasConsents = result.Data?.Any(dto => dto.ConsentResponses?.Any() ?? false) ?? false;
            if (!hasConsents)
            {
                result.SetManualErrorMessage("CONSENT_EMPTY_CONSENTS".Translate());
            }
        }

        await HandleResponseShowError(result);

        if (result?.Data == null)
            return null;

        return AutoMapperConfig.AulaMapper.Map<List<SingleInstitutionProfileConsentViewModel>>(result.Data);
    }

    public async Task<List<SingleInstitutionProfileConsentViewModel>> GetConsentsForOnboarding()
    {
        var result = await Service.GetConsents(isOnboarding: true);

        await HandleResponseIgnoreError(result);

        if (!(result?.Success ?? false))
            return null;

        var consents = AutoMapperConfig.AulaMapper.Map<List<SingleInstitutionProfileConsentViewModel>>(result.Data);
        // HasConsents is only set to true here; an empty result leaves its earlier value
        // untouched.
        if (consents.Any())
        {
            ProfileManager.Instance.HasConsents = true;
        }

        return consents ?? new List<SingleInstitutionProfileConsentViewModel>();
    }

    public async Task<List<SingleInstitutionProfileConsentViewModel>> GetConsentsById(long postId, bool silently = false)
    {
        var result = await Service.GetConsents(postId);

        if (result.Data != null)
        {
            bool hasConsents = result.Data?.Any(dto => dto.ConsentResponses?.Any() ?? false) ?? false;
            if (!hasConsents)
            {
                result.SetManualErrorMessage("CONSENT_EMPTY_CONSENTS_OTHER_PROFILE".Translate());
            }
        }

        // With silently set, the response goes to HandleResponseIgnoreError instead of the showing
        // handler.
        if (silently)
        {
            await HandleResponseIgnoreError(result);
        }
        else
        {
            await HandleResponseShowError(result);

        }

        if (result?.Data == null)
            return null;

        return AutoMapperConfig.AulaMapper.Map<List<SingleInstitutionProfileConsentViewModel>>(result.Data);
    }

    public async Task<bool> PostConsents(List<SingleInstitutionProfileConsentViewModel> ConsentsToPost, bool isOnboarding = false)
    {
        var transformedDTOList = GetPostDTOWithChanges(ConsentsToPost);

        //no changes found, exiting early!
        if (transformedDTOList.Count == 0)
            return true;

        var result = await Service.PostConsents(transformedDTOList);

        // Onboarding saves skip the success toast.
        if (!isOnboarding)
            await HandleResponseShowError(result, new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("MOBILE_PROFILE_SAVE_SUCCESS".Translate()));
        else
            await HandleResponseShowError(result);

        // Returns false when the service gave no result at all.
        return result != null ? result.Success : false;
    }

    /// <summary>
    /// Builds one ProfileConsentUpdatesDTO per view model and keeps only those with at least one
    /// InstitutionProfileConsentUpdates entry. For three profiles where just one yields updates,
    /// the list has one element and PostConsents sends only that one.
    /// </summary>
    private static List<ProfileConsentUpdatesDTO> GetPostDTOWithChanges(List<SingleInstitutionProfileConsentViewModel> ConsentsToPost)
    {
        var profileConsentUpdates = new List<ProfileConsentUpdatesDTO>();
        foreach (var profileConsent in ConsentsToPost)
        {
            ProfileConsentUpdatesDTO consentUpdatesDTO = new(profileConsent);
            if (consentUpdatesDTO.InstitutionProfileConsentUpdates.Count != 0)
            {
                profileConsentUpdates.Add(consentUpdatesDTO);
            }
        }
        return profileConsentUpdates;
    }
}
