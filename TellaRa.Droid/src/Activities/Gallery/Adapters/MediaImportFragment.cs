/*
 * Screen for importing picked media into an album. It shows the files in a grid, offers a
 * select-many mode with bulk actions, and saves through the view model, finishing the activity on
 * success. OnViewCreated sets everything up in a fixed order, and the click, switch and checkbox
 * handlers it registers are removed in OnDestroyView. The view model's lists (MediaViewModelList,
 * UploadList, SelectedList, OwnedMediaList) and the adapter's AulaMediaFileViewModels are shared
 * state, which the handlers keep in step by hand. Every change to them is followed by refreshing
 * the save button, the too-large warning and the select-many section.
 */
using System;
using AndroidX.AppCompat.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Accessibility;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.AulaSwitch;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.RecycleViewExtensions;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.ViewModels.Gallery;
using TellaRa.Utils;
using System.Linq;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using TellaRa.Droid.Plugins.ProcessingDelegate;
using TellaRa.Droid.Activities.Album;
using TellaRa.Models.Common;
using TellaRa.Services.CrossPlatform;
using Google.Android.Material.Button;
using System.Threading.Tasks;
using TellaRa.Droid.Activities.Album.Adapters;
using TellaRa.Droid.Activities.Common;
using TellaRa.Droid.Views.LoadingOverlay;
using TellaRa.Enums.Gallery;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files;
using CommonServiceLocator;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;
using Android.Content;
using TellaRa.Plugins.ProccessingDelegate;
using Action = System.Action;

namespace TellaRa.Droid.Activities.Gallery.Adapters
{
    using Configuration = Android.Content.Res.Configuration;
	public class MediaImportFragment : AulaNaivgationRootFragment
	{
		/// <summary>
		/// Target cell width in dp for the grid column count. For example, a 600dp wide screen
		/// gives 600 / 150 = 4 columns.
		/// </summary>
		private const int DefaultWidth = 150;
		private AndroidX.AppCompat.Widget.Toolbar _toolbar;
		private View _view;
		private MaterialButton _addMediasButton;
		private LinearLayout _selectManyContainer;
		private AulaSwitch _selectManySwitch;
		private TextView _selectManyTv;
		private TextView _onlyImagesCanBeRotatedTv;
		private TextView _tvTitleToolbar;
		private TextView _toolbarRightTitle;
		private LoadingOverlay _progressBar;
		private RecyclerView _rvNewImports;
		private MediaSelectionAdapter _newImportsAdapter;
		private GridLayoutManager _gridLayoutManagerNewImports;
		private TextView _tvImportMedias;
		private readonly ImportMediaViewModel _importMediaViewModel;
		private LinearLayout _tooLargeImageLayout;
		private TextView _tooLargeImageText;
		private LinearLayout _selectManyActionsContainer;
		private AndroidMediaPickerPlugin _androidMediaPickerPlugin;

		/// <summary>
		/// Static, so one helper is shared by every instance of this fragment.
		/// </summary>
		private static readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();

		public override ViewGroup ViewWrapper => _view.FindViewById<RelativeLayout>(Resource.Id.fragment_media_import_root);
		public override int RootViewId => Resource.Id.fragment_media_import_root;
		public override AndroidX.Fragment.App.Fragment FirstFragment => null;
		public override string NavigationCode => null;

		public MediaImportFragment(ImportMediaViewModel importMediaViewModel)
		{
			_importMediaViewModel = importMediaViewModel;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate(Resource.Layout.fragment_media_import, container, false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			view.SendAccessibilityEvent(EventTypes.ViewAccessibilityFocused);
			AndroidKeyboardUtils.HideKeyboard(Activity);
			// The order matters. CreateViews must run before the style, text and grid setup, which
			// read the view fields. SetupRecyclerViewNewImports creates _newImportsAdapter before
			// RegisterEvents subscribes to it. InitMediaPicker needs _addMediasButton already
			// found.
			CreateToolbar(view);
			CreateViews(view);
			SetStyle();
			SetStaticText();
			SetupRecyclerViewNewImports();
			InitMediaPicker();
			RegisterEvents();
			InitSelectManyActionsBottomBar();
		}

		private void InitSelectManyActionsBottomBar()
		{
			// The first pass wires each action view model to OnSelectManyActionSelected and gives
			// it its icon. The second pass builds the views from those prepared models.
			_importMediaViewModel.SelectedManyActions.ForEach(viewModel =>
			{
				viewModel.OnTriggered = OnSelectManyActionSelected;
				viewModel.ImageResource =
					AndroidMediaSelectManyActionsHelper.GetImageResourceForSelectManyActions(viewModel.Option);
			});

			_importMediaViewModel.SelectedManyActions.ForEach(viewModel =>
			{
				var action = new MediaActionOptionItem(Context);
				action.SetData(viewModel);
				// Width 0 with weight 1 on each item, together with WeightSum equal to the item
				// count below, splits the bar evenly. With 4 actions, each one takes a quarter of
				// the width.
				var layoutParams = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f);
				action.LayoutParameters = layoutParams;
				action.SetGravity(GravityFlags.CenterHorizontal);
				_selectManyActionsContainer.AddView(action);
			});

			_selectManyActionsContainer.WeightSum = _importMediaViewModel.SelectedManyActions.Count;
		}

		private void OnSelectManyActionSelected(MediaSelectManyAction action)
		{
			// Passed to every bulk handler and called once that handler's work is done. It clears
			// the selection, refreshes the counter text and recomputes which actions are enabled.
			// It is not called when delete or edit is cancelled, or when tagging gets an empty
			// selection, so the selection stays.
			void ActionFinishedHandler()
			{
				_importMediaViewModel.DeselectAll();
				_selectManyTv.Text = _importMediaViewModel.SelectManyString;
				_importMediaViewModel.UpdateEnableStateOfSelectManyActions();
			}
			
			// Enum values not listed here do nothing.
			switch (action)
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
			}
		}

		private void AddTagsHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
		{
			// With nothing selected, it returns without opening the tag screen or clearing the
			// selection.
			if (medias.Count == 0) return;
			var viewModel = new TagMediaViewModel
			{
				ScopingInstitutionCode = _importMediaViewModel.Album.Institution.InstitutionCode,
				ShouldShowTitle = false,
				ShouldShowDescription = false,
				DataList = medias,
				Album = _importMediaViewModel.Album
			};

			// Given to AlbumTagFragment as its completion callback. It clears the selection first,
			// then redraws the cells of the tagged medias.
			void OnSelectMediaDone()
			{
				actionFinishedHandler();
				NotifyChangeOnSelectedMedias(medias);
			}

			var fragment = new AlbumTagFragment(this, viewModel, 0, OnSelectMediaDone, true);
			PushFragment(fragment);
		}

		private async void DeleteMediasHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
		{
			// If the user declines the confirmation, nothing is removed and the selection is left
			// as it was.
			if (!await ImportMediaViewModel.ShouldDeleteMedia())
				return;
			
			// Each media is removed from both the view model list and the adapter list. The
			// adapter position is looked up again for every item because earlier removals shift
			// later ones. For example, if items sit at 2 and 5, removing 2 moves the other to 4,
			// where IndexOf now finds it. Items not shown in the adapter are only removed from the
			// view model.
			medias.ForEach(media =>
			{
				_importMediaViewModel.MediaViewModelList.Remove(media);
				int index = _newImportsAdapter.AulaMediaFileViewModels.IndexOf(media);
				if (index >= 0)
				{
					_newImportsAdapter.AulaMediaFileViewModels.RemoveAt(index);
					_newImportsAdapter.NotifyItemRemoved(index);
				}
				
			});
			
			// After deletion the list may be empty or free of oversized images, so the warning,
			// save button and select-many section are recomputed.
			_tooLargeImageLayout.SetVisibility(!AreAllImagesInValidSize);
			UpdateSaveButtonVisibility();
			UpdateSelectManySectionVisibility();
			actionFinishedHandler();
		}
		
		private void RotateRightHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
		{
			// Only medias with a PhysicalFileViewModel are rotated. The others are skipped but
			// still redrawn below.
			medias.Where(x => x.PhysicalFileViewModel != null).Select(x => x.PhysicalFileViewModel).ForEach(file =>
			{
				file.ImageRotationModel.RotateRight();
			});

			actionFinishedHandler();
			NotifyChangeOnSelectedMedias(medias);
		}
		
		private async void EditInfoHandler(List<AulaEditionMediaFileViewModel> medias, Action actionFinishedHandler)
		{
			// This action only shows a confirmation built by the view model. Confirming clears the
			// selection and redraws the selected cells.
			var confirmBoxTexts = _importMediaViewModel.GetConfirmBoxTextForEditInfoMedias();
			var confirmed = await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(confirmBoxTexts);
			if (!confirmed)
				return;			
			
			actionFinishedHandler();
			NotifyChangeOnSelectedMedias(medias);
		}

		private void NotifyChangeOnSelectedMedias(List<AulaEditionMediaFileViewModel> medias)
		{
			// Each adapter position returned by CollectionUtils.FindIndexesOfAll for the given
			// medias gets its own NotifyItemChanged, so only those cells are rebound.
			var indexes = CollectionUtils.FindIndexesOfAll(_newImportsAdapter.AulaMediaFileViewModels, medias);
			
			indexes.ForEach(index =>
			{
				_newImportsAdapter.NotifyItemChanged(index);
			});
		}

		private void UpdateSelectManySectionVisibility()
		{
			// The select-many controls are shown only while OwnedMediaList has at least one entry.
			_selectManyContainer.SetVisibility(_importMediaViewModel.OwnedMediaList.Count > 0);
			_onlyImagesCanBeRotatedTv.SetVisibility(_importMediaViewModel.IsOnlyImagesInSelectedFiles);
		}

		private void RegisterEvents()
		{
			// Each subscription here has a matching removal in UnregisterEvents, run from
			// OnDestroyView.
			_toolbarRightTitle.Click += OnSaveClick;
			_addMediasButton.Click += OnAddMediasClick;
			_selectManySwitch.CheckedChange += OnToggleSelectManySwitch;
			_newImportsAdapter.OnSelectMediaAction += OnAnySelectCheckboxToggle;
		}
		
		public override void OnDestroyView()
		{
			UnregisterEvents();
			base.OnDestroyView();
		}
		
		private void UnregisterEvents()
		{
			_toolbarRightTitle.Click -= OnSaveClick;
			_addMediasButton.Click -= OnAddMediasClick;
			_selectManySwitch.CheckedChange -= OnToggleSelectManySwitch;
			_newImportsAdapter.OnSelectMediaAction -= OnAnySelectCheckboxToggle;
		}

		/// <summary>
		/// Runs on every checkbox toggle in the grid. It keeps the counter text, the rotation hint
		/// and the enabled state of the bulk actions in step with the selection.
		/// </summary>
		private void OnAnySelectCheckboxToggle(int obj)
		{
			_selectManyTv.Text = _importMediaViewModel.SelectManyString;
			_onlyImagesCanBeRotatedTv.SetVisibility(_importMediaViewModel.IsOnlyImagesInSelectedFiles);
			_importMediaViewModel.UpdateEnableStateOfSelectManyActions();
		}

		private void OnToggleSelectManySwitch(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			_importMediaViewModel.IsSelectManyMode = _selectManySwitch.Checked;
			_selectManyTv.Text = _importMediaViewModel.SelectManyString;
			_onlyImagesCanBeRotatedTv.SetVisibility(_importMediaViewModel.IsOnlyImagesInSelectedFiles);
			// Switching mode changes the cell type of every row (TagCell in select-many mode,
			// EditCell otherwise), so the whole list is rebound rather than single items.
			if (_newImportsAdapter != null)
			{
				_newImportsAdapter.CellType = _importMediaViewModel.IsSelectManyMode
					? MediaCellType.TagCell
					: MediaCellType.EditCell;
				_newImportsAdapter.NotifyDataSetChanged();
			}
			_selectManyActionsContainer.SetVisibility(_importMediaViewModel.IsSelectManyMode);
		}

		private void SetStaticText()
		{
			_tvTitleToolbar.Text = ImportMediaViewModel.TextAddNewMedia;
			_toolbarRightTitle.Text = ImportMediaViewModel.TextSaveButton;
			_toolbarRightTitle.ContentDescription = ImportMediaViewModel.TextSaveButton;
			_addMediasButton.Text = ImportMediaViewModel.TextAddMoreMedias;
			_onlyImagesCanBeRotatedTv.Text = ImportMediaViewModel.OnlyImagesCanBeRotatedText;
			_tooLargeImageText.Text = ImportMediaViewModel.TextImageTooLarge;
			_selectManyTv.Text = _importMediaViewModel.SelectManyString;
		}

		private void SetStyle()
		{
			_toolbarRightTitle.SetTextColor(Resources.GetColor(Resource.Color.rich_electric_blue));
			_addMediasButton.SetIconResource(Resource.Drawable.icon_plus);
			// The 8dp icon padding is converted to pixels for the current screen density.
			_addMediasButton.IconPadding = (int)Utils.Utils.GetPxFromDp(Context, 8);
			_addMediasButton.BackgroundTintList = ColorStateList.ValueOf(ColorUtils.GetColor(Context, Android.Resource.Color.Transparent));
			_addMediasButton.SetTextColor(ColorUtils.GetColor(Context, Resource.Color.accentRed));
		}

		private void CreateToolbar(View view)
		{
			// The toolbar becomes the support action bar with its built-in title hidden. The
			// custom title and right-hand save TextViews inside it are used instead.
			_toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_toolbar);
			((AppCompatActivity) Activity).SetSupportActionBar(_toolbar);
			((AppCompatActivity) Activity).SupportActionBar.SetDisplayShowTitleEnabled(false);
			
			_tvTitleToolbar = (TextView) _toolbar.FindViewById(Resource.Id.tv_toolbar_title);
			_toolbarRightTitle = (TextView) _toolbar.FindViewById(Resource.Id.tv_toolbar_right);
		}

		private void SetupRecyclerViewNewImports()
		{
			_rvNewImports.AddItemDecoration(new DimenDecoration(Context));
			// A layout manager is created only when none is set yet. The column count comes from
			// DefaultWidth and the RecyclerView's measured width.
			if (_rvNewImports.GetLayoutManager() == null)
			{
				var column = GridviewUtils.CalculateColumn(DefaultWidth, _rvNewImports.MeasuredWidth, (Android.App.Activity) Context);
				_gridLayoutManagerNewImports = new GridLayoutManager(Context, column);
				_rvNewImports.SetLayoutManager(_gridLayoutManagerNewImports);
			}

			_newImportsAdapter = new MediaSelectionAdapter(_importMediaViewModel.UploadList)
			{
				CellType = _importMediaViewModel.IsSelectManyMode
					? MediaCellType.TagCell
					: MediaCellType.EditCell
			};
			
			_rvNewImports.SetAdapter(_newImportsAdapter);
			_newImportsAdapter.SetNewData(_importMediaViewModel.UploadList);
		}

		private void UpdateSaveButtonVisibility()
		{
			var hasOwnedMedia = _importMediaViewModel.OwnedMediaList.Any();
			// Invisible rather than Gone keeps the save label's space in the toolbar while there
			// is nothing to save.
			_toolbarRightTitle.Visibility = hasOwnedMedia ? ViewStates.Visible : ViewStates.Invisible;
		}

		private void CreateViews(View view)
		{
			_view = view;
			_addMediasButton = view.FindViewById<MaterialButton>(Resource.Id.btn_import_add_medias);
			_selectManyContainer = view.FindViewById<LinearLayout>(Resource.Id.select_many_container);
			_selectManySwitch = view.FindViewById<AulaSwitch>(Resource.Id.switch_mediaimport_select_many);
			_selectManyTv = view.FindViewById<TextView>(Resource.Id.tvunderswitch);
			_onlyImagesCanBeRotatedTv = view.FindViewById<TextView>(Resource.Id.tv_mediaimport_onlyimages_rotation);
			_rvNewImports = view.FindViewById<RecyclerView>(Resource.Id.rv_import_new);
			_progressBar = view.FindViewById<LoadingOverlay>(Resource.Id.progress_bar);
			_tooLargeImageLayout = view.FindViewById<LinearLayout>(Resource.Id.too_large_image_layout);
			_tooLargeImageText = view.FindViewById<TextView>(Resource.Id.too_large_image_text);
			_selectManyActionsContainer = view.FindViewById<LinearLayout>(Resource.Id.select_many_actions_container);
		}

		private void OnAddMediasClick(object sender, EventArgs e)
		{
			_androidMediaPickerPlugin.Show();
		}

		private void InitMediaPicker()
		{
			// The RealPath of each AndroidMediaFileModel already in UploadFiles is passed to the
			// picker along with the picker options.
			var selectedContentPaths = _importMediaViewModel.UploadFiles.OfType<AndroidMediaFileModel>().Select(file => file.RealPath);
			_androidMediaPickerPlugin = new AndroidMediaPickerPlugin(ImportMediaViewModel.AvailablePickerOptions,
				Context, true, selectedContentPaths.ToArray(), "");
			_androidMediaPickerPlugin.OnFinishedPickingFiles += MediaPickerPlugin_OnFinishedPickingFiles;
			_androidMediaPickerPlugin.SetCallerView(_addMediasButton);
		}
		
		private void MediaPickerPlugin_OnFinishedPickingFiles(IMetaDataFileViewModel[] fileViewModels, Enums.AulaFilePickerEnum arg2)
		{
			// InsertDataToResult is async void and is not awaited; when the warning dialog is shown
			// the new files are added later, and InsertDataToResult updates the visibility again.
			InsertDataToResult(fileViewModels);
			UpdateSaveButtonVisibility();
			_tooLargeImageLayout.SetVisibility(!AreAllImagesInValidSize);
			UpdateSelectManySectionVisibility();
		}

		private async void InsertDataToResult(IMetaDataFileViewModel[] fileViewModels)
		{
			// ToList makes a new list, so whatever RemoveUnsupportedFilesAndGetWarning removes
			// from it leaves the incoming array unchanged.
			var fileList = fileViewModels.ToList();
			var warningText = FileManager.Instance.RemoveUnsupportedFilesAndGetWarning(fileList);

			if (warningText != null)
			{
				// When there is a warning, it waits one second and then waits for the dialog to
				// close. The files are added only after that.
				await Task.Delay(System.TimeSpan.FromMilliseconds(1000));
				await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>()
					.Show(warningText);
			}

			// Only entries that are IMediaFileViewModel are wrapped and added; any other picked
			// entries are dropped.
			var mediaToAdd = fileList.OfType<IMediaFileViewModel>().Select(x => new AulaEditionMediaFileViewModel(x)).ToList();
			_importMediaViewModel.MediaViewModelList.AddRange(mediaToAdd);
			UpdateSaveButtonVisibility();
			_tooLargeImageLayout.SetVisibility(!AreAllImagesInValidSize);
			UpdateSelectManySectionVisibility();
			
			// The adapter is given UploadList again after MediaViewModelList has grown.
			_newImportsAdapter.SetNewData(_importMediaViewModel.UploadList);
		}

		private void OnSaveClick(object sender, EventArgs e)
		{
			_stressClickHelper.Run(async () =>
			{
				await SendRequest();
			});
		}

		private void ShowProgressBar(bool show)
		{
			ThreadingUtils.ExecuteOnMainThread(() =>
			{
				_progressBar.SetVisibility(show);
			});
		}

		/// <summary>
		/// Evaluates to false when the view model is null, because the comparison with true turns a
		/// null result into false.
		/// </summary>
		private bool AreAllImagesInValidSize => _importMediaViewModel?.UploadFiles.OfType<AndroidFileModel>().IsValidImageSize() == true;

		private async Task SendRequest()
		{
			await ImportMedia();
		}

		private async Task ImportMedia()
		{
			// The processing delegate gets the same loading overlay that ShowProgressBar toggles.
			var processingDelegate = new AndroidCommonProcessingDelegate(_progressBar);
			
			ShowProgressBar(true);
			var success = await _importMediaViewModel
				.SendRequest(processingDelegate, true);
			
			// If CheckIfShouldContinue returns false after the await, the method returns there, so
			// the overlay is not hidden and the activity is not finished.
			if (!this.CheckIfShouldContinue()) return;
			
			ShowProgressBar(false);
			// The host activity is closed only on a successful save. On failure the overlay is
			// hidden and the screen stays open.
			if (success)
				Activity.Finish();
		}

		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			// Integer division drops the remainder. For example, 700dp / 150 gives 4 columns.
			// Unlike the first setup, this uses the new screen width in dp, not the measured view
			// width.
			var column = newConfig.ScreenWidthDp / DefaultWidth;
			_gridLayoutManagerNewImports.SpanCount = column;
		}
	}
}
