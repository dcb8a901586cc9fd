/*
 * Binds one subfolder row in a RecyclerView list of message folders and handles inline renaming,
 * deleting and opening. Click and focus handlers are attached once in the constructor and read the
 * folder from _item, which SetData replaces each time the recycled holder is bound. SetData picks
 * one of three looks (dialog, editing or normal) and then applies badge and folder-type styling.
 * Renaming swaps the label for an editor; saving writes the new name onto the item and reports it
 * through UpdateFolder.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using I18NPortable;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.Message.MessageFolders;
using Utils = TellaRa.Droid.Utils.Utils;

namespace TellaRa.Droid.Activities.Messages.MessageFolder
{
    public class SubFolderItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// These callbacks are set by the code that creates the holder; each is invoked
        /// null-conditionally, so an unset one is simply skipped.
        /// </summary>
        public Action<IMessageFolderListItem> OpenFolder;
        public Action<IMessageFolderListItem> DeleteFolder;
        public Action<IMessageFolderListItem> UpdateFolder;
        public LinearLayout SubFolderItemView;
        public TextView FolderNameTextView;
        public EditText FolderNameEditor;
        public ImageView EditImageView;
        public Button SaveButton { get; set; }
        public ImageView DeleteImageView;
        public TextView NotificationBadgeTextView;
        private ImageView _ivFolderIcon;
        private ImageView _ivArrow;
        /// <summary>
        /// The folder last passed to SetData; handlers read it at click time instead of capturing a
        /// folder in the constructor.
        /// </summary>
        private IMessageFolderListItem _item;
        private bool _isDialog; 
        
        public SubFolderItemViewHolder(View view, HandlingStressClickHelper clickHelper) : base(view)
        {
            SubFolderItemView = view.FindViewById<LinearLayout>(Resource.Id.subFolderItemView);
            FolderNameTextView = view.FindViewById<TextView>(Resource.Id.tv_folderName);
            FolderNameEditor = view.FindViewById<EditText>(Resource.Id.et_editMessageFolderName);
            EditImageView = view.FindViewById<ImageView>(Resource.Id.btn_subFolder_edit);
            SaveButton = view.FindViewById<Button>(Resource.Id.btn_o);
            DeleteImageView = view.FindViewById<ImageView>(Resource.Id.btn_subFolder_delete);
            NotificationBadgeTextView = view.FindViewById<TextView>(Resource.Id.tv_folder_badge_notification);
            _ivFolderIcon = view.FindViewById<ImageView>(Resource.Id.iv_folderIcon);
            _ivArrow = view.FindViewById<ImageView>(Resource.Id.iv_subFolder_arrow);
            // Handlers are attached here instead of in SetData, so rebinding a recycled holder
            // does not stack extra subscriptions.
            ItemView.Click += OnOpenBtnClicked;
            DeleteImageView.Click += OnDeleteFolderBtnClicked;
            EditImageView.Click += OnEditFolderBtnClicked;
            FolderNameEditor.FocusChange += OnNameEdited;
            SaveButton.Click += OnSaveFolderBtnClicked;
            SaveButton.Text = "BUTTON_SAVE".Translate();
            Utils.Utils.SetVisibility(SaveButton, false);
            Utils.Utils.SetVisibility(EditImageView, false);
            Utils.Utils.SetVisibility(FolderNameEditor, false);
        }

        /// <summary>
        /// FocusChange fires both when focus is gained and when it is lost, and only a loss acts
        /// here. It restores the edit icon and leaves edit mode without calling UpdateFolder.
        /// </summary>
        private void OnNameEdited(object sender, View.FocusChangeEventArgs e)
        {
            if (!FolderNameEditor.IsFocused)
            {
                EditImageView.SetImageResource(Resource.Drawable.icon_menu_messages_edit_enable);
                ToggleEditingVisibility(false);
            }
        }

        /// <summary>
        /// With editing true, the editor and Save are shown while the label and the edit and delete
        /// icons are hidden; with false, the label and both icons return and the editor and Save
        /// are hidden.
        /// </summary>
        private void ToggleEditingVisibility(bool editing)
        {
            if (editing)
            {
                Utils.Utils.SetVisibility(FolderNameTextView, false);
                Utils.Utils.SetVisibility(FolderNameEditor, true);
                Utils.Utils.SetVisibility(EditImageView, false);
                Utils.Utils.SetVisibility(DeleteImageView, false);
                Utils.Utils.SetVisibility(SaveButton, true);
            }
            else
            {
                Utils.Utils.SetVisibility(FolderNameTextView, true);
                Utils.Utils.SetVisibility(FolderNameEditor, false);
                Utils.Utils.SetVisibility(EditImageView, true);
                Utils.Utils.SetVisibility(DeleteImageView, true);
                Utils.Utils.SetVisibility(SaveButton, false);
            }
        }

        private void OnEditFolderBtnClicked(object sender, EventArgs e)
        {
            ToggleEditingVisibility(true);
            // Focus and keyboard work goes through ThreadingUtils.ExecuteOnMainThread after the
            // editor is made visible; select-all on focus means the first keystroke replaces the
            // whole name.
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                FolderNameEditor.SetSelectAllOnFocus(true);
                FolderNameEditor.RequestFocus();
                var imm = (Android.Views.InputMethods.InputMethodManager) ItemView.Context
                    .GetSystemService(Android.Content.Context.InputMethodService);
                imm.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced,
                    Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
            });
            Utils.Utils.SetVisibility(FolderNameTextView, false);
            Utils.Utils.SetVisibility(FolderNameEditor, true);
        }

        private void OnSaveFolderBtnClicked(object sender, EventArgs e)
        {
            // The keyboard is hidden and display mode restored before the name check, so even an
            // unchanged name closes the editor; an unchanged name then returns without calling
            // UpdateFolder.
            AndroidKeyboardUtils.HideKeyboard(ItemView.Context, ItemView);
            ToggleEditingVisibility(false);
            if (FolderNameEditor.Text == FolderNameTextView.Text)
                return;
            
            // An emptied editor falls back to the shown name. For example, label "Work" with an
            // empty editor gives "Work" in the editor, on _item.Name and in the UpdateFolder call.
            // The label text itself is not changed here.
            if (string.IsNullOrEmpty(FolderNameEditor.Text)) 
                FolderNameEditor.Text = FolderNameTextView.Text;

            _item.Name = FolderNameEditor.Text;
            UpdateFolder?.Invoke(_item);
            SetAccessibilityText();
        }

        private void SetAccessibilityText()
        {
            DeleteImageView.ContentDescription = "BUTTON_DELETE".Translate() + " " + FolderNameEditor.Text;
            EditImageView.ContentDescription = "FOLDERS_EDIT_BUTTON".Translate() + " " + FolderNameEditor.Text;
        }

        public void SetData(IMessageFolderListItem folder, bool isEditing, bool isDialog)
        {
            _item = folder;
            _isDialog = isDialog;

            // A row whose folder is not Selectable does not take item clicks, so a tap on it does
            // not reach OnOpenBtnClicked.
            ItemView.Clickable = folder.Selectable;
            FolderNameTextView.Text = folder.Name;
            FolderNameEditor.Text = folder.Name;
            SetAccessibilityText();

            // Dialog mode returns early, so dialog rows get neither the badge nor the folder-type
            // styling.
            if (_isDialog)
            {
                SetStylingsInDialogView();
                return;
            }
            if (isEditing)
                SetStylingsInEditMode(isEditing);
            else
            {
                Utils.Utils.SetVisibility(EditImageView, false);
                Utils.Utils.SetVisibility(DeleteImageView, false);
                Utils.Utils.SetVisibility(_ivArrow, true);
            }
            // Folder-type styling runs last, so Deleted and AddNewSubFolder rows hide the edit and
            // delete icons even in edit mode.
            SetNotificationBadgeVisibility(folder, isEditing);
            SetStylingsForSubFolderCellType(folder);
        }

        private void SetStylingsInDialogView()
        {
            // SetPadding takes pixels: 20 px on the left indents dialog rows, and the other sides
            // are zero.
            ItemView.SetPadding(20, 0, 0, 0);
            Utils.Utils.SetVisibility(DeleteImageView, false);
            Utils.Utils.SetVisibility(_ivArrow, false);
            Utils.Utils.SetVisibility(EditImageView, false);
            Utils.Utils.SetVisibility(FolderNameEditor, false);
            Utils.Utils.SetVisibility(NotificationBadgeTextView, false);
        }

        private void SetStylingsInEditMode(bool isEditing)
        {
            Utils.Utils.SetVisibility(EditImageView, true);
            Utils.Utils.SetVisibility(FolderNameEditor, false);
            Utils.Utils.SetVisibility(FolderNameTextView, true);
            Utils.Utils.SetVisibility(DeleteImageView, true);
            // The delete icon is exposed to accessibility services only while editing.
            AccessibilityUtils.SetImportantForAccessibility(DeleteImageView, isEditing);
            Utils.Utils.SetVisibility(_ivArrow, false);
        }

        private void SetNotificationBadgeVisibility(IMessageFolderListItem folder, bool isEditing)
        {
            // The badge shows only when the folder allows one, the row is neither editing nor in a
            // dialog, and the count text is non-empty and not "0". For example, "3" is shown and
            // read as "3" followed by AccessNotification, while "0" is set as text but hidden.
            if (folder.ShouldShowBadgeNotification)
            {
                if (!isEditing && !_isDialog && !string.IsNullOrEmpty(folder.NotificationBadges))
                {
                    var notificationBadgeValue = folder.NotificationBadges;
                    NotificationBadgeTextView.Text = notificationBadgeValue;
                    Utils.Utils.SetVisibility(NotificationBadgeTextView, notificationBadgeValue != "0");
                    NotificationBadgeTextView.ContentDescription = notificationBadgeValue + TellaRa.ViewModels.Message.MessageOverviewPageViewModel.AccessNotification;
                }
                else
                    Utils.Utils.SetVisibility(NotificationBadgeTextView, false);
            }
            else
                Utils.Utils.SetVisibility(NotificationBadgeTextView, false);
        }

        private void SetStylingsForSubFolderCellType(IMessageFolderListItem folder)
        {
            // Deleted folders get the trash icon and keep the label with no editing controls.
            // AddNewSubFolder rows get the create icon and no arrow. Any other type gets the plain
            // subfolder icon and keeps the visibility set earlier.
            switch (folder.FolderType)
            {
                case Models.MessageThreads.Folders.FolderType.Deleted:
                    StyleAsDeletedFolderItem();
                    break;
                case Models.MessageThreads.Folders.FolderType.AddNewSubFolder:
                    StyleAsCreateNewFolderItem();
                    break;
                default:
                    _ivFolderIcon.SetImageResource(Resource.Drawable.icon_menu_messages_subfolder);
                    break;
            }
        }

        private void StyleAsDeletedFolderItem()
        {
            _ivFolderIcon.SetImageResource(Resource.Drawable.Messages_icon_folder_trashed_dark);
            Utils.Utils.SetVisibility(EditImageView, false);
            Utils.Utils.SetVisibility(DeleteImageView, false);
            Utils.Utils.SetVisibility(FolderNameEditor, false);
            Utils.Utils.SetVisibility(FolderNameTextView, true);
        }

        private void StyleAsCreateNewFolderItem()
        {
            _ivFolderIcon.SetImageResource(Resource.Drawable.Messages_icon_createNewSubfolder);
            Utils.Utils.SetVisibility(EditImageView, false);
            Utils.Utils.SetVisibility(DeleteImageView, false);
            Utils.Utils.SetVisibility(FolderNameEditor, false);
            Utils.Utils.SetVisibility(_ivArrow, false);
        }

        private void OnDeleteFolderBtnClicked(object sender, EventArgs e)
        {
            DeleteFolder?.Invoke(_item);
        }

        /// <summary>
        /// Opening and deleting both pass the folder from the most recent SetData.
        /// </summary>
        private void OnOpenBtnClicked(object sender, EventArgs e)
        {
            OpenFolder?.Invoke(_item);
        }
        
    }
}
