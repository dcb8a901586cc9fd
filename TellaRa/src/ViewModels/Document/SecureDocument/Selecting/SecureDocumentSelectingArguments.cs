/*
 * Holds the options a secure document picker is opened with, plus static helpers that read
 * localized titles and labels, filling counts into some of them with string.Format.
 */
using TellaRa.Enums.Document;
using TellaRa.Resx;
using TellaRa.ViewModels.Document.SecureDocument.Overview;
using System.Collections.Generic;

namespace TellaRa.ViewModels.Document.SecureDocument.Selecting;

/// <summary>
/// Options and localized title texts for the secure document picker.
/// </summary>
public class SecureDocumentSelectingArguments
{
    public static string PickDocumentTitleText => AppResources.MOBILE_PICK_DOCUMENT_TITLE;
    public static string PickedADocumentTitleText => AppResources.MOBILE_PICKED_A_DOCUMENT_TITLE;
    /// <summary>
    /// The count fills placeholder {0} of the resource text, so picking 3 documents yields that
    /// text with 3 inserted.
    /// </summary>
    public static string PickedDocumentsTitleText(int number) => string.Format(AppResources.MOBILE_PICKED_DOCUMENTS_TITLE, number);
    public static string RemoveAssociationTitle => AppResources.DOCUMENTS_REMOVE_ASSOCIATION;
    public static string SelectedFromTotalDocumentsLabelText(int number) => string.Format(AppResources.MOBILE_SELECT_ALL_SELECTED_DOCUMENTS, number);
    /// <summary>
    /// Argument order matters: selected fills {0} and total fills {1}, so 2 of 5 passes 2 then 5.
    /// </summary>
    public static string SelectedDocumentsLabelText(int selected, int total) => string.Format(AppResources.MOBILE_SELECT_ALL_DOCUMENTS, selected, total);

    /// <summary>
    /// Defaults to multiple selection and Normal mode.
    /// </summary>
    public bool IsMultiple { get; set; } = true;
    /// <summary>
    /// Init-only with no default, so it stays null unless set when the object is created.
    /// </summary>
    public List<SecureDocumentSimpleViewModel> SelectedDocuments { get; init; }
    public SecureDocumentSelectingMode SelectingMode { get; set; } = SecureDocumentSelectingMode.Normal;
    /// <summary>
    /// This and the other flags without initializers start false.
    /// </summary>
    public bool IsOnlyForInternalDocument { get; set; }
    
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<long> ShareToInstitutionProfileIds { get; set; } = new List<long>(); 
    public bool IsFromMessageModule { get; set; }
    public bool OnlyCanEdit { get; set; }
}
