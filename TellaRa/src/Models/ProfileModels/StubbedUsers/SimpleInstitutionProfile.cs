/*
 * A compact institution profile with institution, main group, role, metadata and picture. It can
 * build an image view model for the user.
 */
using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.ViewModels;
using Newtonsoft.Json;

namespace TellaRa.Models.ProfileModels.StubbedUsers
{
    public class SimpleInstitutionProfile
    {
        public long ProfileId { get; set; }

        /// <summary>
        /// Filled from the JSON "id" property, not from a property named after the field.
        /// </summary>
        [JsonProperty("id")]
        public long InstitutionProfileId { get; set; }

        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public string Name { get; set; }

        public PortalRole Role { get; set; }

        public string MainGroup { get; set; }

        public DownloadFileFromAulaArguments ProfilePicture { get; set; }

        public string ShortName { get; set; }

        public string Metadata { get; set; }

        public ImageViewModel ImageViewModel
        {
            get
            {
                // Built fresh on every read from ProfileId, Role, Name, ShortName, ProfilePicture
                // and InstitutionProfileId.
                var viewModel= new ImageViewModel();
                viewModel.InitUser(ProfileId, Role, Name, ShortName, ProfilePicture, InstitutionProfileId);
                return viewModel;
            }
        }
    }
}
