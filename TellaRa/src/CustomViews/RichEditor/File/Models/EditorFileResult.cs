/*
 * Holds an editor's attachments, split into files already present and files waiting to be
 * uploaded, with a combined count.
 */
namespace TellaRa.CustomViews.RichEditor.File.Models;

using System.Collections.Generic;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.AulaFileResult;

public class EditorFileResult
{
    private List<AulaFileResultViewModel> _existingAttachments = new List<AulaFileResultViewModel>();

    public List<AulaFileResultViewModel> ExistingAttachments
    {
        get => _existingAttachments;
        set
        {
            // A null assignment is ignored and the previous list is kept, so callers can iterate
            // it without checks.
            if (value != null)
            {
                _existingAttachments = value;
            }
        }
    }

    public int Count => ToBeUploadedAttachments.Count + (ExistingAttachments?.Count ?? 0);

    public List<IMetaDataFileViewModel> ToBeUploadedAttachments { get; set; } = new List<IMetaDataFileViewModel>();
}
