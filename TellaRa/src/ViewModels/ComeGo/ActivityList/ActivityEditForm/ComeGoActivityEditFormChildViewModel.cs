/*
 * Builds a read-only display item for one child from a SimpleInstitutionProfile. It copies the
 * profile's id and image, and derives the shown name and the text to highlight from the profile's
 * name and metadata.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Enums;
using TellaRa.Models.ProfileModels.StubbedUsers;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;

public class ComeGoActivityEditFormChildViewModel
{
    public  long             InstProfileId      { get; }
    public  ImageViewModel   Image              { get; }
    public  string           FullName           { get; }
    public string TextToBoldInFullName { get; }

    public
        ComeGoActivityEditFormChildViewModel(SimpleInstitutionProfile instProfile)
    {
        InstProfileId = instProfile.InstitutionProfileId;
        // The shown name is the DisplayName of a temporary ProfileRecipientViewModel built from
        // the profile name and metadata, with the child role and the other-relation type. Every
        // other argument is null or false, and the object itself is not kept.
        FullName = new ProfileRecipientViewModel(
                                                 null,
                                                 instProfile.Name,
                                                 institutionCode: null,
                                                 null,
                                                 null,
                                                 PortalRole.Child,
                                                 null,
                                                 null,
                                                 null,
                                                 null,
                                                 UserRelationType.Others,
                                                 null,
                                                 false,
                                                 null,
                                                 null,
                                                 null,
                                                 instProfile.Metadata
                                                )
                  .DisplayName;
        // The same metadata string that went into the display name is exposed as the text to bold.
        TextToBoldInFullName = instProfile.Metadata;
        Image = instProfile.ImageViewModel;
    }
}
