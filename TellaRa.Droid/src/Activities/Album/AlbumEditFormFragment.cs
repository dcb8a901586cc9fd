/*
 * Drives the Android screen for creating a new album or editing an existing one, together with the
 * grid of media that goes into it. The CreateAlbumViewModel holds the album fields and recipients,
 * and the ImportMediaViewModel holds the media list, paging and select-many state. OnViewCreated
 * wires everything in a fixed order: views are bound first, because the toolbar, styling, data
 * binding, grid, picker and event handlers all use those fields. In create mode, files come from
 * the media picker and are uploaded after the album is created. In edit mode, existing media are
 * fetched page by page as the scroll view reaches its bottom, and saving updates the album before
 * sending the media request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Droid.Activities.Album.Adapters;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AulaSwitch;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Plugins.ProcessingDelegate;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Droid.Views.AulaSelectionEditor;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery;
using CommonServiceLocator;
using Google.Android.Material.Button;
using Microsoft.Maui.ApplicationModel;

namespace TellaRa.Droid.Activities.Album
{
    using Configuration = Android.Content.Res.Configuration;
    public class AlbumEditFormFragment : AulaNaivgationRootFragment
    {
        /// <summary>
        /// Target cell width in dp for the media grid; the column count is the screen width divided
        /// by this, for example 411 dp / 150 = 2 columns by integer division.
        /// </summary>
        private const int DefaultMediaWidth = 150;

        /// <summary>
        /// Serialises LoadMore so that repeated scroll events cannot request and append the same
        /// page twice.
        /// </summary>
        private readonly SingleThreadWaitQueueLock _singleThreadWaitQueueLock = new SingleThreadWaitQueueLock();

        private readonly CreateAlbumViewModel _createAlbumViewModel;
        private readonly ImportMediaViewModel _importMediaViewModel;

        /// <summary>
        /// Cleared by AddTagsHandler just before it pushes the tag screen, so the next OnResume
        /// skips one refresh; OnResume then sets it back to true.
        /// </summary>
        private bool _shouldRefresh = true;
        private readonly HandlingStressClickHelper _stressClickHelper = new(null);

        //Map all control
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private TextView _tvTitle, _tvDescription, _tvInstitution, _tvTag;
        private LinearLayout _llInstitution;
        private TellaRa.Droid.CustomViews.AulaTextView.AulaTextView _edtTitleValue;
        private EditText _edtDescriptionValue;
        private AulaSelectionEditor _institutionSelectionEditor;
        private ProgressBar _progressBar;
        private TellaRa.Droid.CustomViews.AutoCompleteControl.AutoCompleteControlEditor _recipientAutoComplete;
        private AndroidX.RecyclerView.Widget.RecyclerView _recyclerViewTagTable;
        private TextView _toolbarRightTitle;
        private AulaNaivgationRootFragment _newRoot;
        private View _view;
        private MaterialButton _addMediasButton;
        private LinearLayout _selectManyContainer;
        private AulaSwitch _selectManySwitch;
        private TextView _selectManyTv;
        private TextView _onlyImagesCanBeRotatedTv;
        private TextView _editAlbumInfoTv;
        private LinearLayout _tooLargeImageContainer;
        private TextView _tooLargeImageTv;
        private TellaRa.Droid.Views.LoadingOverlay.LoadingOverlay _uploadMediasProgressBar;
        private NestedScrollView _containerScrollView;
        private AndroidX.RecyclerView.Widget.RecyclerView _importMediasRv;
        private GridLayoutManager _importMediasGridLayoutManager;
        private MediaSelectionAdapter _importMediasAdapter;
        private LinearLayout _selectManyActionsContainer;


        //Support field
        private AndroidMediaPickerPlugin _plugin;
        
        /// <summary>
        /// Both view models are supplied by the caller and shared with the rest of the screen. When
        /// a group is currently chosen in GroupManager, its info is bound into the album view model
        /// before any view reads it.
        /// </summary>
        public AlbumEditFormFragment(CreateAlbumViewModel createAlbumViewModel, ImportMediaViewModel importMediaViewModel)
        {
            _createAlbumViewModel = createAlbumViewModel;
            _importMediaViewModel = importMediaViewModel;

            if (GroupManager.Instance.ChoosingGroup != null)
            {
                _createAlbumViewModel.BindGroupInfo(GroupManager.Instance.ChoosingGroup);
            }
        }

        /// <summary>
        /// Resolved from the inflated view on each access, so it can only be used after
        /// OnViewCreated has stored _view.
        /// </summary>
        public override ViewGroup ViewWrapper => _view.FindViewById<ViewGroup>(Resource.Id.viewWrapper);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_create_album, container, false);
        }

        /// <summary>
        /// The order matters: BindViews fills every field the later steps read; InitRecyclerView
        /// creates the adapter that RegisterEvents subscribes to; InitMediaPicker creates _plugin
        /// before RegisterEvents attaches OnFinishPickingFiles.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            BindViews(view);
            CreateToolbar();
            SetupStyle();
            BindViewModelToControl();
            InitRecyclerView();
            InitMediaPicker();
            RegisterEvents();
            InitSelectManyActionsBottomBar();
        }

        /// <summary>
        /// Uses two passes over the same actions. The first pass gives each action view model its
        /// click callback and icon. The second builds one view per action, each with width 0 and
        /// weight 1. Setting WeightSum to the action count then gives every button an equal share,
        /// so four actions each take a quarter of the bar.
        /// </summary>
        private void InitSelectManyActionsBottomBar()
        {
            _importMediaViewModel.SelectedManyActions.ForEach(viewModel =>
            {
                viewModel.OnTriggered = OnSelectManyActionSelected;
                viewModel.ImageResource = AndroidMediaSelectManyActionsHelper.GetImageResourceForSelectManyActions(viewModel.Option);
            });

            _importMediaViewModel.SelectedManyActions.ForEach(viewModel =>
            {
                var view = new MediaActionOptionItem(Context);
                view.SetData(viewModel);
                var buttonLayoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1.0f);
                view.LayoutParameters = buttonLayoutParams;
                view.SetGravity(GravityFlags.CenterHorizontal);
                _selectManyActionsContainer.AddView(view);
            });
            _selectManyActionsContainer.WeightSum = _importMediaViewModel.SelectedManyActions.Count;
        }

        /// <summary>
        /// Sends every handler the current selection together with the local ActionFinishedHandler.
        /// Each handler calls that only once its work has succeeded, so a cancelled or failed
        /// action leaves the selection as it was. Options without a case are ignored.
        /// </summary>
        private void OnSelectManyActionSelected(MediaSelectManyAction option)
        {
            switch (option)
            {
                case MediaSelectManyAction.AddTags:
                    AddTagsHandler(_importMediaViewModel.SelectedList, ActionFinishedHandler);
                    break;
                case MediaSelectManyAction.EditInfo:
                    EditInfoHandler(_importMediaViewModel.SelectedList, ActionFinishedHandler);
                    break;
                case MediaSelectManyAction.Delete:
                    DeleteMediasHandler(_importMediaViewModel.SelectedList, ActionFinishedHandler);
                    break;
                case MediaSelectManyAction.RotateRight:
                    RotateRightHandler(_importMediaViewModel.SelectedList, ActionFinishedHandler);
                    break;
                default:
                    return;
            }

            // Clears the selection, then refreshes the count label and the enabled state of the
            // bar, since both depend on how many items are selected.
            void ActionFinishedHandler()
            {
                _importMediaViewModel.DeselectAll();
                _selectManyTv.Text = _importMediaViewModel.SelectManyString;
                _importMediaViewModel.UpdateEnableStateOfSelectManyActions();
            }
        }

        /// <summary>
        /// Only asks for confirmation with the edit-info text. On confirmation it clears the
        /// selection and redraws the affected rows; when declined, nothing changes.
        /// </summary>
        private async void EditInfoHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
        {
            if (await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(_importMediaViewModel.GetConfirmBoxTextForEditInfoMedias()))
            {
                actionFinishedHandler.Invoke();
                NotifyChangeOnSelectedMedias(medias);
            }
        }

        /// <summary>
        /// An empty selection is a no-op. Otherwise the tag screen is opened scoped to the album's
        /// institution, with title and description hidden. Its finish callback does the same
        /// clean-up as the other actions.
        /// </summary>
        private void AddTagsHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
        {
            if (medias.Count == 0)
            {
                return;
            }

            var tagMediaViewModel = new TagMediaViewModel
            {
                ScopingInstitutionCode = _createAlbumViewModel.Album.Institution.InstitutionCode,
                ShouldShowTitle = false,
                ShouldShowDescription = false,
                DataList = medias,
                Album = _importMediaViewModel.Album,
            };

            // Must be set before pushing, so that returning from the tag screen does not refetch
            // the media and replace the rows being tagged.
            _shouldRefresh = false;
            PushFragment(new AlbumTagFragment(this, tagMediaViewModel, 0,
                onFinishedAction: () =>
                {
                    actionFinishedHandler.Invoke();
                    NotifyChangeOnSelectedMedias(medias);
                }, isNavigatedFromImport: false));
        }

        /// <summary>
        /// Only entries with a PhysicalFileViewModel, that is locally picked files, are rotated;
        /// entries without one are skipped, yet the whole selection is still cleared and redrawn.
        /// </summary>
        private void RotateRightHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
        {
            medias.Where(x => x.PhysicalFileViewModel != null)
                .Select(x => x.PhysicalFileViewModel)
                .ForEach(file => file.ImageRotationModel.RotateRight());

            actionFinishedHandler.Invoke();

            NotifyChangeOnSelectedMedias(medias);
        }

        /// <summary>
        /// Looks up where each given media sits in the adapter's own list and notifies each of
        /// those rows on its own, so only the affected cells rebind.
        /// </summary>
        private void NotifyChangeOnSelectedMedias(List<AulaEditionMediaFileViewModel> medias)
        {
            _importMediasAdapter.AulaMediaFileViewModels.FindIndexesOfAll(medias)
                .ForEach(index => _importMediasAdapter.NotifyItemChanged(index));
        }

        /// <summary>
        /// Recomputes the grid columns from the new screen width in dp. If a layout manager is
        /// already attached, only its span count changes; otherwise a new grid manager is created
        /// and attached.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            var spanCount = newConfig.ScreenWidthDp / DefaultMediaWidth;
            if (_importMediasRv.GetLayoutManager() != null && _importMediasGridLayoutManager != null)
            {
                _importMediasGridLayoutManager.SpanCount = spanCount;
            }
            else
            {
                _importMediasGridLayoutManager = new GridLayoutManager(Context, spanCount);
                _importMediasRv.SetLayoutManager(_importMediasGridLayoutManager);
            }
        }

        /// <summary>
        /// Every subscription here is mirrored in UnregisterEvents. The plugin and institution
        /// editor are null-checked in both places, so the two methods stay symmetric.
        /// </summary>
        private void RegisterEvents()
        {
            _toolbarRightTitle.Click += OnToolbarRightButtonClick;
            _addMediasButton.Click += OnAddMediasClick;
            _selectManySwitch.CheckedChange += OnToggleSelectManySwitch;
            _importMediasAdapter.OnSelectMediaAction += OnAnySelectCheckboxToggle;
            _containerScrollView.ScrollChange += OnContainerScrollChanged;
            if (_plugin != null)
            {
                _plugin.OnFinishedPickingFiles += OnFinishPickingFiles;
            }
            if (_institutionSelectionEditor != null)
            {
                _institutionSelectionEditor.OnSelectedItemChange += OnInstitutionSelectionChanged;
            }
        }

        /// <summary>
        /// The picker opens only in create mode and when PermissionManager allows sharing media. In
        /// any other case the permission text is shown instead, although BindViewModelToControl
        /// already hides this button in edit mode.
        /// </summary>
        private async void OnAddMediasClick(object sender, EventArgs e)
        {
            if (!_createAlbumViewModel.IsEditingAlbum && PermissionManager.Instance.CanShareMedia())
            {
                _plugin?.Show();
            }
            else
            {
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(_importMediaViewModel.GetPermissionText());
            }
        }

        /// <summary>
        /// The save is started through _stressClickHelper rather than awaited directly, because
        /// Click handlers are void.
        /// </summary>
        private void OnToolbarRightButtonClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(async () => { await OnSaveClick(sender, e); }); 
        }

        /// <summary>
        /// In edit mode the media list is refetched on each resume unless AddTagsHandler cleared
        /// _shouldRefresh. The else branch restores the flag, so only one resume is skipped; in
        /// create mode the flag is simply kept true.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (_createAlbumViewModel.IsEditingAlbum && _shouldRefresh)
            {
                RefreshMedias();
            }
            else
            {
                _shouldRefresh = true;
            }
        }

        /// <summary>
        /// Detaches the handlers before the base teardown so that no view or adapter event calls
        /// back into the destroyed fragment.
        /// </summary>
        public override void OnDestroy()
        {
            UnregisterEvents();
            base.OnDestroy();
        }

        private void UnregisterEvents()
        {
            _toolbarRightTitle.Click -= OnToolbarRightButtonClick;
            _addMediasButton.Click -= OnAddMediasClick;
            _selectManySwitch.CheckedChange -= OnToggleSelectManySwitch;
            _importMediasAdapter.OnSelectMediaAction -= OnAnySelectCheckboxToggle;
            _containerScrollView.ScrollChange -= OnContainerScrollChanged;
            if (_plugin != null)
            {
                _plugin.OnFinishedPickingFiles -= OnFinishPickingFiles;
            }
            if (_institutionSelectionEditor != null)
            {
                _institutionSelectionEditor.OnSelectedItemChange -= OnInstitutionSelectionChanged;
            }
        }

        /// <summary>
        /// Called by the adapter whenever a single checkbox changes. It refreshes the count label,
        /// the rotate hint and the enabled state of the actions from the view model's current
        /// selection.
        /// </summary>
        private void OnAnySelectCheckboxToggle(int obj)
        {
            _selectManyTv.Text = _importMediaViewModel.SelectManyString;
            _onlyImagesCanBeRotatedTv.SetVisibility(_importMediaViewModel.IsOnlyImagesInSelectedFiles);
            _importMediaViewModel.UpdateEnableStateOfSelectManyActions();
        }

        /// <summary>
        /// Copies the switch state into the view model, then switches every cell between the tag
        /// and non-tag layouts. NotifyDataSetChanged is needed because every visible cell changes
        /// its layout. The actions bar is shown only while select-many mode is on.
        /// </summary>
        private void OnToggleSelectManySwitch(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            _importMediaViewModel.IsSelectManyMode = _selectManySwitch.Checked;
            _selectManyTv.Text = _importMediaViewModel.SelectManyString;
            _onlyImagesCanBeRotatedTv.SetVisibility(_importMediaViewModel.IsOnlyImagesInSelectedFiles);
            if (_importMediasAdapter != null)
            {
                _importMediasAdapter.CellType =
                    _importMediaViewModel.IsSelectManyMode ? MediaCellType.TagCell : MediaCellType.NonTagCell;
                _importMediasAdapter.NotifyDataSetChanged();
            }
            _selectManyActionsContainer.SetVisibility(_importMediaViewModel.IsSelectManyMode);
        }

        /// <summary>
        /// CanScrollVertically(1) is false once no more downward scrolling is possible, which is
        /// taken as reaching the bottom. Paging happens only in edit mode while ShouldLoadMore is
        /// still true.
        /// </summary>
        private void OnContainerScrollChanged(object sender, NestedScrollView.ScrollChangeEventArgs e)
        {
            var hasReachedBottom = !_containerScrollView.CanScrollVertically(direction: 1);
            if ((_createAlbumViewModel.IsEditingAlbum && _importMediaViewModel.ShouldLoadMore) && hasReachedBottom)
            {
                LoadMore();
            }
        }

        /// <summary>
        /// Advances Page before fetching. When the fetch returns nothing, GetExistedFiles rolls
        /// Page back and clears ShouldLoadMore, so the scroll handler stops asking. For example,
        /// page 3 coming back empty leaves Page at 2.
        /// </summary>
        private async void LoadMore()
        {
            var lockState = await _singleThreadWaitQueueLock.CanContinueAndAwaitLock();
            // When the lock reports that the call should not continue, the call returns without
            // touching the page counter.
            if (!lockState)
            {
                return;
            }
            try
            {
                _importMediaViewModel.Page++;
                await GetExistedFiles(result =>
                {
                    // The fragment may have been closed while awaiting, and an empty page adds
                    // nothing, so the list and adapter are left untouched in both cases.
                    if (!this.CheckIfShouldContinue() || result.Count == 0)
                    {
                        return;
                    }
                    _importMediaViewModel.MediaViewModelList.AddRange(result);
                    // The adapter is given DownloadedList, so in edit mode it shows only the
                    // downloaded entries of the combined list.
                    _importMediasAdapter.SetNewData(_importMediaViewModel.DownloadedList);
                });
            }
            finally
            {
                // Released in finally so that a failed fetch does not block every later LoadMore.
                _singleThreadWaitQueueLock.Release();
            }
            
        }

        /// <summary>
        /// Builds the picker once for this view with the options the import view model allows. Its
        /// completion event is attached later in RegisterEvents.
        /// </summary>
        private void InitMediaPicker()
        {
            _plugin = new AndroidMediaPickerPlugin(ImportMediaViewModel.AvailablePickerOptions, Context, true, null, "");
            _plugin.SetCallerView(_addMediasButton);
        }

        /// <summary>
        /// FileManager is given the mutable copy fileList and returns a warning text, or null when
        /// nothing was reported. The entries still in fileList afterwards are wrapped as edition
        /// view models and appended. The adapter then gets UploadList, and the too-large and
        /// select-many sections are recalculated for the new files.
        /// </summary>
        private async void OnFinishPickingFiles(IMetaDataFileViewModel[] files, Enums.AulaFilePickerEnum arg2)
        {
            var fileList = files.ToList();
            var warningText = FileManager.Instance.RemoveUnsupportedFilesAndGetWarning(fileList);
            if (warningText != null)
            {
                // Waits one second before the warning dialog is shown.
                await Task.Delay(1000);
                await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(warningText);
            }
            
            var filteredFiles = fileList.Select(x => new AulaEditionMediaFileViewModel(x as IMediaFileViewModel)).ToList();
            _importMediaViewModel.MediaViewModelList.AddRange(filteredFiles);
            _importMediasAdapter.SetNewData(_importMediaViewModel.UploadList);
            UpdateTooLargeImageTextVisibility();
            UpdateSelectManySectionVisibility();
        }

        /// <summary>
        /// Checks only the AndroidFileModel entries among UploadFiles. The warning container is
        /// shown when they are not all of a valid size, and also when the view model is null,
        /// because the fallback is false.
        /// </summary>
        private void UpdateTooLargeImageTextVisibility()
        {
            var isValidImageSize = _importMediaViewModel?.UploadFiles.OfType<AndroidFileModel>().IsValidImageSize() ?? false;
            _tooLargeImageContainer.SetVisibility(!isValidImageSize);
        }

        /// <summary>
        /// Restarts paging from page 0 with loading more enabled. The list is cleared inside the
        /// main-thread callback rather than before the fetch, so the old rows stay visible until
        /// the new page arrives.
        /// </summary>
        private async void RefreshMedias()
        {
            _importMediaViewModel.Page = 0;
            _importMediaViewModel.ShouldLoadMore = true;
            await GetExistedFiles(result =>
            {
                _importMediaViewModel.MediaViewModelList.Clear();
                if (result != null && result.Any())
                {
                    _importMediaViewModel.MediaViewModelList.AddRange(result);
                    _importMediasAdapter.SetNewData(result);
                }
            });
        }

        /// <summary>
        /// Shared by refresh and load-more. It fetches the current Page and, on an empty result,
        /// undoes the caller's page increment and stops further paging. The caller's processing
        /// action and the select-many visibility update are then posted to the main thread, because
        /// they touch views. The progress bar is shown for the duration of the fetch.
        /// </summary>
        private async Task GetExistedFiles(Action<List<AulaEditionMediaFileViewModel>> processingAction)
        {
            ShowProgressBar(true);
            var listAlbumRensponse = await _importMediaViewModel.GetMedias();
            var data = listAlbumRensponse;
            if (data.Count == 0)
            {
                _importMediaViewModel.Page--;
                _importMediaViewModel.ShouldLoadMore = false;
            }
            MainThread.BeginInvokeOnMainThread(() =>
            {
                processingAction.Invoke(data);
                UpdateSelectManySectionVisibility();
            });
            
            ShowProgressBar(false);
        }

        /// <summary>
        /// The keyboard is hidden and the control values are copied into the album first, so that
        /// validation and the requests see what the user typed.
        /// </summary>
        private async Task OnSaveClick(object? sender, EventArgs e)
        {
            AndroidKeyboardUtils.HideKeyboard(Activity);
            BindControlToViewModel();

            //Confirm to allow saving album without uploading medias
            var isShowWarningAddMedia = _importMediaViewModel.MediaViewModelList.Count == 0 && !_createAlbumViewModel.IsEditingAlbum;
            // Only in create mode with no media. The user is asked to confirm an album without
            // media: confirming sets the flag to false and saving continues, while declining keeps
            // it true and the method returns.
            if (isShowWarningAddMedia)
            {
                isShowWarningAddMedia = !await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
                    .Show(ImportMediaViewModel.NoMediaInAlbumConfirmBoxTexts);
            }
            if (isShowWarningAddMedia)
            {
                return;
            }

            //Start processing
            ShowProgressBar(true);
            // The processing lambda runs only when the album view model validates.
            // ShowProgressBar(false) below runs in every case, including after the lambda returns
            // early.
            if (await _createAlbumViewModel.Album.ValidateViewModel())
                await new Func<Task>(async () =>
            {
                // Reports upload progress on the overlay view, not on the small progress bar.
                var processingDelegate = new AndroidCommonProcessingDelegate(_uploadMediasProgressBar);
                if (_createAlbumViewModel.IsEditingAlbum)
                {
                    // In edit mode the album is updated first, and the import view model is then
                    // pointed at it so the media request targets this album. The screen closes
                    // only when both requests report success.
                    var updateAlbumResult = await _createAlbumViewModel.UpdateAlbum();
                    _importMediaViewModel.Album = _createAlbumViewModel.Album;
                    var addMediaResult = await _importMediaViewModel.SendRequest(processingDelegate, false);

                    // Checks after the awaits so that Activity is not used once the fragment is no
                    // longer active.
                    if (!this.CheckIfShouldContinue())
                    {
                        return;
                    }

                    if (updateAlbumResult && addMediaResult)
                    {
                        Activity.Finish();
                    }
                }

                else
                {
                    // In create mode the media request needs the new album returned by the server.
                    // A null response stops here before any media are sent.
                    var albumResponse = await _createAlbumViewModel.CreateAlbum();
                    if (albumResponse == null)
                    {
                        return;
                    }
                    _importMediaViewModel.Album = albumResponse;
                    var addMediaResult = await _importMediaViewModel.SendRequest(processingDelegate, false);

                    if (!this.CheckIfShouldContinue())
                    {
                        return;
                    }

                    if (addMediaResult)
                    {
                        Activity.Finish();
                    }
                }
            })();
            ShowProgressBar(false);
        }

        /// <summary>
        /// Posts to the main thread so it can be called from async continuations that may run
        /// elsewhere.
        /// </summary>
        private void ShowProgressBar(bool show)
        {
            MainThread.BeginInvokeOnMainThread(() => { _progressBar.SetVisibility(show); });
        }

        /// <summary>
        /// Defers to _newRoot whenever it is not null; otherwise the base rule decides.
        /// </summary>
        public override Task<bool> CanPopFragment()
        {
            return _newRoot?.CanPopFragment() ?? base.CanPopFragment();
        }

        /// <summary>
        /// The page title is also used as the accessibility description. The right-hand toolbar
        /// text acts as the save button that RegisterEvents wires to OnToolbarRightButtonClick.
        /// </summary>
        private void CreateToolbar()
        {
            var toolbarTitle = (TextView) _toolbar.FindViewById(Resource.Id.txtTitle);
            toolbarTitle.Text = _createAlbumViewModel?.PageTitle;
            toolbarTitle.ContentDescription = _createAlbumViewModel?.PageTitle;

            _toolbarRightTitle = (TextView) _toolbar.FindViewById(Resource.Id.txtRightTitle);
            _toolbarRightTitle.SetTextColor(ColorUtils.GetColor(Context, Resource.Color.aula_primary));
            _toolbarRightTitle.Text = CreateAlbumViewModel.SaveButtonText;
            _toolbarRightTitle.ContentDescription = CreateAlbumViewModel.SaveButtonText;
        }

        /// <summary>
        /// Stores the root view for ViewWrapper, looks up every control, and fills static labels
        /// and hints from the view model texts. It also configures the recipient search and title
        /// validation, which is why it must run before any other setup step.
        /// </summary>
        private void BindViews(View view)
        {
            _view = view;
            _toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _tvTitle = view.FindViewById<TextView>(Resource.Id.tv_title);
            _edtTitleValue = view.FindViewById<TellaRa.Droid.CustomViews.AulaTextView.AulaTextView>(Resource.Id.edt_title_value);
            _tvDescription = view.FindViewById<TextView>(Resource.Id.tv_description);
            _edtDescriptionValue = view.FindViewById<EditText>(Resource.Id.edt_description_value);
            _tvInstitution = view.FindViewById<TextView>(Resource.Id.tv_institution);
            _institutionSelectionEditor = view.FindViewById<AulaSelectionEditor>(Resource.Id.institutionSelectionEditor);
            _tvTag = view.FindViewById<TextView>(Resource.Id.tv_tag);
            _recipientAutoComplete = view.FindViewById<TellaRa.Droid.CustomViews.AutoCompleteControl.AutoCompleteControlEditor>(Resource.Id.recipient);
            _recyclerViewTagTable = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recyclerViewTagTable);
            _addMediasButton = view.FindViewById<MaterialButton>(Resource.Id.addMediaButton);
            _selectManyContainer = view.FindViewById<LinearLayout>(Resource.Id.selectManyContainer);
            _selectManySwitch = view.FindViewById<AulaSwitch>(Resource.Id.selectManySwitch);
            _selectManyTv = view.FindViewById<TextView>(Resource.Id.selectManyTv);
            _onlyImagesCanBeRotatedTv = view.FindViewById<TextView>(Resource.Id.onlyImagesCanBeRotatedTv);
            _tooLargeImageContainer = view.FindViewById<LinearLayout>(Resource.Id.tooLargeImageContainer);
            _tooLargeImageTv = view.FindViewById<TextView>(Resource.Id.tooLargeImageTv);
            _editAlbumInfoTv = view.FindViewById<TextView>(Resource.Id.editAlbumInfoTv);
            _importMediasRv = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.importMediasRv);
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            _uploadMediasProgressBar = view.FindViewById<TellaRa.Droid.Views.LoadingOverlay.LoadingOverlay>(Resource.Id.uploadMediasProgressBar);
            _containerScrollView = view.FindViewById<NestedScrollView>(Resource.Id.containerScrollView);
            _selectManyActionsContainer = view.FindViewById<LinearLayout>(Resource.Id.selectManyActionsContainer);
            //Bind data
            _tvTitle.Text = CreateAlbumViewModel.TitleText;
            _edtTitleValue.Hint = CreateAlbumViewModel.TitlePlaceHolderText;
            _tvDescription.Text = CreateAlbumViewModel.DescriptionText;
            _edtDescriptionValue.Hint = CreateAlbumViewModel.DescriptionPlaceHolderText;
            _tvTag.Text = CreateAlbumViewModel.ShareWithText;
            _recipientAutoComplete.Hint = CreateAlbumViewModel.ShareWithPlaceHolderText;
            _tooLargeImageTv.Text = ImportMediaViewModel.TextImageTooLarge;
            _editAlbumInfoTv.Text = CreateAlbumViewModel.EditAlbumInfoText;
            _addMediasButton.Text = CreateAlbumViewModel.AddMediasText;

            _onlyImagesCanBeRotatedTv.Text = ImportMediaViewModel.OnlyImagesCanBeRotatedText;
            // Setup Share with recipient  
            SearchRecipientsAutoCompleteControlSelectionPageViewModel searchRecipientViewModel =
                _createAlbumViewModel.GetSearchRecipientViewModel();
            // The recipient search is limited to the album's institution code; if Album is null,
            // the code stays null.
            searchRecipientViewModel.SelectedInstitutionCode = _createAlbumViewModel.Album?.Institution.InstitutionCode;
            _recipientAutoComplete.SetupControl(searchRecipientViewModel,
                new TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient
                    .SearchRecipientAutoCompleteControlSelectionDelegate(searchRecipientViewModel, false),
                _recyclerViewTagTable,
                new TellaRa.Droid.CustomViews.AutoCompleteControl.SearchRecipient
                    .SearchRecipientAutoCompleteControlResultTableDelegate(Context));
            // Must run after the title control is found, since the subscription and error layout
            // bind to _edtTitleValue.
            SetupValidationSubcription(view);
        }

        /// <summary>
        /// The add button is styled as a text button: its icon has 8 dp of padding converted to
        /// pixels, and its background tint is made transparent so only the primary-coloured text
        /// and icon show.
        /// </summary>
        private void SetupStyle()
        {
            _edtTitleValue.SetHintTextColor(Context.Resources.GetColor(Resource.Color.aula_text_placeholder));
            _edtDescriptionValue.SetHintTextColor(Context.Resources.GetColor(Resource.Color.aula_text_placeholder));
            _addMediasButton.SetIconResource(Resource.Drawable.ic_media_add);
            _addMediasButton.IconPadding = (int) TellaRa.Droid.Utils.Utils.GetPxFromDp(Context, 8f);
            _addMediasButton.BackgroundTintList =
                Android.Content.Res.ColorStateList.ValueOf(ColorUtils.GetColor(Context, Android.Resource.Color.Transparent));
            _addMediasButton.SetTextColor(ColorUtils.GetColor(Context, Resource.Color.aula_primary));
        }

        /// <summary>
        /// A layout manager is created only when none is attached yet, so OnConfigurationChanged
        /// can later adjust its span count. The adapter's source depends on the mode:
        /// DownloadedList when editing and UploadList when creating. Its starting cell type follows
        /// the current select-many mode.
        /// </summary>
        private void InitRecyclerView()
        {
            if (_importMediasRv.GetLayoutManager() == null)
            {
                var column = GridviewUtils.CalculateColumn(DefaultMediaWidth, _importMediasRv.MeasuredWidth, (Android.App.Activity) Context);
                _importMediasGridLayoutManager = new GridLayoutManager(Context, column);
                _importMediasRv.SetLayoutManager(_importMediasGridLayoutManager);
            }

            var dataSource = (_createAlbumViewModel.IsEditingAlbum) ? _importMediaViewModel.DownloadedList : _importMediaViewModel.UploadList;
            _importMediasAdapter = new MediaSelectionAdapter(dataSource)
            {
                CellType =
                    _importMediaViewModel.IsSelectManyMode ? MediaCellType.TagCell : MediaCellType.NonTagCell
            };
            _importMediasRv.SetAdapter(_importMediasAdapter);
        }

        /// <summary>
        /// Nothing happens unless the user confirms the deletion. In create mode the files were
        /// never uploaded, so they are removed only locally. In edit mode they are deleted on the
        /// server by remote id, and the rows are removed only when that call reports success.
        /// </summary>
        private async void DeleteMediasHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
        {
            var shouldDelete = await ImportMediaViewModel.ShouldDeleteMedia();
            if (!shouldDelete)
            {
                return;
            }
            
            if (!_createAlbumViewModel.IsEditingAlbum)
            {
                medias.ForEach(media =>
                {
                    _importMediaViewModel.MediaViewModelList.Remove(media);
                    // Each row is removed by its position with NotifyItemRemoved, so the positions
                    // of the remaining items stay in step with the adapter. Items no longer in the
                    // adapter return -1 and are skipped.
                    var itemIndex = _importMediasAdapter.AulaMediaFileViewModels.IndexOf(media);
                    if (itemIndex >= 0)
                    {
                        _importMediasAdapter.AulaMediaFileViewModels.RemoveAt(itemIndex);
                        _importMediasAdapter.NotifyItemRemoved(itemIndex);
                    }
                });
                actionFinishedHandler.Invoke();
            }

            else
            {
                var result = await _importMediaViewModel.DeleteMedia(medias.Select(x => x.RemoteFileViewModel.Id).ToArray());
                if (!this.CheckIfShouldContinue())
                {
                    return;
                }
                if (result)
                {
                    medias.ForEach(media =>
                    {
                        _importMediaViewModel.MediaViewModelList.Remove(media);
                        var itemIndex = _importMediasAdapter.AulaMediaFileViewModels.IndexOf(media);
                        if (itemIndex >= 0)
                        {
                            _importMediasAdapter.AulaMediaFileViewModels.RemoveAt(itemIndex);
                            _importMediasAdapter.NotifyItemRemoved(itemIndex);
                        }
                    });
                    actionFinishedHandler.Invoke();
                }
            }

            // Runs after both branches, also when the server deletion failed, so the sections
            // always reflect the current list.
            UpdateSelectManySectionVisibility();
            UpdateTooLargeImageTextVisibility();
        }

        /// <summary>
        /// The select-many section appears only while OwnedMediaList has entries, and the rotate
        /// hint follows the view model's check on the selected files.
        /// </summary>
        private void UpdateSelectManySectionVisibility()
        {
            _selectManyContainer.SetVisibility(_importMediaViewModel.OwnedMediaList.Count > 0);
            _onlyImagesCanBeRotatedTv.SetVisibility(_importMediaViewModel.IsOnlyImagesInSelectedFiles);
        }

        /// <summary>
        /// Stores the new institution on the album. Outside the group dashboard, the recipients are
        /// emptied and the control is reset to that empty list, so no earlier selection is kept;
        /// inside the dashboard they are left as they were.
        /// </summary>
        private Task OnInstitutionSelectionChanged(ISelection selectedItem)
        {
            _createAlbumViewModel.Album.Institution = _institutionSelectionEditor.SelectedItem as InstitutionViewModel;
            if (!GroupManager.Instance.IsInGroupDashboard)
            {
                _createAlbumViewModel.Recipients.Clear();
                _recipientAutoComplete.SetSelectedData(_createAlbumViewModel.Recipients);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Registers the title control with the album's validation manager under "Title" and
        /// connects it to its error layout, so a failed ValidateViewModel in OnSaveClick can show
        /// the error under the field.
        /// </summary>
        private void SetupValidationSubcription(View view)
        {
            _createAlbumViewModel.Album.ControlValidationManager.SubscribeValidation(_edtTitleValue, "Title");
            _edtTitleValue.SetupValidation(view.FindViewById<AulaValidationErrorTextLayout>(Resource.Id.edt_title_error_text_layout));
        }

        /// <summary>
        /// Fills the controls from the album and locks them when AllowEdit is false. The
        /// institution editor is hidden either when ViewModelUtils says not to show it or when the
        /// album already has an Id. In edit mode the add-media button is hidden and the edit-info
        /// text is shown instead.
        /// </summary>
        private void BindViewModelToControl()
        {
            _edtTitleValue.Text = _createAlbumViewModel.Album.Title;
            _edtTitleValue.Enabled = _createAlbumViewModel.AllowEdit;
            _edtDescriptionValue.Text = _createAlbumViewModel.Album.Description;
            _edtDescriptionValue.Enabled = _createAlbumViewModel.AllowEdit;
            _institutionSelectionEditor.SetSource(_createAlbumViewModel.InstitutionProfilesThatCanHandleMedia);
            _institutionSelectionEditor.SelectedItem = _createAlbumViewModel.Album.Institution;
            _institutionSelectionEditor.Enabled = _createAlbumViewModel.AllowEdit;
            if (!ViewModelUtils.Instance.ShouldShowInstitutionEditor || _createAlbumViewModel.Album.Id.HasValue)
            {
                _tvInstitution.Visibility = ViewStates.Gone;
                _institutionSelectionEditor.Visibility = ViewStates.Gone;
            }

            // Preselects recipients only when some exist; the clear-all option of the control is
            // turned off in every case.
            if (_createAlbumViewModel.Recipients.Any())
            {
                _recipientAutoComplete.SetSelectedData(_createAlbumViewModel.Recipients);
            }
            
            _recipientAutoComplete.Disabled = !_createAlbumViewModel.AllowToShare;
            _recipientAutoComplete.ClearAllEnabled = false;

            _addMediasButton.SetVisibility(!_createAlbumViewModel.IsEditingAlbum);
            _editAlbumInfoTv.SetVisibility(_createAlbumViewModel.IsEditingAlbum);

            _selectManyTv.Text = _importMediaViewModel.SelectManyString;
        }

        /// <summary>
        /// The reverse of BindViewModelToControl, run at the start of OnSaveClick. Only the
        /// selected items that are ISearchRecipientCellData are kept as recipients, and the
        /// previous list is replaced.
        /// </summary>
        private void BindControlToViewModel()
        {
            _createAlbumViewModel.Album.Title = _edtTitleValue.Text;
            _createAlbumViewModel.Album.Description = _edtDescriptionValue.Text;
            _createAlbumViewModel.Album.Institution = _institutionSelectionEditor.SelectedItem as InstitutionViewModel;

            var selectedData = _recipientAutoComplete.GetSelectedData().OfType<ISearchRecipientCellData>().ToList();
            _createAlbumViewModel.Recipients = selectedData;
        }

        public override int RootViewId => Resource.Id.mainContent;

        /// <summary>
        /// No first fragment is given, so this fragment's own layout is the root content.
        /// </summary>
        public override Fragment FirstFragment => null;
        public override string NavigationCode => "AlbumEditFormActivity";
    }
}
