namespace TellaRa.ServiceManagers;

using TellaRa.DTOs.AdditionalMasterData;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.Models.Web;
using TellaRa.Services.Web;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.ViewModels.AdditionalMasterData;
using I18NPortable;

/// <summary>
/// Loads and saves additional master data responses, choosing per caller whether errors are shown
/// or ignored.
/// </summary>
public class AdditionalMasterDataServiceManager : GenericServiceManager<AdditionalMasterDataService>
{
    public AdditionalMasterDataServiceManager() : base(new AdditionalMasterDataService()) { }

    /// <summary>
    /// At Registration Onboarding, we need to get the AMD responses regardless of a Profile's existing AMD Responses.
    /// </summary>
    public async Task<AulaServiceResponse<List<InstitutionProfileAdditionalMasterDataViewModel>?>> GetAdditionalMasterDataForOnboarding(
        InstitutionProfilesMasterDataRequestModel? profilesMasterData = null)
    {
        var result = await this.Service.GetAdditionalMasterData(profilesMasterData);
        // Errors are ignored here so onboarding can go on without extra profile details; the
        // caller still gets the raw response to inspect.
        await this.HandleResponseIgnoreError<List<InstitutionProfileAdditionalMasterDataViewModel>>(result);
        return result;
    }

    /// <summary>
    /// For Using in the Profile Settings, get the masterdata for a given instProfileId. 
    /// </summary>
    public async Task<List<InstitutionProfileAdditionalMasterDataViewModel>?> GetAdditionalMasterData(long[] instProfileIds)
    {
        var result = await this.Service.GetAdditionalMasterDataByInstitutionProfileId(instProfileIds.ToList());
        // Failures are shown to the user, and the method then returns null, so callers must treat
        // null as "could not load".
        await this.HandleResponseShowError<List<InstitutionProfileAdditionalMasterDataViewModel>>(result);

        if (result?.Data == null)
            return null;

        return result.Data;
    }

    /// <summary>
    /// Called from the Registration Wizard Onboarding Steps.
    /// </summary>
    /// <param name="parameters">List of AMD Responses that have been updated if the extra user data was collected.</param>
    public async Task<bool> PostAdditionalMasterDataForOnboarding(List<InstitutionProfileAdditionalMasterDataViewModel> parameters)
    {
        #region Build the DTO objects.
        List<PostInstitutionProfileAdditionalMasterDataDTO> dtos = new();

        foreach (var vm in parameters)
        {
            // No filtering during onboarding: every answer collected by the wizard is posted,
            // changed or not.
            dtos.Add(new PostInstitutionProfileAdditionalMasterDataDTO(vm));
        }

        #endregion

        var result = await this.Service.PostAdditionalMasterData(dtos);
        await this.HandleResponseShowError<bool>(result);
        return result.Success;
    }

    /// <summary>
    /// Called from the Profile Settings to save changes to any AMD Responses.
    /// </summary>
    /// <param name="amdResponsesToPost">List of AMD Responses that have been updated, only those IDs that are changed by the user.</param>
    public async Task<bool> PostAdditionalMasterData(List<InstitutionProfileAdditionalMasterDataViewModel> amdResponsesToPost)
    {
        #region Build the DTO objects.
        List<PostInstitutionProfileAdditionalMasterDataDTO> dtos = new();

        foreach (InstitutionProfileAdditionalMasterDataViewModel item in amdResponsesToPost)
        {
            // shouldFilterById keeps only the responses whose IDs the user changed, so items left
            // with no responses are dropped below.
            PostInstitutionProfileAdditionalMasterDataDTO dto = new(item, shouldFilterById: true);

            if (dto.AdditionalDataResponses.Count != 0)
            {
                dtos.Add(dto);
            }
        }

        // When every item filtered down to no changed answers, nothing is sent and no toast is
        // shown; an empty save counts as success.
        if (dtos.Count == 0)
        {
            return true;
        }
        #endregion

        AulaServiceResponse<bool> result = await this.Service.PostAdditionalMasterData(dtos);

        // The success toast is shown only by the handler on a successful response; on failure the
        // error is shown instead.
        await this.HandleResponseShowError<bool>(result, new SuccessToastServiceHandler("MOBILE_PROFILE_SAVE_SUCCESS".Translate()));
        // A null response counts as a failed save.
        return result != null && result.Success;
    }

    #region Profile Page Functions

    /// <summary>
    /// Called from the Profile Settings to save changes to any AMD Responses.
    /// </summary>
    /// <param name="amdResponsesToPost">AMD Responses that have been updated, only those IDs that are changed by the user.</param>
    public async Task<bool> PostAdditionalMasterDataEmployee(InstitutionProfileAdditionalMasterDataViewModel amdResponsesToPost)
    {
        #region Build the DTO objects.
        PostInstitutionProfileAdditionalMasterDataDTO dto = new(amdResponsesToPost, shouldFilterById: true);
        // Nothing changed for this employee profile, so the call is skipped and reported as saved.
        if (dto.AdditionalDataResponses.Count == 0)
        {
            return true;
        }
        #endregion

        AulaServiceResponse<bool> result = await this.Service.PostAdditionalMasterDataEmployee(dto);

        await this.HandleResponseShowError<bool>(result, new SuccessToastServiceHandler("MOBILE_PROFILE_SAVE_SUCCESS".Translate()));
        return result != null && result.Success;
    }

    #endregion
}
