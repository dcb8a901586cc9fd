/*
 * Decides whether a gallery media item may open in the detail view and which children a guardian
 * may quick-tag on it. The index-based check bounds-checks first and then defers to
 * CanViewMediaInDetailView, so both follow one rule.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.DomainService.Gallery;

public class MediaFilesPlayerDomainService
{
    public bool ShouldOpenChosenFile(ObservableCollection<AulaMediaResultViewModel> files, int index)
    {
        // A null or empty list, or an index outside it, returns false instead of throwing; index 3
        // in a three-item list is rejected.
        if (files is null || files?.Any() != true || index < 0 || index >= files.Count)
            return false;
        
        return CanViewMediaInDetailView(files[index]);
    }
    
    public List<ProfileRecipientViewModel> GetQuickTaggingChildrenForMediaFile(AulaMediaResultViewModel media)
    {
        // Non-guardians, or media whose tagging cannot be edited, get an empty list, never null.
        if (!ProfileManager.Instance.IsGuardian() || media?.AllowToEditTagging != true)
            return new List<ProfileRecipientViewModel>();
                
        return ProfileManager.Instance.GetChildrenByInstitutionCode(media.Creator.InstitutionCode)
            .Select(child => new ProfileRecipientViewModel(child))
            .ToList();
    }
    
    public bool CanViewMediaInDetailView(AulaMediaResultViewModel? mediaResultViewModel)
    {
        // Null fails this pattern, so it is not viewable; media still converting or disabled by
        // its scan status is also refused.
        return mediaResultViewModel is
               {
                   IsVideoConversionProcessing: false, 
                   IsEnabledBasedOnScanStatus: true
               };
    }
}
