/*
 * Holds the state for a page where a chosen profile picture is previewed, scaled between fixed
 * limits and rotated in quarter turns before being applied to an institution profile. The
 * constructor fixes the picture, the institution and whether the user has several institutions,
 * which also sets the initial "apply to all" choice. A static check, usable before the page is
 * built, rejects non-image media with a dialog.
 */
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using I18NPortable;
using TellaRa.ViewModels.MasterData;
using CommonServiceLocator;
using TellaRa.Services.Singleton;
using TellaRa.Models.Common.Api.Files.Enums;
using System.Threading.Tasks;

namespace TellaRa.ViewModels
{
    public class ProfilePictureValidateAndRotatePageViewModel
    {
        public const float TopPaddingForPortraitProfilePicturePercentage = 0.04f;
        public const float MinimumScale = 1;
        public const float MaximumScale = 8;
        /// <summary>
        /// 360 / 4f is 90.0, cast to 90 and negated, so a left turn is -90 degrees and a right turn
        /// +90.
        /// </summary>
        public const int RotateLeftInDegree = (int) (360 / 4f) * -1;
        public const int RotateRightInDegree = (int) (360 / 4f);

        public static string TITLE => "MASTER_DATA_PROFILE_PICTURE_TITLE".Translate().ToUpper();
        public static string CHOOSE_ALL_INSTITUTION_TEXT => "ALL_INSTITUTION_PROFILE_CHOSEN_TEXT".Translate();
        public static string ACCESS_ROTATE_MEDIA_LEFT => "ACCESS_ROTATE_MEDIA_LEFT".Translate();
        public static string ACCESS_ROTATE_MEDIA_RIGHT => "ACCESS_ROTATE_MEDIA_RIGHT".Translate();
        /// <summary>
        /// Starts equal to HasMultipleInstitution, so it is preselected only when several
        /// institutions exist.
        /// </summary>
        public bool IsAllInstitutionChosen { get; set; }
        public bool HasMultipleInstitution { get; }
        public bool ShowChooseAllInstitutionContainer => HasMultipleInstitution;
        /// <summary>
        /// Asks FileManager on every read instead of caching the answer.
        /// </summary>
        public bool CanRotate => FileManager.Instance.CanRotate(ProfileImageViewModel);
        public readonly IMediaFileViewModel ProfileImageViewModel;
        public readonly InstitutionProfileMasterDataViewModel InstitutionProfile;

        public ProfilePictureValidateAndRotatePageViewModel(InstitutionProfileMasterDataViewModel institutionProfile, IMediaFileViewModel mediaFile, bool hasMultipleInstitution)
        {
            ProfileImageViewModel = mediaFile;
            InstitutionProfile = institutionProfile;
            this.HasMultipleInstitution = hasMultipleInstitution;
            this.IsAllInstitutionChosen = HasMultipleInstitution;
        }

        /// <summary>
        /// Inserts InstitutionName into the translated format string on each read.
        /// </summary>
        public string ProfilePictureForInstitutionText => string.Format("PROFILE_PICTURE_IS_APPLIED_FOR_INSTITUTION_TEXT".Translate(), InstitutionProfile.InstitutionName);

        public static async Task<bool> CheckImageValidForProfilePicture(IMediaFileViewModel media)
        {
            if (media.MediaTypeEnum != MediaTypeEnum.Image) {
                // The dialog is awaited so it is dismissed before false is returned; its result is
                // ignored and only Description is set.
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(new ConfirmBoxTexts() {
                    Description = "PROFILE_MASTERDATA_CAN_NOT_USE_VIDEO_AS_PROFILE_IMAGE".Translate()
                });
                return false;
            }

            return true;
        }
    }
}
