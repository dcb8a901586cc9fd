/*
 * Shows one album's media on Android through a hosted AlbumDetailsFragment, with a toolbar, a
 * "more options" dropdown, a bottom bar of select-many actions and a media picker for adding
 * files. NewIntent parks the view model in a static slot, and OnCreate takes it over, clears the
 * slot, builds the toolbar and commits the fragment. The fragment reports back through
 * OnDataLoaded, OnItemClicked and OnSelectManySwitchToggled, and the view model reports mode
 * changes through OnSelectManyModeChanged. Each select-many action ends in ActionFinishedHandler,
 * which clears the selection and tells the fragment how much to redraw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Accessibility;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.Dropdown;
using TellaRa.Droid.Activities.Album;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.Gallery.Adapters;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.CustomViews.MoreOptions;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Enums;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery;
using TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;
using TellaRa.ViewModels.Gallery.Tagging;
using TellaRa.ViewModels.MoreOptionsDropdown;
using CommonServiceLocator;
using I18NPortable;
using Java.Util;

namespace TellaRa.Droid.Activities.Gallery
{
    /// <summary>
    /// Listing these configuration changes means Android does not recreate the activity on rotation
    /// or keyboard changes, so OnCreate does not run again against the already cleared static view
    /// model.
    /// </summary>
    [Activity(Theme = "@style/AulaDetailsPageMaterialTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
              WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden, Exported = false)]
    public class AlbumDetailsActivity : AulaBaseAbstractPushNotificationNavigatorActivity {
        private AndroidX.AppCompat.Widget.Toolbar _dropdownToolbar;
        private Android.Widget.Button _tvTitleRight;

        private Android.Widget.TextView _tvTitleToolbar;
        /// <summary>
        /// Dim overlay shown together with the dropdown; tapping it closes the menu.
        /// </summary>
        private View _greyAreaDropDown;
        private LinearLayout _moreOptionsDropdown;
        private RecyclerView _rvMoreOptions;
        private MoreOptionsDropdownAdapter _moreOptionsDropdownAdapter;

        /// <summary>
        /// The fragment container, hidden from accessibility while the dropdown is open.
        /// </summary>
        private FrameLayout _frame;
        private ImageView _addMediasButton;
        /// <summary>
        /// Bottom bar holding one button per select-many action; its visibility follows
        /// IsSelectManyMode.
        /// </summary>
        private LinearLayout _selectManyActionsContainer;
        
        
        
        /// <summary>
        /// Hand-off slot between NewIntent and OnCreate; it holds one view model at a time, so a
        /// second NewIntent before OnCreate overwrites the first.
        /// </summary>
        private static AlbumDetailPageViewModel _albumDetailPageViewModelStatic;
        private AlbumDetailPageViewModel _albumDetailPageViewModel;
        private AndroidMediaPickerPlugin _plugin;
        private BackButtonPressedHandler _backHandler;
        
        private readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        private AlbumDetailsFragment _detailsFragment;
        
        public override View PageProgressBar { get; set; }
        
        /// <summary>
        /// The intent carries no extras; the view model travels only through the static field, so
        /// the caller must start this intent before calling NewIntent again.
        /// </summary>
        public static Intent NewIntent(Context context, AlbumDetailPageViewModel albumDetailViewModel)
        {
            Intent intent = new Intent(context, typeof(AlbumDetailsActivity));
            _albumDetailPageViewModelStatic = albumDetailViewModel;
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // When the base reports the app state as destroyed, setup stops here and no layout,
            // toolbar or fragment is created.
            if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed) return;

            SetContentView(Resource.Layout.layout_album_details_page);
            _backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
            OnBackPressedDispatcher.AddCallback(_backHandler);

            // Taking the reference and nulling the static keeps the view model tied to this
            // instance and stops the static from holding it after the hand-off.
            _albumDetailPageViewModel = _albumDetailPageViewModelStatic;
            _albumDetailPageViewModelStatic = null;

            _detailsFragment = AlbumDetailsFragment.NewInstance(_albumDetailPageViewModel);
            // Subscribed before the fragment is committed below, so the handler is in place when
            // the fragment finishes loading.
            _detailsFragment.OnDataLoaded += OnDataLoaded;
            
            PageProgressBar = FindViewById<View>(Resource.Id.pageProgressBar);
            _addMediasButton = FindViewById<ImageView>(Resource.Id.addMediasButton);
            _selectManyActionsContainer = FindViewById<LinearLayout>(Resource.Id.selectManyActionsContainer);
            _addMediasButton.Click += OnAddMediasSelected;
            SetStaticText();
            // Must run before the fragment is committed, because OnDataLoaded uses _rvMoreOptions
            // and _tvTitleToolbar, which are looked up here.
            CreateToolbar();
            _detailsFragment.OnItemClicked += OnMediaItemClicked;
            // Each toggle re-reads the view model flag, so the bottom bar shows exactly while
            // select-many mode is on.
            _detailsFragment.OnSelectManySwitchToggled += () => Utils.Utils.SetVisibility(_selectManyActionsContainer, _albumDetailPageViewModel.IsSelectManyMode);
            InitMediaPickerPlugin();
            SupportFragmentManager.BeginTransaction().Add(Resource.Id.fragment_container, _detailsFragment).Commit();
            InitSelectManyActionsBottomBar();
        }

        /// <summary>
        /// Outside select-many mode a click needs no work here; inside it, the enabled state of the
        /// bottom-bar actions is recomputed from the new selection.
        /// </summary>
        private void OnMediaItemClicked() {
            if (_albumDetailPageViewModel.IsSelectManyMode) {
                _albumDetailPageViewModel.UpdateEnableStateOfSelectManyActions();
            }
        }

        /// <summary>
        /// The first pass wires each action view model to OnSelectManyActionSelected and gives it
        /// an icon, and the second builds one view per action after that data is set. Each view has
        /// width 0 and weight 1, so with 3 actions and WeightSum 3 each button takes a third of the
        /// bar.
        /// </summary>
        private void InitSelectManyActionsBottomBar() {
            _albumDetailPageViewModel.SelectedManyActions.ForEach((Action<MediaActionOptionViewModel>)((viewModel) => {
                viewModel.OnTriggered = OnSelectManyActionSelected;
                viewModel.ImageResource = AndroidMediaSelectManyActionsHelper.GetImageResourceForSelectManyActions(viewModel.Option);
            }));
            _albumDetailPageViewModel.SelectedManyActions.ForEach((viewModel) =>
            {
                MediaActionOptionItem unit = new MediaActionOptionItem(this);
                unit.SetData(viewModel);
                unit.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1f);
                unit.SetGravity(GravityFlags.Center);
                _selectManyActionsContainer.AddView(unit);
            });
            _selectManyActionsContainer.WeightSum = _albumDetailPageViewModel.SelectedManyActions.Count; // guarantee that all options will have the same size.
        }

        /// <summary>
        /// Every action works on the current SelectedMedia values; enum values not listed here do
        /// nothing.
        /// </summary>
        private void OnSelectManyActionSelected(MediaSelectManyAction action) {
            switch (action)
            {
                case MediaSelectManyAction.AddTags: {
                        AddTagsHandler(_albumDetailPageViewModel.SelectedMedia.Values);
                        break;
                    }
                case MediaSelectManyAction.Delete: {
                        DeleteMediasHandler(_albumDetailPageViewModel.SelectedMedia.Values);
                        break;
                    }
                case MediaSelectManyAction.Download: {
                        DownloadMediasHandler(_albumDetailPageViewModel.SelectedMedia.Values);
                        break;
                    }
            }
        }

        /// <summary>
        /// Shared completion step for select-many actions. The selection is cleared first, a
        /// refresh takes precedence over a reload, and the header and action enabled state are
        /// always updated. Tagging passes (true, false), deletion (false, false) because it already
        /// removed items locally, and download (false, true).
        /// </summary>
        private void ActionFinishedHandler(bool shouldRefreshData, bool shouldReloadData) {
            _albumDetailPageViewModel.SelectedMedia.Clear();
            if (shouldRefreshData) {
                _detailsFragment.RefreshHandler();
            } else if (shouldReloadData) {
                _detailsFragment.NotifyDataChanged();
            }
            _detailsFragment.NotifyHeaderChanged();
            _albumDetailPageViewModel.UpdateEnableStateOfSelectManyActions();
        }
        
        /// <summary>
        /// The overview view model copies the selected media into a new collection. The
        /// delete-permission override is only read when the page came from attachments, and is
        /// false otherwise. Without message-writing permission, the blocked modal is shown and
        /// nothing else happens.
        /// </summary>
        private async void AddTagsHandler(IEnumerable<AulaMediaResultViewModel> medias) {
            var mediaFilesPlayerOverviewPageViewModel = new MediaFilesPlayerOverviewPageViewModel(new ObservableCollection<AulaMediaResultViewModel>(medias),(_albumDetailPageViewModel as AlbumDetailPageFromAttachmentsViewModel)?.OverrideDeletePermission ?? false);
            if (!PermissionManager.Instance.CanWriteMessage()) {
                await mediaFilesPlayerOverviewPageViewModel.BlockedFromTaggingModal();
                return;
            }
            var mediaTaggingPageViewModel = mediaFilesPlayerOverviewPageViewModel.GetTagViewModel(true);
            // The tagging screen calls back into ActionFinishedHandler with a full refresh once it
            // finishes.
            Intent intent = MediaTaggingPageActivity.NewIntent(this, mediaTaggingPageViewModel, "ACCESS_ADD_TAGS".Translate(), _ => {
                ActionFinishedHandler(true, false);
            });
            StartActivity(intent);
        }

        /// <summary>
        /// Runs only after the user confirms and the view model reports that the delete succeeded.
        /// Items missing from Attachments (index -1) are skipped. The removal loop runs before
        /// ActionFinishedHandler clears SelectedMedia, which is the source of medias.
        /// </summary>
        private async void DeleteMediasHandler(IEnumerable<AulaMediaResultViewModel> medias) {
            if (!await _albumDetailPageViewModel.ShouldContinueDeleteMultipleMedias()) return;
            if (await _albumDetailPageViewModel.DeleteMedias(medias.Select(x => x.Id).ToArray())) {
                medias.ForEach(x => {
                    int indexOf = _albumDetailPageViewModel.Attachments.IndexOf(x);
                    if (indexOf != -1) _albumDetailPageViewModel.Attachments.RemoveAt(indexOf);
                });
                ActionFinishedHandler(false, false);
            }
        }
        
        /// <summary>
        /// Download links are built from a copy of the selection and confirmed with the user before
        /// anything is saved.
        /// </summary>
        private async void DownloadMediasHandler(IEnumerable<AulaMediaResultViewModel> medias) {
            var fromAlbumViewModel = _albumDetailPageViewModel as AlbumDetailPageNavigatedFromAlbumViewModel;
            AlbumDetailPageViewModel.DownloadLinkForMedias downloadArguments =
                fromAlbumViewModel.GetDownloadLinks(new ObservableCollection<AulaMediaResultViewModel>(medias.ToList()));

            if (await fromAlbumViewModel.ShouldContinueDownloadMedias(downloadArguments)) {
                try {
                    StartLoading();
                    // The completion callback reloads the fragment data. StopLoading runs in
                    // finally once SaveMediasToGallery returns or throws.
                    GalleryUtils.SaveMediasToGallery(this, fromAlbumViewModel.Album.Title, medias.ToArray(), () => {
                        ActionFinishedHandler(false, true);
                    });
                }
                finally {
                    StopLoading();
                }
            }
        }

        /// <summary>
        /// Unregisters the back callback so the dispatcher stops holding this activity's handler.
        /// </summary>
        protected override void OnDestroy() {
            _backHandler?.Remove();
            base.OnDestroy();
        }

        private void SetStaticText() {
            _addMediasButton.ContentDescription = AlbumDetailPageNavigatedFromAlbumViewModel.ADD_MEDIAS_TEXT;
        }

        /// <summary>
        /// The plugin is created once per activity, and every completed pick is routed to
        /// OnFinishedPickingFiles.
        /// </summary>
        private void InitMediaPickerPlugin() {
            _plugin = new AndroidMediaPickerPlugin(ImportMediaViewModel.AvailablePickerOptions, this, true);
            _plugin.OnFinishedPickingFiles += OnFinishedPickingFiles;
        }

        /// <summary>
        /// Unsupported files are removed from fileList in place. If any were removed, the warning
        /// dialog is shown after a one-second wait. The remaining files are wrapped as edition view
        /// models, and an empty list is dropped by NavigateToImportMedias.
        /// </summary>
        private async void OnFinishedPickingFiles(IMetaDataFileViewModel[] files, AulaFilePickerEnum obj) {

            List<IMetaDataFileViewModel> fileList = files.ToList();
            ConfirmBoxTexts warningText = FileManager.Instance.RemoveUnsupportedFilesAndGetWarning(fileList);

            if (warningText != null) {
                await Task.Delay(1000);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(warningText);
            }
            
            // The as cast yields null for any file that is not an IMediaFileViewModel.
            List<AulaEditionMediaFileViewModel> viewModels = fileList.Select(x => new AulaEditionMediaFileViewModel(x as IMediaFileViewModel)).ToList();
            NavigateToImportMedias(viewModels);
        }


    /// <summary>
    /// Installs the custom toolbar as the action bar with the default title turned off, so the
    /// title appears only in tv_titleToolbar. Also hooks the overlay and right button and
    /// subscribes to select-many mode changes.
    /// </summary>
    private void CreateToolbar() {
            _dropdownToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.dropdown_toolbar);
            _dropdownToolbar.SetBackgroundResource(Resource.Color.Light_Gray_BACKGROUND);
            _frame = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _moreOptionsDropdown = FindViewById<LinearLayout>(Resource.Id.more_options_dropdown);
            _rvMoreOptions = _moreOptionsDropdown.FindViewById<RecyclerView>(Resource.Id.rvMoreOptions);
            _greyAreaDropDown = FindViewById<View>(Resource.Id.grey_area_dropdown);
            _greyAreaDropDown.Click += OnGreyAreClicked;

            SetSupportActionBar(_dropdownToolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            _tvTitleToolbar = _dropdownToolbar.FindViewById<TextView>(Resource.Id.tv_titleToolbar);
            _tvTitleRight = _dropdownToolbar.FindViewById<Button>(Resource.Id.tv_titleRight);
            _tvTitleRight.Click += OnRightButtonClicked;


            _tvTitleToolbar.SetTextColor(Resources.GetColor(Droid.Resource.Color.Blue_TITLES_TEXT, Theme));
            _tvTitleToolbar.Text = _albumDetailPageViewModel?.PageTitle;

            _albumDetailPageViewModel.OnSelectManyModeChanged += OnSelectManyModeChanged;
            SetAccessibility();
        }

        /// <summary>
        /// A mode change updates three things: the right button, the add button and the dropdown
        /// items.
        /// </summary>
        private void OnSelectManyModeChanged(bool selected) {
            AdjustNavigationBar();
            UpdateAddMediasButton();
            UpdateMoreOptions();
        }

        /// <summary>
        /// The adapter stays null until OnDataLoaded creates it, so a mode change before the first
        /// load changes nothing here. Titles stay in GetMoreActions order, which
        /// OnMoreOptionsItemClicked depends on.
        /// </summary>
        private void UpdateMoreOptions() {
            List<MoreOptionsDropDownItemViewModel> viewModels = _albumDetailPageViewModel.GetMoreActions()
                .Select(actions => new MoreOptionsDropDownItemViewModel {
                    Title = actions.Text.ToString()
                }).ToList();
            _moreOptionsDropdownAdapter?.UpdateCellItems(viewModels);
        }

        private void UpdateAddMediasButton() {
            // The property pattern is false for any other view model type, so only album pages
            // that allow importing show the button.
            Utils.Utils.SetVisibility(_addMediasButton, _albumDetailPageViewModel is AlbumDetailPageNavigatedFromAlbumViewModel { AllowToImportMedias: true });
        }

        /// <summary>
        /// Resets the right button to an icon-only "more" button and hides it while select-many
        /// mode is on.
        /// </summary>
        private void AdjustNavigationBar() {
            Drawable openMenuIcon = ContextCompat.GetDrawable(ApplicationContext, Resource.Drawable.ic_ellipsis);
            _tvTitleRight.SetCompoundDrawablesWithIntrinsicBounds(openMenuIcon, null, null, null);

            _tvTitleRight.Text = null;
            _tvTitleRight.ContentDescription = AlbumDetailPageViewModel.AccessMoreButtonLabel;

            Utils.Utils.SetVisibility(_tvTitleRight, !_albumDetailPageViewModel.IsSelectManyMode);
        }

        private void SetAccessibility() {
            _greyAreaDropDown.ContentDescription = _albumDetailPageViewModel.CloseMoreMenuAccessibility;
            _tvTitleToolbar.ContentDescription = _albumDetailPageViewModel?.PageTitle;
            _tvTitleRight.ContentDescription = AlbumDetailPageViewModel.AccessMoreButtonLabel;
        }

        /// <summary>
        /// Re-applied on every resume so the right button matches the current mode after returning
        /// from another screen.
        /// </summary>
        protected override void OnResume() {
            base.OnResume();
            AdjustNavigationBar();
        }

        /// <summary>
        /// In select-many mode with at least one item selected, this opens AlbumSelectedActivity.
        /// Otherwise it toggles the dropdown: Visible becomes Gone and Gone becomes Visible, and
        /// the list and overlay copy the new state.
        /// </summary>
        private void OnRightButtonClicked(object sender, EventArgs e) {
            _stressClickHelper.Run(() => {
                if (_albumDetailPageViewModel?.IsSelectManyMode ?? false) {
                    if (_albumDetailPageViewModel.SelectedMedia.Any()) {
                        Intent intent = AlbumSelectedActivity.NewIntent(this, _albumDetailPageViewModel);
                        StartActivity(intent);
                    }
                }
                else {
                    _moreOptionsDropdown.Visibility = _moreOptionsDropdown.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
                    _rvMoreOptions.Visibility = _moreOptionsDropdown.Visibility;
                    _greyAreaDropDown.Visibility = _moreOptionsDropdown.Visibility;
                    UpdateAccessibility();
                }
            });
        }

        private void OnGreyAreClicked(object sender, EventArgs e) {
            GreyAreaClicked();
            UpdateAccessibility();
        }

        /// <summary>
        /// Leaves _rvMoreOptions as it is, since hiding its parent dropdown already hides it and
        /// OnRightButtonClicked sets it again when reopening.
        /// </summary>
        private void GreyAreaClicked() {
            _moreOptionsDropdown.Visibility = ViewStates.Gone;
            _greyAreaDropDown.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Moves accessibility focus to the right button and hides the page content from screen
        /// readers while the menu is visible.
        /// </summary>
        private void UpdateAccessibility() {
            _tvTitleRight.PerformAccessibilityAction(Android.Views.Accessibility.Action.Focus, null);
            _frame.ImportantForAccessibility = _moreOptionsDropdown.Visibility == ViewStates.Visible ? ImportantForAccessibility.NoHideDescendants : ImportantForAccessibility.Yes;
        }

        /// <summary>
        /// Runs on each load the fragment reports and replaces the dropdown adapter and layout
        /// manager every time. Title and add-button state are refreshed because they depend on
        /// loaded data.
        /// </summary>
        public void OnDataLoaded()
        {
            List<MoreOptionsDropDownItemViewModel> viewModels = _albumDetailPageViewModel.GetMoreActions()
                .Select(actions => new MoreOptionsDropDownItemViewModel
                {
                    Title = actions.Text.ToString()
                }).ToList();
            
            _moreOptionsDropdownAdapter = new MoreOptionsDropdownAdapter(OnMoreOptionsItemClicked, viewModels, true);
            _rvMoreOptions.SetAdapter(_moreOptionsDropdownAdapter);
            var layoutManager = new OutOfBoundCatchingLinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            _rvMoreOptions.SetLayoutManager(layoutManager);
            
            _tvTitleToolbar.Text = _albumDetailPageViewModel?.PageTitle;
            _tvTitleToolbar.ContentDescription = _albumDetailPageViewModel?.PageTitle;
            
            UpdateAddMediasButton();
        }
        
        /// <summary>
        /// The index is looked up again in GetMoreActions, so it relies on the adapter items
        /// following that list's order. The menu closes after any choice.
        /// </summary>
        private async void OnMoreOptionsItemClicked(int indexSelected)
        {
            switch (_albumDetailPageViewModel.GetMoreActions().ElementAt(indexSelected).Data)
            {
                case AlbumDropDownTypeEnum.AddMedias:
                    OnAddMediasSelected(null, EventArgs.Empty);
                    break;
                case AlbumDropDownTypeEnum.Edit:
                    EditAlbum();
                    break;
                case AlbumDropDownTypeEnum.Download:
                    await DownloadAlbum();
                    break;
                case AlbumDropDownTypeEnum.Delete:
                     await DeleteAlbum();
                    break;
            }

            GreyAreaClicked();
            UpdateAccessibility();
        }

        /// <summary>
        /// Only album pages with a non-null id can be deleted. On success, back is dispatched,
        /// which reaches _backHandler registered in OnCreate.
        /// </summary>
        private async Task DeleteAlbum() {
            if (_albumDetailPageViewModel is AlbumDetailPageNavigatedFromAlbumViewModel {Album.Id: not null} fromAlbum) {
                if (await _albumDetailPageViewModel.DeleteAlbum((long) fromAlbum.Album.Id))
                    OnBackPressedDispatcher.OnBackPressed();
            }
        }

        /// <summary>
        /// Goes through a first confirmation, then fetches links while loading is shown. It stops
        /// when ServiceOperationUtils.CheckIfShouldContinue returns false, and saves only after a
        /// second confirmation that sees the links.
        /// </summary>
        private async Task DownloadAlbum()
        {
            if (!await _albumDetailPageViewModel.ShouldContinueDownloadEntireAlbum())
            {
                return;
            }
            
            StartLoading();
            AlbumDetailPageNavigatedFromAlbumViewModel.DownloadLinkForMedias downloadArguments =
                await _albumDetailPageViewModel.GetDownloadLinksForEntireAlbum();
            StopLoading();

            
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
            {
                return;
            }
            
            if (await _albumDetailPageViewModel.ShouldContinueDownloadMedias(downloadArguments))
            {
                ProcessingDownloadAlbum(downloadArguments);
            }
        }
        
        /// <summary>
        /// No completion callback is passed, so the selection and fragment data are left unchanged.
        /// </summary>
        private void ProcessingDownloadAlbum(AlbumDetailPageNavigatedFromAlbumViewModel.DownloadLinkForMedias downloadArguments)
        {
            GalleryUtils.SaveMediasToGallery(this, downloadArguments.AlbumName, downloadArguments.AulaFiles);
        }

        /// <summary>
        /// Shared by the add button and the AddMedias menu entry; the sender is not used.
        /// </summary>
        private void OnAddMediasSelected(object sender, EventArgs empty) {
            _plugin.ShowAsBottomSheet();
        }
        
        /// <summary>
        /// Does nothing for an empty list or for pages that are not album pages allowing import;
        /// otherwise it opens the import flow for new media only, into this album.
        /// </summary>
        private void NavigateToImportMedias(List<AulaEditionMediaFileViewModel> selectedFiles) {
            if (selectedFiles.Count == 0) {
                return;
            }

            if (_albumDetailPageViewModel is not AlbumDetailPageNavigatedFromAlbumViewModel {AllowToImportMedias: true} fromAlbum) {
                return;
            }
            
            ImportMediaViewModel viewModel = new ImportMediaViewModel {
                IsOnlyImportingNewMedias = true,
                Album = fromAlbum.Album,
                MediaViewModelList = selectedFiles
            };
            StartActivity(AulaBaseAppCompatActivity<ImportMediaViewModel>.NewIntent<ImportMediaContainerActivity>(this, viewModel));
        }
        
        /// <summary>
        /// Opens the edit form only when the album is not null.
        /// </summary>
        private void EditAlbum()
        {
            var album = ((AlbumDetailPageNavigatedFromAlbumViewModel) _albumDetailPageViewModel).Album;
            if (album != null)
            {
                StartActivity(AlbumEditFormActivity.NewIntent(this, album));
            }
        }
        
        /// <summary>
        /// The callback registered with OnBackPressedDispatcher, so both system back and
        /// DeleteAlbum end up finishing this activity.
        /// </summary>
        public void OnBackButtonPressed() {
            Finish();
        }
    }
}
