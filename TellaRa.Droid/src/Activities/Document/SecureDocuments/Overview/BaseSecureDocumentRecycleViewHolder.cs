/*
 * Looks up its views once in the constructor and fills them from one SecureDocumentSimpleViewModel
 * in SetData, which subclasses can extend since it is virtual. Optional lines go through
 * SetTextOrHide, so a line with nothing to show is hidden. The title and updated lines are set on
 * every bind, and the lock and badge marks follow the document's flags.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Document.SecureDocument.Overview;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Overview;

/// <summary>
/// The part of a secure document row that every list shows: title, category, description, the
/// children it concerns, whom it is shared with, when it was last edited, and the lock and
/// new-badge marks. Rows are recycled, so SetData sets every field.
/// </summary>
public class BaseSecureDocumentRecycleViewHolder : RecyclerView.ViewHolder
{
    private readonly TextView _titleTextView;
    private readonly TextView _categoryTextView;
    private readonly TextView _descriptionTextView;
    private readonly TextView _associationTextView;
    private readonly TextView _sharedWithTextView;
    private readonly TextView _updatedTextView;
    private readonly ImageView _lockedImageView;
    private readonly View _newBadgeView;

    /// <summary>
    /// Each of these ids must exist in the inflated layout. A missing one leaves its field null,
    /// and SetData then fails on it.
    /// </summary>
    public BaseSecureDocumentRecycleViewHolder(View itemView) : base(itemView)
    {
        _titleTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_item_title);
        _categoryTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_item_category);
        _descriptionTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_item_description);
        _associationTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_item_association);
        _sharedWithTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_item_shared_with);
        _updatedTextView = itemView.FindViewById<TextView>(Resource.Id.secure_document_item_updated);
        _lockedImageView = itemView.FindViewById<ImageView>(Resource.Id.secure_document_item_locked_icon);
        _newBadgeView = itemView.FindViewById(Resource.Id.secure_document_item_new_badge);
    }

    /// <summary>
    /// The document of the row, set by SetData.
    /// </summary>
    public SecureDocumentSimpleViewModel SecureDocumentSimpleVm { get; private set; }

    public virtual void SetData(SecureDocumentSimpleViewModel secureDocumentSimpleVm)
    {
        // The document is stored first, so the adapter's click handler sees the document of the
        // latest bind.
        SecureDocumentSimpleVm = secureDocumentSimpleVm;
        _titleTextView.Text = secureDocumentSimpleVm.Title;
        SetTextOrHide(_categoryTextView, secureDocumentSimpleVm.Category);
        // ShowFileType picks the document type text instead of the description for this line.
        SetTextOrHide(_descriptionTextView, secureDocumentSimpleVm.ShowFileType
            ? secureDocumentSimpleVm.DocumentTypeString
            : secureDocumentSimpleVm.Description);
        var association = secureDocumentSimpleVm.AssociationProfileString;
        // The title prefix is added only to a non-empty value. An empty association gives null, so
        // the line is hidden instead of showing the title text alone.
        SetTextOrHide(_associationTextView, string.IsNullOrEmpty(association)
            ? null
            : SecureDocumentSimpleViewModel.AssociationTitleText + " " + association);
        var sharedWith = secureDocumentSimpleVm.SharedWithString;
        // For example, a SharedWithString of "X, Y" shows ShareWithTitleText followed by " X, Y",
        // while null or empty hides the line.
        SetTextOrHide(_sharedWithTextView, string.IsNullOrEmpty(sharedWith)
            ? null
            : SecureDocumentSimpleViewModel.ShareWithTitleText + " " + sharedWith);
        // This line is never hidden. An empty date string still shows the label.
        _updatedTextView.Text = SecureDocumentSimpleViewModel.UPDATED_TITLE_TEXT + " " + secureDocumentSimpleVm.UpdatedDateString;
        // Both marks are set on every bind, so a recycled row drops the marks of its earlier
        // document.
        _lockedImageView.SetVisibility(secureDocumentSimpleVm.IsLocked);
        _newBadgeView.SetVisibility(secureDocumentSimpleVm.HasBadge);
    }

    private static void SetTextOrHide(TextView textView, string text)
    {
        // The text is set even when empty, so a hidden view holds no text from an earlier row.
        textView.Text = text;
        textView.SetVisibility(!string.IsNullOrEmpty(text));
    }
}
