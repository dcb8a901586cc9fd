using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.ViewModels;

namespace TellaRa.DataManager
{
    /// <summary>
    /// The child a presence status or configuration is about, as the presence API returns it.
    /// </summary>
    public class ComeGoUniStudentProfile
    {
        public long Id { get; set; }
        public long InstitutionProfileId { get; set; }
        public string Name { get; set; }
        public string InstitutionCode { get; set; }
        public string Metadata { get; set; }
        public DownloadFileFromAulaArguments ProfilePicture { get; set; }

        public ImageViewModel ImageViewModel => new ImageViewModel(this);
    }
}
