/*
 * Presents a secure document as an attachable file. It copies the document's id and sharing lists
 * and names the file after the document title and the current date.
 */
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using System;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Files.AulaFileResult;

public class AttachedSecureDocumentFileViewModel : IMetaDataFileViewModel
{
    public AttachedSecureDocumentFileViewModel(SecureDocumentSimpleViewModel secureDocumentSimpleViewModel)
    {
        this.SecureDocumentId = secureDocumentSimpleViewModel.Id;
        // The name is the title, " - ", then today's local date as two-digit day, two-digit month
        // and four-digit year separated by dashes.
        this.Name = secureDocumentSimpleViewModel.Title + " - " + DateTime.Now.Date.ToString("dd-MM-yyyy");
        this.ShareableGuardianIds = secureDocumentSimpleViewModel.ShareableGuardianIds;
        this.AssociatedInstitutionProfileIds = secureDocumentSimpleViewModel.AssociatedInstitutionProfileIds;
    }

    public List<long>? ShareableGuardianIds { get; }

    public List<long>? AssociatedInstitutionProfileIds { get; }
    
    public long SecureDocumentId { get; }
    public string Name { get; set; }
    /// <summary>
    /// Reading ValidNameToUpload or Extension throws. This model must never reach code that reads
    /// either property.
    /// </summary>
    public string ValidNameToUpload => throw new NotImplementedException("Shouldn't go to this");

    public string Extension => throw new NotImplementedException("Shouldn't go to this");

    public bool IsSelected { get; set; } 
}
