/*
 * Extension methods for media items under edit. They reset tagging fields on a list, report which
 * source backs an item, and check whether a remote item's creator is one of the current user's
 * institution profiles.
 */
using TellaRa.Services.Singleton;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Files;
public static class AulaEditionMediaFileViewModelHelper
{
    public static void SetDefaultTaggingInformation(this List<AulaEditionMediaFileViewModel> dataList)
    {
        foreach (var file in dataList)
        {
            // These writes go through the item's routing setters, so they reset the local file's
            // fields, or the remote result's fields when there is no local file.
            file.RecipientsTaggedList = new List<ProfileRecipientViewModel>();
            file.Title = string.Empty;
            file.Description = string.Empty;
        }
    }

    public static bool HasPhysicalFileViewModel(this AulaEditionMediaFileViewModel self)
    {
        return self?.PhysicalFileViewModel != null;
    }
    
    public static bool HasRemoteFileViewModel(this AulaEditionMediaFileViewModel self)
    {
        return self?.RemoteFileViewModel != null;
    }

    public static bool BelongsToCurrentUser(this AulaEditionMediaFileViewModel self)
    {
        // Returns false when there is no remote result, no creator id, or no profile id list.
        // Items that exist only as local files therefore never count as the user's own.
        if (self?.RemoteFileViewModel?.Creator?.InstProfileId != null)
        {
           return ProfileManager.Instance.InstitutionProfileIdList?.Contains(self.RemoteFileViewModel.Creator.InstProfileId) ?? false;
        }

        return false;
    }
}
