/*
 * Loads personal reference data, meaning answer items and question results, from a web service.
 * Both calls pass their response to the show-error handler. Answer requests pick their endpoint
 * from the argument's IsConsent flag. When Data is null, an empty array or a new result model is
 * returned, so callers never get null.
 */
using TellaRa.Models.PersonalReferenceData;
using TellaRa.Services.Web;
using TellaRa.ViewModels.MasterData.ViewOtherMasterData;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TellaRa.ServiceManagers
{
    public class PersonalReferenceDataServiceManager : GenericServiceManager<PersonalReferenceDataService>
    {
        public PersonalReferenceDataServiceManager() : base(new PersonalReferenceDataService())
        {
        }

        public async Task<PersonalReferenceAnswerDataItemViewModel[]> GetPersonalReferenceAnswerData(GetPersonalReferenceDataAnswerRequestModel argument)
        {
            // IsConsent picks the consent or the additional endpoint. The same flag is then passed
            // to each item view model, so each item knows which kind it is.
            var webApiResponse = argument.IsConsent 
                ? await Service.GetPersonalReferenceConsentAnswerData(argument)
                : await Service.GetPersonalReferenceAdditionalAnswerData(argument);
            await HandleResponseShowError(webApiResponse);

            return webApiResponse.Data == null 
                ? Array.Empty<PersonalReferenceAnswerDataItemViewModel>()
                : webApiResponse.Data.Select(x => new PersonalReferenceAnswerDataItemViewModel(x, argument.IsConsent)).ToArray();
        }

        public async Task<PersonalReferenceDataQuestionResultModel> GetPersonalReferenceQuestionData(GetPersonalReferenceDataQuestionRequestModel argument)
        {
            var webApiResponse = await Service.GetPersonalReferenceQuestionData(argument);
            await HandleResponseShowError(webApiResponse);

            // A null payload becomes a new, default result model, so callers do not need a null
            // check.
            return webApiResponse.Data ?? new PersonalReferenceDataQuestionResultModel();
        }
    }
}
