/*
 * Shows the media items picked in an album as a grid, with tag, download and delete actions for
 * them. The view model comes through a static property set by NewIntent; OnCreate takes it, clears
 * the static, then finds the views, builds the grid and wires the buttons, in that order because
 * each step uses fields set by the one before. Each button handler runs its async work through a
 * shared helper, asks the view model to confirm, and on success closes the screen. The grid's
 * column count is recomputed on configuration changes, since the activity handles rotation and
 * size changes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Gallery.Adapters;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;
using TellaRa.ViewModels.Gallery.Tagging;
using I18NPortable;
using static System.Array;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Gallery
{
    using Configuration = Android.Content.Res.Configuration;
    /// <summary>
    /// Because these configuration changes are declared here, rotating or resizing does not
    /// recreate the activity; OnConfigurationChanged runs instead, so the fields and the view model
    /// taken in OnCreate stay in place.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, WindowSoftInputMode = SoftInput.StateAlwaysHidden | SoftInput.AdjustResize, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false)]
    public class AlbumSelectedActivity : AulaBaseAppCompatActivity
    {
        Toolbar _dropdownToolbar;
        TextView _tvTitleToolbar;
        Button _tvTitleRight;
        AlbumDetailPageViewModel _albumDetailPageViewModel;
        RecyclerView _mediaRecyclerView;
        Button _addTagsButton;
        Button _downloadButton;
        Button _deleteButton;
        GridLayoutManager _gLayoutManager;
        AlbumSelectedAdapter _mediaAdapter;

        /// <summary>
        /// One instance wraps the async work of all three button handlers through Run.
        /// </summary>
        readonly HandlingStressClickHelper _stressHelper = new HandlingStressClickHelper();

        /// <summary>
        /// Holds the view model only between NewIntent and OnCreate. A second NewIntent call before
        /// OnCreate runs replaces the first value.
        /// </summary>
        public static AlbumDetailPageViewModel AlbumDetailPageViewModelStatic { get; set; }

        /// <summary>
        /// The intent carries no extras; the view model reaches the new activity through the static
        /// property instead.
        /// </summary>
        public static Intent NewIntent(Context context, AlbumDetailPageViewModel albumDetailPageViewModel)
        {
            var intent = new Intent(context, typeof(AlbumSelectedActivity));
            AlbumDetailPageViewModelStatic = albumDetailPageViewModel;
            return intent;
        }
        #region Events
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When State reports the app as destroyed, all setup is skipped and no layout is set.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
                return;
            SetContentView(Resource.Layout.album_selected_activity);
            _albumDetailPageViewModel = AlbumDetailPageViewModelStatic;
            // Cleared right after the handoff so the static does not keep the view model alive. An
            // activity created later without a NewIntent call reads null here.
            AlbumDetailPageViewModelStatic = null;
            InitView();
            SetupMediaRecyclerView();
            SetupButtons();
        }

        void InitView()
        {
            _dropdownToolbar = FindViewById<Toolbar>(Resource.Id.action_bar);
            _dropdownToolbar.SetBackgroundResource(Resource.Color.white);

            _tvTitleToolbar = _dropdownToolbar.FindViewById<TextView>(Resource.Id.text_view_title);
            _tvTitleRight = _dropdownToolbar.FindViewById<Button>(Resource.Id.textview_title_right);
            _tvTitleRight.Visibility = ViewStates.Gone;
            _tvTitleToolbar.SetTextColor(Resources.GetColor(Resource.Color.text_black, Theme));
            _tvTitleToolbar.Text = _albumDetailPageViewModel?.SelectedMediaCountString;
            // A lower-cased copy of the count text becomes the content description that screen
            // readers announce.
            _tvTitleToolbar.ContentDescription = _albumDetailPageViewModel?.SelectedMediaCountString.ToLower();
            _mediaRecyclerView = FindViewById<RecyclerView>(Resource.Id.media_recycler_view);

            _addTagsButton = FindViewById<Button>(Resource.Id.add_tags_button);
            _downloadButton = FindViewById<Button>(Resource.Id.download_button);
            _deleteButton = FindViewById<Button>(Resource.Id.delete_button);
        }

        void SetupMediaRecyclerView()
        {
            // The starting column count comes from the current configuration, and
            // OnConfigurationChanged updates it later.
            _gLayoutManager = new GridLayoutManager(this, GetSpanCount(Resources.Configuration));
            _mediaAdapter = new AlbumSelectedAdapter(_albumDetailPageViewModel);

            _mediaRecyclerView.SetLayoutManager(_gLayoutManager);
            _mediaRecyclerView.AddItemDecoration(new DimenDecoration(this));
            _mediaRecyclerView.SetAdapter(_mediaAdapter);
        }


        void SetupButtons()
        {
            _addTagsButton.Click += OnAddTagsButtonOnClick;
            _downloadButton.Click += OnDownloadButtonOnClick;
            _deleteButton.Click += OnDeleteButtonOnClick;

            _addTagsButton.SetAllCaps(false);
            _downloadButton.SetAllCaps(false);
            _deleteButton.SetAllCaps(false);

            _addTagsButton.Text = AlbumDetailPageViewModel.AddTagsString;
            _downloadButton.Text = AlbumDetailPageViewModel.DownloadString;
            _deleteButton.Text = AlbumDetailPageViewModel.DeleteString;

            _addTagsButton.ContentDescription = AlbumDetailPageViewModel.AddTagsAccessibilityString;
            _downloadButton.ContentDescription = AlbumDetailPageViewModel.DownloadAccessibilityString;
            _deleteButton.ContentDescription = AlbumDetailPageViewModel.DeleteAccessibilityString;

            // Download is shown only when at least one selected item is not an image. For example,
            // two images and one video shows it, three images hide it. An empty selection also
            // hides it, because All is true on no items.
            Utils.Utils.SetVisibility(_downloadButton, !_albumDetailPageViewModel.SelectedMedia.All(x => x.Value.MediaType == MediaTypeEnum.Image));
            Utils.Utils.SetVisibility(_deleteButton, _albumDetailPageViewModel.IsAbleToDeleteSelectedMedias);
        }

        void OnDeleteButtonOnClick(object sender, EventArgs args)
        {
            _stressHelper.Run(async () =>
             {
                 // The user is asked first; a false answer stops before any ids are gathered.
                 if (await _albumDetailPageViewModel.ShouldContinueDeleteMultipleMedias() is false)
                     return;

                 // Ids come from the adapter's data. If the adapter is null, an empty array is
                 // passed.
                 var medias = _mediaAdapter?.Data.Select(x => x.Id).ToArray() ?? Empty<long>();

                 // The selection is reset and the screen closed only when the view model reports
                 // that deletion succeeded.
                 if (await _albumDetailPageViewModel.DeleteMedias(medias) is false)
                     return;

                 ResetSelectedItems();
                 Finish();
             });
        }

        void OnDownloadButtonOnClick(object sender, EventArgs args)
        {
            _stressHelper.Run(async () =>
            {
                // This cast assumes the screen was opened from an album; with the other view model
                // type the result is null and nothing is downloaded.
                var fromAlbumViewModel = _albumDetailPageViewModel as AlbumDetailPageNavigatedFromAlbumViewModel;
                if (fromAlbumViewModel == null)
                    return;
                // If the adapter is null, an empty collection is used.
                var files = _mediaAdapter?.Data ?? [];
                var links = fromAlbumViewModel.GetDownloadLinks(new System.Collections.ObjectModel.ObservableCollection<AulaMediaResultViewModel>(files));

                var shouldContinue = await fromAlbumViewModel.ShouldContinueDownloadMedias(links);
                // Unlike delete and tagging, this path does not clear the selection. The screen
                // closes through OnDownloadFinished, passed to the gallery save as its callback.
                if (shouldContinue)
                    GalleryUtils.SaveMediasToGallery(this, fromAlbumViewModel.Album.Title, files, OnDownloadFinished);
            });
        }

        void OnDownloadFinished()
        {
            Finish();
        }

        void OnAddTagsButtonOnClick(object sender, EventArgs args)
        {
            _stressHelper.Run(async () =>
            {
                var fromAttachmentsViewModel = _albumDetailPageViewModel as AlbumDetailPageFromAttachmentsViewModel;
                // The overview view model wraps the adapter's items. The delete-permission
                // override comes only from the attachments view model and is false for any other
                // type.
                var mediaOverviewViewModel = new MediaFilesPlayerOverviewPageViewModel(new System.Collections.ObjectModel.ObservableCollection<AulaMediaResultViewModel>(_mediaAdapter?.Data ?? Empty<AulaMediaResultViewModel>()), fromAttachmentsViewModel?.OverrideDeletePermission ?? false, false, false);
                // Without permission to write messages, a blocking modal is shown and no tagging
                // page opens.
                var isAbleToWrite = PermissionManager.Instance.CanWriteMessage();
                if (isAbleToWrite is false)
                {
                    await mediaOverviewViewModel.BlockedFromTaggingModal();
                    return;
                }

                var tagViewModel = mediaOverviewViewModel.GetTagViewModel(true);
                // OnTagsSaved is handed to the tagging page as its callback. This activity stays
                // open until that callback runs.
                var intent = MediaTaggingPageActivity.NewIntent(this, tagViewModel, "ACCESS_ADD_TAGS".Translate(), OnTagsSaved);
                StartActivity(intent);
            });
        }

        /// <summary>
        /// Saving tags clears the selection and closes this screen, as a successful delete does.
        /// </summary>
        void OnTagsSaved(List<ProfileRecipientViewModel> tags)
        {
            ResetSelectedItems();
            Finish();
        }

        /// <summary>
        /// Clears the selection kept on the view model, then queues the adapter refresh on the
        /// recycler view so it runs on the UI thread after the current work.
        /// </summary>
        void ResetSelectedItems()
        {
            _albumDetailPageViewModel.SelectedMedia.Clear();
            _mediaRecyclerView.Post(() =>
                {
                    _mediaAdapter.NotifyDataSetChanged();
                }
            );
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Only the column count changes; the adapter and its data are kept.
            _gLayoutManager.SpanCount = GetSpanCount(newConfig);
        }

        int GetSpanCount(Configuration newConfig)
        {
            // Two columns only on a non-tablet device that is not in landscape. A phone in
            // portrait gets 2, a phone in landscape gets 4, and a tablet gets 4 in any
            // orientation.
            return !DeviceManager.Instance.IsTablet && newConfig.Orientation != Android.Content.Res.Orientation.Landscape ? 2 : 4;
        }
        #endregion
    }
}
