using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Enums.Document;
using TellaRa.Interfaces;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Document.SecureDocument.Sharing;

namespace TellaRa.Droid.Activities.Document.SecureDocuments.Form;

/// <summary>
/// Row for a recipient who has implicit access. Removing the row does not delete the recipient; it
/// marks them with a NoAccess override.
/// </summary>
public class SecureDocumentImplicitSharingViewHolder : RecyclerView.ViewHolder
{
    TextView _nameLabel;
    Switch _canEditSwitch;
    ImageView _removeImageView;
    ImageView _checkImageView;

    IDocumentRecipient _implicitSharingInstitutionProfile;

    public Action<SecureDocumentImplicitSharingViewHolder> OnImplicitSharingRemoved;

    public SecureDocumentImplicitSharingViewHolder(View itemView) : base(itemView)
    {
        _nameLabel = itemView.FindViewById<TextView>(Resource.Id.selected_recipient_item_name_label);
        _canEditSwitch = itemView.FindViewById<Switch>(Resource.Id.selected_recipient_item_can_edit);
        _removeImageView = itemView.FindViewById<ImageView>(Resource.Id.selected_recipient_item_remove_btn);
        _checkImageView = itemView.FindViewById<ImageView>(Resource.Id.selected_recipient_item_more_info_btn);
            
        _canEditSwitch.Text = ProfileRecipientViewModel.CanEditTitleText;
        // Invisible rather than Gone, so the row keeps the same layout spacing as rows that show
        // this button.
        _checkImageView.Visibility = ViewStates.Invisible;
            
        _canEditSwitch.CheckedChange += OnCanEditChanged;
        _removeImageView.Click += OnRemovedBtnClick;
    }

    void OnRemovedBtnClick(object sender, EventArgs e)
    {
        // The edited flag and the NoAccess override are set before the callback fires, so the
        // listener sees the recipient already updated.
        if (_implicitSharingInstitutionProfile is IHasBeenEdited hasBeenEdited)
            hasBeenEdited.HasBeenEdited = true;

        if (_implicitSharingInstitutionProfile is ProfileRecipientViewModel profileRecipientViewModel)
            profileRecipientViewModel.PermissionOverride = ImplicitSharingPermissionOverride.NoAccess;

        OnImplicitSharingRemoved?.Invoke(this);
    }

    void OnCanEditChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
    {
        // Any toggle counts as an edit, even one that ends on the original value.
        if (_implicitSharingInstitutionProfile is IHasBeenEdited hasBeenEdited)
            hasBeenEdited.HasBeenEdited = true;
            
        _implicitSharingInstitutionProfile.CanEdit = e.IsChecked;
    }

    public void SetData(IDocumentRecipient recipient)
    {
        // The recipient is assigned before Checked is set. The CheckedChange handler is detached
        // while Checked is set, so binding a row does not count as an edit.
        _implicitSharingInstitutionProfile = recipient;

        _nameLabel.Text = _implicitSharingInstitutionProfile.ResultText;
        _canEditSwitch.CheckedChange -= OnCanEditChanged;
        _canEditSwitch.Checked = _implicitSharingInstitutionProfile.CanEdit;
        _canEditSwitch.CheckedChange += OnCanEditChanged;
    }
}
