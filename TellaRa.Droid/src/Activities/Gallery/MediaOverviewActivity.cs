/*
 * Keeps three views on one chosen media: a pager of full pages, a horizontal strip and a comment
 * button. All three follow MediaFilesPlayerOverviewPageViewModel's
 * ChoosingIndexFromNotDisabledFiles. A tap in the strip moves the pager, and each page change runs
 * ChooseMedia, which writes the index back, marks the strip, sets the comment button up again and
 * rebuilds the options menu. A position means the same media in the pager, in the strip and in
 * NotDisabledFiles. The view model arrives through a static field that NewIntent sets and OnCreate
 * reads once.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using CommonServiceLocator;
using TellaRa.Droid.Activities.Comments;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews.CommentButton;
using TellaRa.Droid.CustomViews.FullscreenMediaPlayer;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;
using TellaRa.Enums.Gallery;
using TellaRa.Services.CrossPlatform;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.Gallery;

/// <summary>
/// Shows the media of an album or a set of attachments one at a time, starting at the chosen one,
/// with a strip of all of them below. Swiping or tapping in the strip changes the chosen media;
/// tapping a picture hides or shows the bars, tapping a video or sound plays it full screen. The
/// options menu holds what may be done with the chosen media: download, delete, edit its tags.
/// </summary>
[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
    Theme = "@style/AulaDetailsPageMaterialTheme",
    Exported = false)]
public class MediaOverviewActivity : AulaBaseAppCompatActivity
{
    /// <summary>
    /// Hands the view model from NewIntent to OnCreate, because it is not put into the Intent.
    /// </summary>
    private static MediaFilesPlayerOverviewPageViewModel _pendingViewModel;

    private MediaFilesPlayerOverviewPageViewModel _viewModel;
    private GalleryViewPagerViewPager _pager;
    private MediaOverviewAdapter _stripAdapter;
    private Toolbar _toolbar;
    /// <summary>
    /// The strip's SwipeRefreshLayout, hidden and shown together with the toolbar.
    /// </summary>
    private View _stripContainer;
    private CommentButton _commentButton;

    public static Intent NewIntent(Context context, MediaFilesPlayerOverviewPageViewModel viewModel)
    {
        _pendingViewModel = viewModel;
        return new Intent(context, typeof(MediaOverviewActivity));
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
            return;

        _viewModel = _pendingViewModel;
        // Cleared after reading, so the static field holds the view model only between NewIntent
        // and OnCreate.
        _pendingViewModel = null;
        SetContentView(Resource.Layout.activity_media_overview);

        _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        SetSupportActionBar(_toolbar);
        SupportActionBar.SetDisplayShowTitleEnabled(false);
        _toolbar.FindViewById<TextView>(Resource.Id.toolbar_generic_title_btn_text).Text = _viewModel.PageTitle;
        var closeButton = _toolbar.FindViewById<Button>(Resource.Id.toolbar_generic_right_btn);
        closeButton.Text = MediaFilesPlayerOverviewPageViewModel.AccessCloseButtonLabel;
        closeButton.ContentDescription = MediaFilesPlayerOverviewPageViewModel.AccessCloseButtonHint;
        closeButton.Click += (_, _) => Finish();

        _pager = FindViewById<GalleryViewPagerViewPager>(Resource.Id.media_overview_pager);
        _pager.Adapter = new MediaPagerAdapter(SupportFragmentManager, _viewModel, OnMediaClicked);
        // Set before the PageSelected handler is added, so the starting page does not run
        // ChooseMedia; the strip gets its starting mark separately below.
        _pager.CurrentItem = _viewModel.ChoosingIndexFromNotDisabledFiles;
        _pager.PageSelected += (_, e) => ChooseMedia(e.Position);

        _stripContainer = FindViewById(Resource.Id.media_overview_refresh);
        var strip = FindViewById<RecyclerView>(Resource.Id.media_overview_strip);
        strip.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
        _stripAdapter = new MediaOverviewAdapter(strip, _viewModel, (SwipeRefreshLayout)_stripContainer);
        // When the position changes, moving the pager raises PageSelected, and ChooseMedia then
        // updates the strip and the view model.
        _stripAdapter.ItemClick += (_, position) => _pager.CurrentItem = position;
        strip.SetAdapter(_stripAdapter);
        _stripAdapter.SetSelectedItem(_viewModel.ChoosingIndexFromNotDisabledFiles);

        // The chosen media's comments open from the comment button, as a post's do.
        _commentButton = FindViewById<CommentButton>(Resource.Id.media_overview_comment_button);
        // The comment view model is generated at tap time, so it belongs to the media chosen at
        // that moment.
        _commentButton.OnButtonClicked += (_, _) => StartActivity(CommentsActivity.NewIntent(this, _viewModel.GenerateCommentViewModel()));
        // Set here for the starting media; ChooseMedia sets it again on each page change.
        _commentButton.SetupCommentButton(_viewModel.GenerateCommentButtonViewModel());
    }

    private void ChooseMedia(int position)
    {
        _viewModel.ChoosingIndexFromNotDisabledFiles = position;
        _stripAdapter.SetSelectedItem(position);
        _commentButton.SetupCommentButton(_viewModel.GenerateCommentButtonViewModel());
        // Makes OnCreateOptionsMenu run again, so MoreActionModels is asked again after the index
        // has changed.
        InvalidateOptionsMenu();
    }

    private void OnMediaClicked(int position)
    {
        // position is the pager's index into NotDisabledFiles.
        var media = _viewModel.NotDisabledFiles.Value[position];
        // Playable media open full screen from their Url; any other media toggles the bars
        // instead.
        if (media.IsMediaPlayable)
        {
            StartActivity(FullscreenMediaPlayerActivity.NewIntent(this, FullscreenMediaPlayerActivityArguments.FromUrl(media.Url)));
            return;
        }
        // The toolbar and the strip are both set from the toolbar's current visibility, so they
        // change together.
        var show = _toolbar.Visibility != ViewStates.Visible;
        _toolbar.SetVisibility(show);
        _stripContainer.SetVisibility(show);
    }

    /// <summary>
    /// Only these actions get a menu entry and a case in OnOptionsItemSelected; any other entry
    /// from MoreActionModels is left out.
    /// </summary>
    private static readonly GalleryDropDownEnumeration[] HandledActions =
        { GalleryDropDownEnumeration.Download, GalleryDropDownEnumeration.Delete, GalleryDropDownEnumeration.EditTags };

    public override bool OnCreateOptionsMenu(IMenu menu)
    {
        // The menu can be asked for when OnCreate has returned early without setting the view
        // model, and it is then left empty.
        if (_viewModel == null)
            return true;
        foreach (var action in _viewModel.MoreActionModels().Where(action => HandledActions.Contains(action.Data)))
            menu.Add(0, (int)action.Data, 0, action.Text);
        return true;
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        // Every action below works on the view model's SelectedMedia.
        var media = _viewModel.SelectedMedia;
        switch ((GalleryDropDownEnumeration)item.ItemId)
        {
            case GalleryDropDownEnumeration.Download:
                // Saves only this one media, passing its album's name, or null when it has no
                // album.
                GalleryUtils.SaveMediasToGallery(this, media.Album?.Name, new[] { media });
                return true;
            case GalleryDropDownEnumeration.Delete:
                DeleteMedia(media.Id);
                return true;
            case GalleryDropDownEnumeration.EditTags:
                StartActivity(MediaTaggingPageActivity.NewIntent(this, _viewModel.GetTagViewModel()));
                return true;
        }
        // Any other id goes to the base class.
        return base.OnOptionsItemSelected(item);
    }

    /// <summary>
    /// Deletion runs only if the confirm dialog returns true, and the page closes only if
    /// DeleteMedia reports success. Because this is async void, the menu handler returns before the
    /// dialog is answered.
    /// </summary>
    private async void DeleteMedia(long mediaId)
    {
        if (await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(_viewModel.DeleteWarningConfirmBoxTexts())
            && await _viewModel.DeleteMedia(new[] { mediaId }))
            Finish();
    }

    /// <summary>
    /// One page per media that can be shown.
    /// </summary>
    private class MediaPagerAdapter : FragmentStatePagerAdapter
    {
        private readonly MediaFilesPlayerOverviewPageViewModel _viewModel;
        private readonly System.Action<int> _onMediaClicked;

        public MediaPagerAdapter(AndroidX.Fragment.App.FragmentManager fragmentManager, MediaFilesPlayerOverviewPageViewModel viewModel,
            System.Action<int> onMediaClicked) : base(fragmentManager, BehaviorResumeOnlyCurrentFragment)
        {
            _viewModel = viewModel;
            _onMediaClicked = onMediaClicked;
        }

        /// <summary>
        /// A null file list gives zero pages.
        /// </summary>
        public override int Count => _viewModel.NotDisabledFiles.Value?.Count ?? 0;

        /// <summary>
        /// Each call creates a new fragment and gives it the shared view model, its position in
        /// NotDisabledFiles and the click callback.
        /// </summary>
        public override Fragment GetItem(int position) => new MediaOverviewFragment(_viewModel, position, _onMediaClicked);
    }
}
