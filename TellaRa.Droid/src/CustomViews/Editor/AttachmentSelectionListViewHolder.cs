/*
 * A recycled row for one attached file or link: both BindData overloads funnel into Bind, which
 * stores the index path and sets the name and the accessibility labels. The remove click handler
 * is attached once in the constructor and reads the stored index path, so it reports whichever row
 * the holder was last bound to.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.RichEditor.File;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;

namespace TellaRa.Droid.CustomViews.Editor
{
    /// <summary>
    /// One attached file or link in the editor: its name and a remove button that reports the
    /// row's index path.
    /// </summary>
    public class AttachmentSelectionListViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _nameTextView;
        private IndexPath _indexPath;

        public event Action<IndexPath> OnCloseClicked;

        public AttachmentSelectionListViewHolder(View itemView) : base(itemView)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.TextView);
            RemoveImageView = itemView.FindViewById<ImageView>(Resource.Id.RemoveIcon);
            RemoveImageView.Click += (sender, e) => OnCloseClicked?.Invoke(_indexPath);
        }

        public ImageView RemoveImageView { get; }

        public void BindData(AulaEditionFileViewModel file, IndexPath indexPath)
        {
            Bind(file.Name, file, indexPath);
        }

        public void BindData(AulaEditionLinkFileModel link, IndexPath indexPath)
        {
            Bind(link.Name, link, indexPath);
        }

        private void Bind(string name, IFileAccessibilityViewModel accessibility, IndexPath indexPath)
        {
            _indexPath = indexPath;
            _nameTextView.Text = name;
            // The spoken labels come from the item, not from the name, so the name and the remove
            // button each get their own description.
            _nameTextView.ContentDescription = accessibility.AccessFileLabel;
            RemoveImageView.ContentDescription = accessibility.AccessRemoveFileLabel;
        }
    }
}
