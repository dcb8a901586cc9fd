/*
 * Keeps a user's institution profiles and children, and changes a profile picture. ChangePicture
 * checks the media, tags it with the chosen profile as recipient, rotates it and uploads it. It
 * then asks the master data service to use the uploaded media as the picture, writes the returned
 * picture into the in-memory profiles and refreshes all profile information.
 * AllProfilesForCurrentUser merges the user's own profiles with their related profiles.
 * InstitutionProfiles must be set before that property, HasMultipleInstitutions or ChangePicture
 * is used, since they read it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Interfaces;
using TellaRa.Services;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.DTOs;
using System.Net.Http;
using TellaRa.DTOs.MasterData;
using TellaRa.Enums.Login;
using I18NPortable;
using Plugin.Fingerprint;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.MasterData
{
    public class MasterDataModelViewModel
    {
        public List<InstitutionProfileMasterDataViewModel> InstitutionProfiles { get; set; }
        public List<MasterDataChildViewModel> Children { get; set; }
        /// <summary>
        /// Rebuilt on every read, so each access returns a new list and adding to it does not
        /// change the model.
        /// </summary>
        public List<InstitutionProfileMasterDataViewModel> AllProfilesForCurrentUser => GenerateAllProfilesList();
        public string DisplayName { get; set; }
        public PortalRole? PortalRole { get; set; }
        public bool IsChangedPrimaryInstProfile { get; set; }
        public long? PrimaryInstitutionProfileId { get; set; }

        private readonly IMasterDataServiceManager _masterDataServiceManager;
        private readonly IFileServiceManager _fileServiceManager;

        public bool HasMultipleInstitutions(InstitutionProfileMasterDataViewModel institutionProfileMasterDataViewModel)
        {
            // True when one ProfileId has two or more institution profiles, e.g. the same person
            // holding profiles at two institutions.
            return this.InstitutionProfiles.Count(i => i.ProfileId == institutionProfileMasterDataViewModel.ProfileId) >= 2;
        }

        public MasterDataModelViewModel()
        {
            // The parameterless constructor creates concrete managers itself instead of receiving
            // them.
            _masterDataServiceManager = new MasterDataServiceManager();
            _fileServiceManager = new FileServiceManager();
        }

        public MasterDataModelViewModel(IMasterDataServiceManager masterDataServiceManager, IFileServiceManager fileServiceManager, IProfileServiceManager profileServiceManager)
        {
            _masterDataServiceManager = masterDataServiceManager;
            _fileServiceManager = fileServiceManager;
        }

        /// <summary>
        /// Own profiles go first and are not deduplicated among themselves. Relations are then
        /// added only when their InstitutionProfileId is not yet present. Example: own ids 1 and 2,
        /// where profile 1 has relations 2 and 5, gives 1, 2, 5.
        /// </summary>
        private List<InstitutionProfileMasterDataViewModel> GenerateAllProfilesList()
        {
            var results = new List<InstitutionProfileMasterDataViewModel> { };

            results.AddRange(this.InstitutionProfiles);

            foreach (var relations in this.InstitutionProfiles.Select(x => x.Relations))
            {
                if (relations is not null)
                {
                    foreach (var relation in relations)
                    {
                        // Checks both own profiles and relations already added, so a relation
                        // shared by several profiles appears once.
                        if (results.All(x => x.InstitutionProfileId != relation.InstitutionProfileId))
                        {
                            results.Add(relation);
                        }
                    }
                }
            }

            return results;
        }

        public void UpdateInstProfileMasterDataViewModels(InstitutionProfileMasterDataViewModel[] updatedModels)
        {
            // An updated model with no matching child is ignored. A null Children list leaves
            // nothing changed.
            foreach (var profile in updatedModels)
            {
                if (this.Children?.FirstOrDefault(arg => arg.InstitutionProfile.InstitutionProfileId == profile.InstitutionProfileId) is ({ } child))
                {
                    child.InstitutionProfile = profile;
                }
            }
        }

        public async Task<bool> ChangePicture(IMediaFileViewModel media, long institutionProfileId, bool applyToAllInstitutionProfiles = false)
        {
            // A non-null result is a warning text; it is shown and the method returns false before
            // any upload.
            var removeUnsupportedFilesAndGetWarning = Services.Singleton.FileManager.Instance.RemoveUnsupportedFilesAndGetWarning(CollectionUtils.ToSingleElementList<IMetaDataFileViewModel>(media));

            if (removeUnsupportedFilesAndGetWarning is not null)
            {
                await CommonServiceLocator.ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(removeUnsupportedFilesAndGetWarning);
                return false;
            }

            var recipients = new List<ProfileRecipientViewModel>();
            // First throws when the id is in neither the own nor the related profiles.
            var chosenInstitutionProfile = this.AllProfilesForCurrentUser.First(x => x.InstitutionProfileId == institutionProfileId);
            var recipient = chosenInstitutionProfile.ToProfileRecipientViewModel();
            recipients.Add(recipient);
            media.RecipientTaggeds = recipients;

            // If rotation reports failure, the original media is uploaded instead (see the upload
            // call below).
            var (isUploadSuccessful, updatedMedia) = await new TellaRa.Plugins.ImageProcessingManager.ImageProcessingManager().RotateImage(media);
            IMediaFileViewModel uploadMedia = updatedMedia;
            var result = isUploadSuccessful;
            var file = uploadMedia;
            // Uses the recipient's id when it is in the current user's institution profile list.
            // Otherwise it uses the user's own profile at the same institution code, or -1 when
            // none matches.
            var fileId = Services.Singleton.ProfileManager.Instance.InstitutionProfileIdList.Contains(recipient.InstitutionProfileId.Value) ? recipient.InstitutionProfileId : Services.Singleton.ProfileManager.Instance.GetInstitutions()
               .FirstOrDefault(x => x.InstitutionCode == recipient.InstitutionCode)?.InstitutionProfileId;
            var uploadAttachmentResult = await _fileServiceManager.UploadFilesToAula(new IMediaFileViewModel[] { result ? file : media }, recipient.InstitutionCode, fileId ?? -1);
            // Continues only when the upload returned media ids; only the first id is used.
            if (uploadAttachmentResult.MediaIds?.Any() == true)
            {
                var mediaId = uploadAttachmentResult.MediaIds.FirstOrDefault();
                ProfilePictureDto profilePictureDto = await _masterDataServiceManager.UpdateProfilePicture(new UpdateProfilePictureRequestModel
                {
                    InstitutionProfileId = institutionProfileId,
                    MediaId = mediaId,
                    ApplyToAllInstitutionProfiles = applyToAllInstitutionProfiles
                });

                // Runs before the null check, so a null response is also written into the
                // profiles' ProfilePicture.
                BindUploadedImageToCorrespondingProfiles(applyToAllInstitutionProfiles, profilePictureDto, chosenInstitutionProfile);

                if (profilePictureDto is not null)
                {
                    // All profile information is refreshed only after the server returned a
                    // picture.
                    await ProfileServiceManager.Instance.UpdateAllProfileInformation();
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// With applyToAllInstitutionProfiles, every own institution profile sharing the chosen
        /// ProfileId gets the picture. Otherwise only the chosen entry changes, which may be a
        /// relation rather than an own profile.
        /// </summary>
        private void BindUploadedImageToCorrespondingProfiles(bool applyToAllInstitutionProfiles, ProfilePictureDto result, InstitutionProfileMasterDataViewModel chosenInstitutionProfile)
        {
            if (applyToAllInstitutionProfiles)
            {
                foreach (var profile in InstitutionProfiles.Where(x => x.ProfileId == chosenInstitutionProfile.ProfileId))
                {
                    profile.ProfilePicture = result;
                }
            }
            else
            {
                chosenInstitutionProfile.ProfilePicture = result;
            }
        }
    }
}
