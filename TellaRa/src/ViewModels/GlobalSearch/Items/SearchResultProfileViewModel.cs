/*
 * Adds display helpers to a profile search result.
 */
using TellaRa.Models.Search;

namespace TellaRa.ViewModels.GlobalSearch.Items;

public class SearchResultProfileViewModel
    : SearchResultProfileItemGlobalSearch
{
    public string DisplayTitle
    {
        get
        {
            string institutionName = string.Empty;

            if (!string.IsNullOrEmpty(InstitutionName))
            {
                institutionName += $" - {InstitutionName}";
            }

            // Metadata is wrapped in parentheses and the institution follows " - "; empty parts
            // add nothing to the title RecipientViewModel builds.
            string metadata = string.IsNullOrEmpty(Metadata) ? string.Empty : $"({Metadata})";
            return $"{RecipientViewModel.BuildNameAndMetadataString(Name, metadata)}{institutionName}";
        }
    }

    /// <summary>
    /// Builds a new ImageViewModel on each call from this profile's ids, role and names.
    /// </summary>
    public ImageViewModel GetProfileImage()
    {
        var profileImage = new ImageViewModel();
        profileImage.InitUser(ProfileId, Role, Name, ShortName, ProfilePicture, InstitutionProfileId);

        return profileImage;
    }
}
