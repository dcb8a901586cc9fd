/*
 * Lets the user pick from their owned media in a grid and then either tag the picked items or save
 * the import. The screen keeps its state in two view models. _formViewModel holds the owned list,
 * the selection and the upload, and _tagMediaViewModel is filled from the selection just before
 * the tag screen is pushed. OnViewCreated must run BindViews, then CreateToolbar, then
 * SetupRecyclerViewSelection, because each step uses views or the adapter made by the step before
 * it. Select-all, tapping a cell and finishing the tag flow all update the count text and the
 * visibility of the Next button.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.LoadingOverlay;
using TellaRa.Locales;
using TellaRa.Models.Gallery;
using TellaRa.ViewModels.Gallery;
using System;
using System.Linq;
using System.Threading.Tasks;
using DroidAlbumTagAdapter = TellaRa.Droid.Activities.Album.Adapters.AlbumTagAdapter;
using DroidMediaSelectionAdapter = TellaRa.Droid.Activities.Album.Adapters.MediaSelectionAdapter;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.Enums.Gallery;
using TellaRa.ViewModels;
using TellaRa.Droid.Activities.Common;
using TellaRa.ViewModels.Files;
using Android.App;
using TellaRa.Plugins.ProccessingDelegate;
using TellaRa.Droid.Plugins.ProcessingDelegate;

namespace TellaRa.Droid.Activities.Album
{

    public class MediaSelectionFragment : AulaNavigationFragment
    {
        private AndroidX.AppCompat.Widget.Toolbar _toolbar;
        private ImageView _image;
        private TextView _tvTitleToolbar;
        private TextView _toolbarRightTitle;

        /// <summary>
        /// The constructor replaces this instance, so the initializer only matters if the fragment
        /// is built some other way.
        /// </summary>
        private ImportMediaViewModel _formViewModel    = new ImportMediaViewModel();
        private TagMediaViewModel _tagMediaViewModel   = new TagMediaViewModel();
        private RelativeLayout _layoutChooseMediaHeader;
        private TextView _textViewNumberOfSelected;
        private TextView _textViewSelectAll;
        private RecyclerView _recyclerViewTaggedMedias;
        private RecyclerView _recyclerViewSelectionMedias;
        private ImageView _imageViewSave;
        private LoadingOverlay _progressBar;
        private DroidMediaSelectionAdapter _selectionAdapter;
        private GridLayoutManager _gridLayoutManagerSelection;
        /// <summary>
        /// One helper is shared by the save button, so every save tap goes through the same Run
        /// call.
        /// </summary>
        private HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        /// <summary>
        /// The minimum column width passed to the grid column calculation.
        /// </summary>
        const int DefaultWidth = 150;
        private Dialog _multiCreationalDialog;
        private View _view;

        /// <summary>
        /// _view is only set in BindViews, so this property can be read only after OnViewCreated.
        /// </summary>
        public override ViewGroup ViewWrapper => _view.FindViewById<ViewGroup>(Resource.Id.myChildLayout);

        public MediaSelectionFragment(AulaNaivgationRootFragment rootFragment, ImportMediaViewModel importMediaViewModel, AlbumViewModel albumViewModel) : base(rootFragment)
        {
            _formViewModel = importMediaViewModel;
            // The album is written into the caller's view model itself, so the caller sees that
            // assignment too.
            _formViewModel.Album = albumViewModel;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_media_selection, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            BindViews(view);
            CreateToolbar(view);
            SetupRecyclerViewSelection();
        }

        private LinearLayout _tooLargeImageLayout;
        private TextView _tooLargeImageText;

        private void BindViews(View view)
        {
            _view = view;
            _layoutChooseMediaHeader = view.FindViewById<RelativeLayout>(Resource.Id.choose_media_header);
            _textViewNumberOfSelected = view.FindViewById<TextView>(Resource.Id.text_view_number_of_selected);
            // Starts in the deselected state to match the select-all tag of 0 set below.
            _textViewNumberOfSelected.Text = $"0 {ImportMediaViewModel.TextMediaChosen}";
            _textViewSelectAll = view.FindViewById<TextView>(Resource.Id.text_view_select_all);
            _textViewSelectAll.Text = ImportMediaViewModel.TextChooseAll;
            _textViewSelectAll.Click += OnSelectAll_Click;
            // A tag of 0 means the next tap selects everything, and 1 means it deselects
            // everything. LoadSelectionHeaderInfo reads the tag and flips it.
            _textViewSelectAll.Tag = 0; //Select All;
            _recyclerViewSelectionMedias = view.FindViewById<RecyclerView>(Resource.Id.recyclerview_media_selection);
            _imageViewSave = view.FindViewById<ImageView>(Resource.Id.image_view_save);
            // The async save is passed to the helper instead of being awaited by the event
            // handler, which cannot await.
            _imageViewSave.Click += (sender, e) => _stressClickHelper.Run(async () => await OnImageViewSave_Click(sender, e));
            _imageViewSave.ContentDescription = ImportMediaViewModel.TextSaveButton;
            _progressBar = view.FindViewById<LoadingOverlay>(Resource.Id.isBusyImageUploadOverlay);
            if (!_formViewModel.ShowSaveButton)
            {
                _imageViewSave.Visibility = ViewStates.Gone;
            }
            _tooLargeImageLayout = view.FindViewById<LinearLayout>(Resource.Id.list_image_too_large_layout);
            _tooLargeImageText = view.FindViewById<TextView>(Resource.Id.list_image_too_large_text);
            _tooLargeImageText.Text = ImportMediaViewModel.TextImageTooLarge;
            // The warning is hidden only when every upload item has a valid dimension. An empty
            // list hides it, because All is true on no items. A null view model or null UploadList
            // gives false, so the warning shows.
            bool shouldHide = _formViewModel?.UploadList?.Select(media => media.PhysicalFileViewModel)
                                                         .All(media => media.ValidDimension) ?? false;
            _tooLargeImageLayout.Visibility = shouldHide ? ViewStates.Gone: ViewStates.Visible;
        }

        private void ShowProgressBar(bool show)
        {
            // Posting to the main thread lets ShowProgressBar be called after awaits that may
            // resume on another thread.
            ThreadingUtils.ExecuteOnMainThread(() => _progressBar.Visibility = show ? ViewStates.Visible : ViewStates.Gone);
            
        }

        private async Task OnImageViewSave_Click(object sender, EventArgs e)
        {
            await SendRequest();
        }

        private async Task SendRequest()
        {
            await ImportMedia();
        }

        private async Task ImportMedia()
        {
            ShowProgressBar(true);
            // The overlay is passed into the processing delegate, so the delegate can work with
            // the same overlay during the request.
            var res = await _formViewModel.SendRequest(new AndroidCommonProcessingDelegate(_progressBar));

            // If the check fails, the method returns before touching any views, and the overlay is
            // left as it is.
            if (!ServiceOperationUtils.CheckIfShouldContinue(this))
                return;
            ShowProgressBar(false);
            if (res)
            {
                // Only a successful import closes the host activity. On failure the overlay is
                // hidden and the user stays on this screen.
                Activity.Finish();
            }
        }

        private void OnSelectAll_Click(object sender, EventArgs e)
        {
            // The flags are flipped first, then every cell is redrawn from them. After that the
            // Next button is set from the updated selection.
            LoadSelectionHeaderInfo();
            _selectionAdapter.NotifyDataSetChanged();
            SetTagButtonVisiblity();
        }

        /// <summary>
        /// Flips every item's selection according to the toggle tag and updates the header text to
        /// match. Called from select-all; each call inverts the current tag
        /// state.
        /// </summary>
        private void LoadSelectionHeaderInfo()
        {
            if ((int) _textViewSelectAll.Tag == 0)
            {
                int totalImages = _selectionAdapter.AulaMediaFileViewModels.Count;
                // An empty string is used if the view model returns no text for the total.
                _textViewNumberOfSelected.Text = _formViewModel.SelectAllImagesMediaText(totalImages) ?? "";
                _selectionAdapter.AulaMediaFileViewModels.ForEach(x => x.IsSelected = true);
                _textViewSelectAll.Tag = 1;
                _textViewSelectAll.Text = ImportMediaViewModel.TextDeselectAll;
            }
            else
            {
                _textViewNumberOfSelected.Text = "0 " + ImportMediaViewModel.TextMediaChosen;
                _selectionAdapter.AulaMediaFileViewModels.ForEach(x => x.IsSelected = false);
                _textViewSelectAll.Tag = 0;
                _textViewSelectAll.Text = ImportMediaViewModel.TextChooseAll;
            }
            _textViewNumberOfSelected.ImportantForAccessibility = ImportantForAccessibility.Yes;
            // AccessibilityHeading exists only from Android P on, so older versions get only the
            // importance flag.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
            {
                _textViewNumberOfSelected.AccessibilityHeading = true;
            }
            // The header is hidden when there are no items to choose from.
            _layoutChooseMediaHeader.Visibility = _selectionAdapter.AulaMediaFileViewModels.Any() == true ? ViewStates.Visible : ViewStates.Gone;
        }

        private void CreateToolbar(View view)
        {
            _toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.main_activity_toolbar);
            ((AndroidX.AppCompat.App.AppCompatActivity)Activity).SetSupportActionBar(_toolbar);
            ((AndroidX.AppCompat.App.AppCompatActivity)Activity).SupportActionBar.SetDisplayShowTitleEnabled(false);

            _tvTitleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.generic_appbar_title);
            _tvTitleToolbar.Text = ImportMediaViewModel.TextTagMedia;
            // The spoken description is the lower-cased title text.
            _tvTitleToolbar.ContentDescription = ImportMediaViewModel.TextTagMedia.ToLower();
            _toolbarRightTitle = _toolbar.FindViewById<TextView>(Resource.Id.generic_appbar_next_btn);
            _toolbarRightTitle.Text = ImportMediaViewModel.TextNext;
            _toolbarRightTitle.SetTextColor(Resources.GetColor(Resource.Color.aula_white));
            _toolbarRightTitle.Click += OnToolbarRightTitle_Click;

            // Called here so that Next starts hidden when nothing is selected. Only _formViewModel
            // is needed, and it is already set.
            SetTagButtonVisiblity();
        }

        private void OnToolbarRightTitle_Click(object sender, EventArgs e)
        {
            // Tapping Next with an empty selection does nothing.
            if(!_formViewModel.SelectedList.Any())
            {
                return;
            }

            // The list is cleared before copying, so repeated Next taps do not add the same items
            // twice.
            _tagMediaViewModel.DataList.Clear();
            _tagMediaViewModel.DataList.AddRange(_formViewModel.SelectedList);
            _tagMediaViewModel.Album = _formViewModel.Album;
            PushFragment(new AlbumTagFragment(RootFragment, _tagMediaViewModel, -1, OnTagFinished, isNavigatedFromImport: true));
        }

        private void SetupRecyclerViewSelection()
        {
            _recyclerViewSelectionMedias.AddItemDecoration(new DimenDecoration(Context));
            // A layout manager is only created if none is set, which keeps an existing grid as it
            // is. The item decoration above is added on every call.
            if (_recyclerViewSelectionMedias.GetLayoutManager() == null)
            {
                // The column count comes from the 150 minimum width and the RecyclerView's
                // measured width at this moment.
                int count = GridviewUtils.CalculateColumn(DefaultWidth, _recyclerViewSelectionMedias.MeasuredWidth, (Android.App.Activity)Context);
                _gridLayoutManagerSelection = new GridLayoutManager(Context, count);
                _recyclerViewSelectionMedias.SetLayoutManager(_gridLayoutManagerSelection);
            }

            _selectionAdapter = new DroidMediaSelectionAdapter(_formViewModel.OwnedMediaList);
            // TagCell makes each cell show its checkbox and toggle selection when tapped, so the
            // grid works as a picker.
            _selectionAdapter.CellType = MediaCellType.TagCell;
            _selectionAdapter.OnSelectMediaAction += SelectionAdapter_OnSelectMediaAction;
            _recyclerViewSelectionMedias.SetAdapter(_selectionAdapter);
            // The header is hidden at once when there are no owned items. Otherwise it stays as
            // laid out until LoadSelectionHeaderInfo or OnTagFinished sets it.
            if (_selectionAdapter.AulaMediaFileViewModels.Count == 0)
            {
                _layoutChooseMediaHeader.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Runs after a cell reports a tap. By then the cell has already flipped its item's
        /// IsSelected, so the Next button and the count reflect the new state.
        /// </summary>
        private void SelectionAdapter_OnSelectMediaAction(int position)
        {
            SetTagButtonVisiblity();
            _textViewNumberOfSelected.Text = _formViewModel.TotalSelectedImagesText;
        }

        private void SetTagButtonVisiblity()
        {
            _toolbarRightTitle.Visibility = _formViewModel.SelectedList.Any() == true ? ViewStates.Visible : ViewStates.Gone;
        }

        private void TaggedAdapter_OnSelectToTagAction(int position)
        {
            _tagMediaViewModel.DataList.Clear();
            // The tag screen opens at the given position with an empty DataList.
            PushFragment(new AlbumTagFragment(RootFragment, _tagMediaViewModel, position, OnTagFinished, isNavigatedFromImport: true));
        }

        /// <summary>
        /// Called when tagging finishes: the grid is reloaded from the view model.
        /// The header count and Next button then follow the current selection, and the
        /// select-all state is kept.
        /// </summary>
        private void OnTagFinished()
        {
            // The adapter gets the list the view model holds now, so the grid reflects changes
            // made during tagging.
            _selectionAdapter.SetNewData(_formViewModel.OwnedMediaList);
            _textViewNumberOfSelected.Text = _formViewModel.TotalSelectedImagesText;
            _layoutChooseMediaHeader.Visibility = _selectionAdapter.AulaMediaFileViewModels.Any() == true ? ViewStates.Visible : ViewStates.Gone;
            SetTagButtonVisiblity();
        }
    }
}
