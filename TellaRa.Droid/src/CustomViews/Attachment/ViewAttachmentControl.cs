using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils.Document;
using TellaRa.Enums.File;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Droid.CustomViews.Attachment
{
    /// <summary>
    /// Lists the attached files (not the media) of a post, message, event or document in the
    /// given list view; a tap on an available file opens it as DocumentHelper does (a PDF or Word
    /// file in another app, any other file downloaded), with the host's loading indicator shown
    /// meanwhile.
    /// </summary>
    public class ViewAttachmentControl
    {
        private readonly Context _context;
        private readonly IViewAttachmentDelegate _delegateView;
        private readonly AttachmentAdapter _adapter;
        private RecyclerView _recyclerView;

        public ViewAttachmentControl(Context context, IViewAttachmentDelegate delegateView)
        {
            _context = context;
            _delegateView = delegateView;
            _adapter = new AttachmentAdapter(this);
        }

        public interface IViewAttachmentDelegate
        {
            void StartLoading();

            void StopLoading();
        }

        /// <summary>
        /// The adapter's own list, as last set.
        /// </summary>
        public IReadOnlyList<AulaFileResultViewModel> Attachments => _adapter.Files;

        public void SetupRecycleView(RecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
            // Without a list view the control keeps its data but shows nothing.
            if (_recyclerView == null)
            {
                return;
            }

            _recyclerView.SetLayoutManager(new LinearLayoutManager(_context));
            _recyclerView.SetAdapter(_adapter);
        }

        public void SetupData(List<AulaFileResultViewModel> files)
        {
            // null is shown as an empty list; the caller's list is used, not copied.
            _adapter.Files = files ?? new List<AulaFileResultViewModel>();
            _adapter.NotifyDataSetChanged();
            if (_recyclerView != null)
            {
                // The list view is hidden when there are no files; it is only set here once a list
                // view is attached.
                _recyclerView.Visibility = _adapter.Files.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// The rows are laid out again for the new width.
        /// </summary>
        public void NotifyWhenOrientationChanged()
        {
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Pending and unavailable files are listed but do not open.
        /// </summary>
        public async void OpenFile(AulaFileResultViewModel file)
        {
            // Files that cannot open return before the loading indicator starts.
            if (file == null || file.Status != FileStatusEnum.Available || string.IsNullOrEmpty(file.Url))
            {
                return;
            }

            _delegateView?.StartLoading();
            try
            {
                await DocumentHelper.ProcessUIForFile(_context, file.Name, file.Url);
            }
            finally
            {
                _delegateView?.StopLoading();
            }
        }

        private class AttachmentAdapter : RecyclerView.Adapter
        {
            private readonly ViewAttachmentControl _owner;

            public AttachmentAdapter(ViewAttachmentControl owner)
            {
                _owner = owner;
            }

            public List<AulaFileResultViewModel> Files { get; set; } = new List<AulaFileResultViewModel>();

            public override int ItemCount => Files.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each holder is a plain text row; its click handler reads the position at tap
                // time, not at creation.
                var holder = new AttachmentViewHolder(new TextView(parent.Context));
                holder.ItemView.Click += (sender, e) =>
                {
                    // AdapterPosition is -1 while the row is being removed or rebound, so such
                    // taps are ignored.
                    if (holder.AdapterPosition >= 0 && holder.AdapterPosition < Files.Count)
                    {
                        _owner.OpenFile(Files[holder.AdapterPosition]);
                    }
                };
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var textView = (TextView)holder.ItemView;
                var file = Files[position];
                textView.Text = file.DisplayName;
                textView.ContentDescription = file.DisplayName;
                // The attachment icon goes to the left of the name.
                textView.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.attachment_yellow_icon, 0, 0, 0);
            }
        }

        private class AttachmentViewHolder : RecyclerView.ViewHolder
        {
            public AttachmentViewHolder(View itemView) : base(itemView)
            {
            }
        }
    }
}
