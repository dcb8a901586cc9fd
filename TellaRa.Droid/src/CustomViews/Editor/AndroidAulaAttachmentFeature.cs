/*
 * Keeps the editor's attachments in three lists (files, links, media), which SetupData fills from
 * saved results and the pickers extend, and exposes them through Attachments split into saved and
 * still-to-upload items. Each OnClick builds a fresh media picker from the allowed sources minus
 * the filtered-out ones, wires its callbacks to the add methods, adds the secure-document action
 * when a document picker was set up, and shows it anchored to ClickPositionView.
 * SetupSelectionLists creates the two adapters over the lists with their delete handlers; until it
 * runs, additions only change the lists, since refreshes skip missing adapters.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.RichEditor.File;
using TellaRa.CustomViews.RichEditor.File.Models;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Enums;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.Droid.CustomViews.Editor
{
    /// <summary>
    /// The editor's attachment button: it opens the file sources (and the secure documents, when a
    /// document picker is set), shows the picked and the existing attachments in a file list and a
    /// media list, and gives them back as the files to keep and the files to upload.
    /// </summary>
    public class AndroidAulaAttachmentFeature : IAndroidAulaEditorFeature
    {
        /// <summary>
        /// All sources the menu can offer; OnClick clears the bits of any filtered-out option from
        /// this set.
        /// </summary>
        private const AulaFilePickerEnum AttachmentSources = AulaFilePickerEnum.Files | AulaFilePickerEnum.MediaLibrary |
                                                             AulaFilePickerEnum.PhotoCamera | AulaFilePickerEnum.VideoCamera |
                                                             AulaFilePickerEnum.OneDrive | AulaFilePickerEnum.Mediehuset |
                                                             AulaFilePickerEnum.Teams;

        private readonly Context _context;
        private string _institutionCodeForTagging;
        /// <summary>
        /// Only grows: AddOptionsToFilterOut appends, and a repeated option just clears the same
        /// bit again.
        /// </summary>
        private readonly List<AulaFilePickerEnum> _optionsToFilterOut = new List<AulaFilePickerEnum>();
        private AulaDocumentFeaturePlugin _documentPicker;
        private AndroidMediaPickerPlugin _mediaPicker;

        /// <summary>
        /// The delete handlers below remove items from these lists and then notify the adapters,
        /// and Attachments is computed from them on every read.
        /// </summary>
        private readonly List<AulaEditionFileViewModel> _files = new List<AulaEditionFileViewModel>();
        private readonly List<AulaEditionLinkFileModel> _links = new List<AulaEditionLinkFileModel>();
        private readonly List<AulaEditionMediaFileViewModel> _media = new List<AulaEditionMediaFileViewModel>();
        private AttachmentSelectionListAdapter _fileAdapter;
        private MediaSelectionListAdapter _mediaAdapter;

        public AndroidAulaAttachmentFeature(Context context) : this(context, string.Empty)
        {
        }

        public AndroidAulaAttachmentFeature(Context context, string institutionCodeForTagging)
        {
            _context = context;
            _institutionCodeForTagging = institutionCodeForTagging;
        }

        /// <summary>
        /// The view the source menu is anchored to; the editor sets it to the button before each click.
        /// </summary>
        public View ClickPositionView { get; set; }

        public int DrawableId => Resource.Drawable.attachment_yellow_icon;

        /// <summary>
        /// An item with a remote file counts as existing even if it also has a local one; a file
        /// with neither a remote nor a local file, and media with neither view model, appear in
        /// neither list. Links without a remote file go to upload as they are.
        /// </summary>
        public EditorFileResult Attachments => new EditorFileResult
        {
            ExistingAttachments = _files.Where(file => file.RemoteFile != null).Select(file => file.RemoteFile)
                .Concat(_links.Where(link => link.RemoteFile != null).Select(link => (AulaFileResultViewModel)link.RemoteFile))
                .Concat(_media.Where(media => media.HasRemoteFileViewModel()).Select(media => (AulaFileResultViewModel)media.RemoteFileViewModel))
                .ToList(),
            ToBeUploadedAttachments = _files.Where(file => file.RemoteFile == null && file.LocalFile != null).Select(file => file.LocalFile)
                .Concat(_links.Where(link => link.RemoteFile == null))
                .Concat(_media.Where(media => !media.HasRemoteFileViewModel() && media.HasPhysicalFileViewModel())
                    .Select(media => (IMetaDataFileViewModel)media.PhysicalFileViewModel))
                .ToList()
        };

        public void OnClick()
        {
            // E.g. with OneDrive and Teams filtered out, those two bits are cleared and the other
            // five sources stay; an option outside the set changes nothing.
            var sources = _optionsToFilterOut.Aggregate(AttachmentSources, (config, option) => config & ~option);
            // The institution code can have been set to null through SetInstitutionCodeForTagging,
            // hence the fallback to an empty string.
            _mediaPicker = new AndroidMediaPickerPlugin(sources, _context, true, null, _institutionCodeForTagging ?? string.Empty);
            _mediaPicker.OnFinishedPickingFiles = (files, _) => AddPickedFiles(files);
            _mediaPicker.OnFinishedPickingAulaGallery = AddMedia;
            // The secure-document action appears only when SetUpDocumentPicker ran before this
            // click.
            if (_documentPicker != null)
            {
                _mediaPicker.AndroidAulaActionSheet.AddAction(_documentPicker.AulaFileAction);
            }

            _mediaPicker.SetCallerView(ClickPositionView);
            _mediaPicker.Show();
        }

        public void SetUpDocumentPicker(AndroidAulaDocumentSelectionFeaturePlugin documentPicker)
        {
            _documentPicker = documentPicker;
            // Secure documents go through the same path as other picked files, so they are sorted
            // into media, links or files the same way.
            documentPicker.OnSecureDocPicked += (files, _) => AddPickedFiles(files);
        }

        public void SetInstitutionCodeForTagging(string institutionCode)
        {
            _institutionCodeForTagging = institutionCode;
        }

        public void AddOptionsToFilterOut(AulaFilePickerEnum[] options)
        {
            // A null array adds nothing.
            _optionsToFilterOut.AddRange(options ?? new AulaFilePickerEnum[0]);
        }

        public void SetupSelectionLists(RecyclerView fileList, RecyclerView mediaList)
        {
            _fileAdapter = new AttachmentSelectionListAdapter(_files, _links);
            _fileAdapter.OnRequestDeleteItem += indexPath =>
            {
                // Section 0 is taken as the files list and any other section as the links list;
                // the row indexes into that list.
                if (indexPath.Section == 0)
                {
                    _files.RemoveAt(indexPath.Row);
                }
                else
                {
                    _links.RemoveAt(indexPath.Row);
                }
                _fileAdapter.NotifyDataSetChanged();
            };
            _mediaAdapter = new MediaSelectionListAdapter(_media);
            _mediaAdapter.OnDeleteMedia = index =>
            {
                // A negative index is ignored instead of reaching RemoveAt, which would throw.
                if (index < 0)
                {
                    return;
                }
                _media.RemoveAt(index);
                _mediaAdapter.NotifyDataSetChanged();
            };

            if (fileList != null)
            {
                // A layout manager already set on the list is kept; only a list without one gets a
                // vertical one here, and a horizontal one for media below.
                fileList.SetLayoutManager(fileList.GetLayoutManager() ?? new LinearLayoutManager(_context));
                fileList.SetAdapter(_fileAdapter);
            }
            if (mediaList != null)
            {
                mediaList.SetLayoutManager(mediaList.GetLayoutManager() ?? new LinearLayoutManager(_context, LinearLayoutManager.Horizontal, false));
                mediaList.SetAdapter(_mediaAdapter);
            }
        }

        /// <summary>
        /// Shows the saved attachments in place of everything shown so far.
        /// </summary>
        public void SetupData(List<AulaFileResultViewModel> attachments)
        {
            _files.Clear();
            _links.Clear();
            _media.Clear();
            // A null list leaves all three lists empty; a result of any type other than the four
            // cases is dropped, and cases are tried in order, so a type matching several goes to
            // the first.
            foreach (var attachment in attachments ?? new List<AulaFileResultViewModel>())
            {
                switch (attachment)
                {
                    case AulaMediaResultViewModel media:
                        _media.Add(new AulaEditionMediaFileViewModel(media));
                        break;
                    case AulaLinkFileResultViewModel link:
                        _links.Add(new AulaEditionLinkFileModel(link));
                        break;
                    case AulaDocumentLinkResultViewModel document:
                        _files.Add(AulaEditionFileViewModel.GetEditionFileViewModelForDocument(document));
                        break;
                    case AulaNormalFileResultViewModel file:
                        _files.Add(AulaEditionFileViewModel.GetEditionFileViewModelForNormalFile(file));
                        break;
                }
            }
            RefreshLists();
        }

        private void AddPickedFiles(IMetaDataFileViewModel[] files)
        {
            foreach (var file in files ?? new IMetaDataFileViewModel[0])
            {
                switch (file)
                {
                    // Media are matched by interface and wrapped; only items already of the link
                    // edition type go to links; everything else, including a null entry, is
                    // wrapped as a file.
                    case IMediaFileViewModel media:
                        _media.Add(new AulaEditionMediaFileViewModel(media));
                        break;
                    case AulaEditionLinkFileModel link:
                        _links.Add(link);
                        break;
                    default:
                        _files.Add(new AulaEditionFileViewModel(file));
                        break;
                }
            }
            RefreshLists();
        }

        private void AddMedia(AulaEditionMediaFileViewModel media)
        {
            // A null result from the gallery is ignored.
            if (media == null)
            {
                return;
            }
            _media.Add(media);
            RefreshLists();
        }

        private void RefreshLists()
        {
            // Null-conditional, so picks made before SetupSelectionLists only change the lists.
            _fileAdapter?.NotifyDataSetChanged();
            _mediaAdapter?.NotifyDataSetChanged();
        }
    }
}
