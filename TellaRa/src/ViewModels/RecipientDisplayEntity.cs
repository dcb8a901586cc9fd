/*
 * Holds one row of a recipient list: an avatar, display text, an optional drill-in arrow and a
 * group id. Each constructor fills it from a different source: a file profile, a share-with group,
 * or a search recipient whose concrete type picks the avatar and arrow.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Utils;

namespace TellaRa.ViewModels;

public class RecipientDisplayEntity
{
    /// <summary>
    /// Among the constructors only the search-recipient one sets this; the other two leave it
    /// false.
    /// </summary>
    public bool ShouldShowIndicationArrow { get; set; }

    public ImageViewModel ImageViewModel { get; set; }

    public ISearchRecipientCellData RecipientViewModel { get; set; }

    public string RegularText { get; set; }

    public string BoldText { get; set; }

    /// <summary>
    /// Stays 0 unless the row is built from a share-with group.
    /// </summary>
    public long GroupId { get; set; }

    public RecipientDisplayEntity()
    {
    }

    /// <summary>
    /// Leaves RecipientViewModel null, so portal-role grouping on the recipients page files such
    /// rows under the common-inbox heading.
    /// </summary>
    public RecipientDisplayEntity(AulaFileResultProfileDto profile)
    {
        ImageViewModel = new ImageViewModel();
        ImageViewModel.InitUser(profile.ProfileId, profile.PortalRoleEnum, profile.Name, null, null, profile.InstProfileId);
        RegularText = profile.Name;
    }
    
    public RecipientDisplayEntity(ShareWithGroupDto shareWithGroup)
    {
        ImageViewModel = new ImageViewModel();
        ImageViewModel.InitInitials(shareWithGroup.Name, ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium);
        RegularText = shareWithGroup.Name;
        GroupId = shareWithGroup.Id;
    }

    public RecipientDisplayEntity(ISearchRecipientCellData recipientViewModel, string recipientText = null, bool hasAction = false)
    {
        RecipientViewModel = recipientViewModel;
        // An explicit text wins; passing null falls back to the recipient's own result text.
        RegularText = recipientText ?? recipientViewModel.ResultText;

        if (recipientViewModel is GroupRecipientViewModel groupVm)
        {
            ImageViewModel = groupVm.GetProfileImageViewModel();
            ShouldShowIndicationArrow = groupVm.AllowMembersToBeShown;
        }
        else if (recipientViewModel is ProfileRecipientViewModel userVm)
        {
            ImageViewModel = userVm.GetProfileImageViewModel();
            // For single profiles the arrow follows the caller's hasAction flag, while groups and
            // role groupings use their own AllowMembersToBeShown.
            ShouldShowIndicationArrow = hasAction;
        }
        else if (recipientViewModel is RecipientRoleGroupingViewModel roleGroupVm)
        {
            ImageViewModel = roleGroupVm.GetProfileImageViewModel();
            ShouldShowIndicationArrow = roleGroupVm.AllowMembersToBeShown;
        }
        else if (recipientViewModel is CommonInboxRecipientViewModel inboxVm)
        {
            ImageViewModel = inboxVm.GetProfileImageViewModel();
        }
        else
        {
            // Any other recipient type gets an initials avatar built from its institution code's
            // abbreviation, and no arrow.
            ImageViewModel = new ImageViewModel();
            ImageViewModel.InitInitials(recipientViewModel.InstitutionCode.InstitutionAbbreviation(), ImageViewModel.InitialColorTypeEnum.DarkAlternativeOnMedium);
        }
    }
}
