/*
 * Fetches personal reference questions and answers through SimpleService GET calls, returning each
 * result inside an AulaServiceResponse.
 */
using TellaRa.Configuration;
using TellaRa.Models.PersonalReferenceData;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TellaRa.Services.Web;

public class PersonalReferenceDataService : SimpleService
{
    public async Task<AulaServiceResponse<PersonalReferenceDataAnswerResultModel[]>> GetPersonalReferenceAdditionalAnswerData(GetPersonalReferenceDataAnswerRequestModel argument)
    {
        // Both answer lookups take the same request model and return the same array type,
        // differing only in the endpoint. The model is converted with ToApiObject before it is
        // sent.
        var response = await Get<PersonalReferenceDataAnswerResultModel[]>(Urls.GET_PERSONAL_REFERENCE_DATA_ANSWER, argument.ToApiObject());

        return response;
    }

    public async Task<AulaServiceResponse<PersonalReferenceDataAnswerResultModel[]>> GetPersonalReferenceConsentAnswerData(GetPersonalReferenceDataAnswerRequestModel argument)
    {
        var response = await Get<PersonalReferenceDataAnswerResultModel[]>(Urls.GET_PERSONAL_REFERENCE_DATA_CONSENT_ANSWER, argument.ToApiObject());

        return response;
    }

    public async Task<AulaServiceResponse<PersonalReferenceDataQuestionResultModel>> GetPersonalReferenceQuestionData(GetPersonalReferenceDataQuestionRequestModel argument)
    {
        // Unlike the answer lookups, the question request model is passed to Get as it is, without
        // a ToApiObject conversion.
        var response = await Get<PersonalReferenceDataQuestionResultModel>(Urls.GET_PERSONAL_REFERENCE_DATA_QUESTION, argument);

        return response;
    }
}
