/*
 * Sends the additional master data requests through the SimpleService helpers and returns each
 * AulaServiceResponse as it comes back. Reads go through Get, with a request model or an anonymous
 * object as parameters. Writes go through SimplePost: the owner's answers are wrapped in one named
 * list, while an employee's single entry is sent as the body itself.
 */
using TellaRa.Configuration;
using TellaRa.DTOs.AdditionalMasterData;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;
using TellaRa.ViewModels.AdditionalMasterData;

namespace TellaRa.Services.Web;

public class AdditionalMasterDataService : SimpleService
{
    /// <summary>
    /// The signed-in owner's additional master data; the request narrows it by institution role and
    /// answered state, and without one everything is fetched.
    /// </summary>
    public async Task<AulaServiceResponse<List<InstitutionProfileAdditionalMasterDataViewModel>>> GetAdditionalMasterData(InstitutionProfilesMasterDataRequestModel profilesMasterData = null)
    {
        // A null filter is replaced by a fresh request model, so Get always receives a parameter
        // object.
        return await Get<List<InstitutionProfileAdditionalMasterDataViewModel>>(Urls.GET_ADDITIONAL_MASTER_DATA_FOR_OWNER,
            profilesMasterData ?? new InstitutionProfilesMasterDataRequestModel());
    }

    public async Task<AulaServiceResponse<List<InstitutionProfileAdditionalMasterDataViewModel>>> GetAdditionalMasterDataByInstitutionProfileId(List<long> institutionProfileIds)
    {
        return await Get<List<InstitutionProfileAdditionalMasterDataViewModel>>(Urls.GET_ADDITIONAL_MASTER_DATA_BY_INSTPROFILEID,
            new { institutionProfileIds });
    }

    public async Task<AulaServiceResponse<bool>> PostAdditionalMasterData(List<PostInstitutionProfileAdditionalMasterDataDTO> additionalMasterData)
    {
        // The list travels under the name instProfilesAdditionalDataResponses, so renaming that
        // anonymous member changes the request body.
        return await SimplePost(Urls.POST_ADDITIONAL_MASTER_DATA_FOR_OWNER, new { instProfilesAdditionalDataResponses = additionalMasterData });
    }

    public async Task<AulaServiceResponse<bool>> PostAdditionalMasterDataEmployee(PostInstitutionProfileAdditionalMasterDataDTO additionalMasterData)
    {
        return await SimplePost(Urls.POST_ADDITIONAL_MASTER_DATA_BY_EMPLOYEE, additionalMasterData);
    }
}
