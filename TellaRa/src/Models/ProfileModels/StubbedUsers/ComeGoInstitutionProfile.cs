/*
 * A compact institution profile with name, role, short name, institution code and picture. It can
 * produce an image view model for the user.
 */
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.ViewModels;
using Newtonsoft.Json;

namespace TellaRa.Models.ProfileModels.StubbedUsers
{
    public class ComeGoInstitutionProfile
    {
        public long ProfileId { get; set; }

        /// <summary>
        /// Newtonsoft reads this from the JSON "id" property. ProfileId is a separate value.
        /// </summary>
        [JsonProperty("id")]
        public long InstitutionProfileId { get; set; }

        public string Name { get; set; }

        public PortalRole Role { get; set; }

        public DownloadFileFromAulaArguments ProfilePicture { get; set; }

        public string ShortName { get; set; }

        public string InstitutionCode { get; set; }

        public ImageViewModel ImageViewModel
        {
            get
            {
                // Each read creates and initialises a new view model from the current field
                // values, so callers do not share one instance.
                var viewModel= new ImageViewModel();
                viewModel.InitUser(ProfileId, Role, Name, ShortName, ProfilePicture, InstitutionProfileId);
                return viewModel;
            }
        }
    }
}
