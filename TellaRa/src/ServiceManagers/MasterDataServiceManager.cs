/*
 * Wraps each MasterDataService call in an async method that awaits the request, passes the
 * response to an inherited handler that shows errors, suppresses them or adds a success toast, and
 * returns the unwrapped data or a success flag.
 */
using System.Threading.Tasks;
using TellaRa.DTOs;
using TellaRa.DTOs.MasterData;
using TellaRa.Interfaces;
using TellaRa.Models.ProfileModels;
using TellaRa.Models.ProfileModels.Argument;
using TellaRa.Services.Singleton;
using TellaRa.Services.Web;
using TellaRa.Services.WebUtils;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.ViewModels.MasterData;
using I18NPortable;
using ProfileManager = TellaRa.Services.Singleton.ProfileManager;
using System.Linq;

namespace TellaRa.ServiceManagers
{
	public class MasterDataServiceManager : GenericServiceManager<MasterDataService>, IMasterDataServiceManager
	{
		public MasterDataServiceManager() : base(new MasterDataService())
		{
		}

		public async Task<MasterDataModelViewModel> GetMasterDataForOnboarding()
		{
			var response = await Service.GetOnboardingMasterData();
			await HandleResponseIgnoreError(response);

			// Takes the first profile whose PortalRole equals the current role in ProfileManager,
			// and yields null if the response, its data or a match is missing.
			var mappedResponse = response?.Data?.Profiles.FirstOrDefault(x => x.PortalRole == ProfileManager.Instance.PortalRole);
			return mappedResponse;
		}

		public async Task<MasterDataModelViewModel> GetProfileMasterData(ProfileMasterDataArgument argument, bool failSilently=false)
		{
			var response = await Service.GetProfileMasterData(argument);

			// failSilently only chooses whether errors are ignored or shown; the data is returned
			// either way.
			if (failSilently)
			{
				await HandleResponseIgnoreError(response);
			}
			else
			{
				await HandleResponseShowError(response);
			}

			return response.Data;
		}

		public async Task<bool> UpdateMasterData(PostMasterDataDto data, bool isOnboarding)
		{
			var response = await Service.PostMasterData(data);

			// Outside onboarding a successful save also shows a translated success toast.
			if (!isOnboarding)
			{
				await HandleResponseShowError(response, new SuccessToastServiceHandler("MOBILE_PROFILE_SAVE_SUCCESS".Translate()));
			}
			else
			{
				await HandleResponseShowError(response);
			}

			return response.Success;
		}

		public async Task<ProfilePictureDto> UpdateProfilePicture(UpdateProfilePictureRequestModel requestModel)
		{
			var response = await Service.PostUpdateProfilePicture(requestModel);

			// A null MediaId means the picture is being removed, and only that case gets a success
			// toast; a failed response returns null without calling any handler.
			var isRemovingPicture = requestModel.MediaId == null;
			if (response.Success)
			{
				if (isRemovingPicture)
				{
					await HandleResponseShowError(response, new SuccessToastServiceHandler("PROFILE_PICTURE_DELETED_SUCCESSFULLY_TEXT".Translate()));
				}
				return response.Data;
			}

			return null;
		}
	}
}
