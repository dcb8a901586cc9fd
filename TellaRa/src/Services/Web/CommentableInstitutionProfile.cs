using TellaRa.Enums;
using TellaRa.Models.Common.Api.Files.Parameters;
using TellaRa.ViewModels;

namespace TellaRa.Services.Web;

/// <summary>
/// An institution profile of the signed-in user that may comment on the item; the comment screen
/// picks one of them as the author.
/// </summary>
public class CommentableInstitutionProfile : ISelection
{
    public long ProfileId { get; set; }

    public long InstitutionProfileId { get; set; }

    public string InstitutionCode { get; set; }

    public string InstitutionName { get; set; }

    public string Name { get; set; }

    public string ShortName { get; set; }

    public PortalRole Role { get; set; }

    public DownloadFileFromAulaArguments ProfilePicture { get; set; }

    public ImageViewModel ImageViewModel
    {
        get
        {
            var viewModel = new ImageViewModel();
            viewModel.InitUser(ProfileId, Role, Name, ShortName, ProfilePicture, InstitutionProfileId);
            return viewModel;
        }
    }

    public bool IsSelected { get; set; }

    /// <summary>
    /// The picker shows the institution, as each entry stands for the user at one institution.
    /// </summary>
    public string Text => InstitutionName ?? Name;

    public string AccessibilityText => Text;

    public override string ToString() => Text;
}
