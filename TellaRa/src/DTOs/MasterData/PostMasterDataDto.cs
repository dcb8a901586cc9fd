/*
 * Save request for master data, built from the edited profile view models. It copies the
 * primary-profile change fields and adds one entry per profile, skipping profiles whose contact
 * fields and description match their originals. During onboarding every profile is sent. The list
 * starts empty, so a request with no changes carries an empty list.
 */
using System.Collections.Generic;
using TellaRa.ViewModels.MasterData;

namespace TellaRa.DTOs.MasterData
{
	public class PostMasterDataDto
	{
		public List<PostInstitutionProfileMasterDataDto> InstitutionProfilesMasterData { get; set; } = new List<PostInstitutionProfileMasterDataDto>();
		public bool? IsChangedPrimaryInstProfile { get; set; }
		public long? PrimaryInstitutionProfileId { get; set; }

		public PostMasterDataDto(List<InstitutionProfileMasterDataViewModel> masterDataProfileList, bool? isChangedPrimaryInstProfile, long? primaryInstitutionProfileId, bool isOnboarding)
		{
            this.IsChangedPrimaryInstProfile = isChangedPrimaryInstProfile;
            this.PrimaryInstitutionProfileId = primaryInstitutionProfileId;
            // masterDataProfileList must not be null, or the foreach throws.
            foreach (var profile in masterDataProfileList)
            {
                // Null and empty compare as equal here, so an original home phone of null and a
                // current "" count as unchanged. A single differing field, such as a new mobile
                // number, keeps the profile.
                if (!isOnboarding && (profile.OriginalHomePhoneNumber ?? "") == (profile.HomePhoneNumber ?? "") && (profile.OriginalMobilePhoneNumber ?? "") == (profile.MobilePhoneNumber ?? "") && (profile.OriginalWorkPhoneNumber ?? "") == (profile.WorkPhoneNumber ?? "")
                    && (profile.OriginalExternalEmail ?? "") == (profile.ExternalEmail ?? "")
                    && (profile.OriginalDescription ?? "") == (profile.InstitutionProfileDescriptions ?? ""))
                    continue;

                InstitutionProfilesMasterData.Add(new PostInstitutionProfileMasterDataDto
                {
                    ProfileId = profile.ProfileId,
                    InstitutionProfileId = profile.InstitutionProfileId,
                    Email = profile.ExternalEmail,
                    HomePhoneNumber = profile.HomePhoneNumber,
                    MobilePhoneNumber = profile.MobilePhoneNumber,
                    WorkPhoneNumber = profile.WorkPhoneNumber,
                    //If admin field should not send description
                    Description = profile.CurrentUserCanEditProfileDescription
                                         ? profile.InstitutionProfileDescriptions
                                         : null
                });
            }
        }
	}
}
