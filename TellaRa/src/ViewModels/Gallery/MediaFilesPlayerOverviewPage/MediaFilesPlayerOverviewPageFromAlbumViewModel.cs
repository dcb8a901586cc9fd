/*
 * Pages further media of an album into the player overview, twelve at a time, using the album
 * detail page's media filter. Each LoadMore call runs under a single-thread queue lock and fetches
 * the next page at the offset of files already held. It then appends the viewable files not yet
 * listed to NotDisabledFiles. ShouldLoadMore turns off once a page yields nothing new, so callers
 * can stop asking.
 */
using TellaRa.Enums;
using TellaRa.Models.Gallery;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.Services.Singleton;
using TellaRa.ServiceManagers;
using TellaRa.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery.Tagging;
using System.Collections.ObjectModel;

namespace TellaRa.ViewModels.Gallery.MediaFilesPlayerOverviewPage;
public class MediaFilesPlayerOverviewPageFromAlbumViewModel : MediaFilesPlayerOverviewPageViewModel
{

	private readonly AlbumViewModel _album;
	private readonly AlbumDetailPageNavigatedFromAlbumViewModel _albumDetailPageNavigatedFromAlbumViewModel;
	/// <summary>
	/// The next page starts after the files already fetched, e.g. 24 fetched gives Index 24 with Limit
	/// 12.
	/// </summary>
	private int Index => AllMediaFiles.Count;
	private static readonly GalleryServiceManager _galleryServiceManager = new GalleryServiceManager();
	
	
	private static int Limit => 12;
	private readonly SingleThreadWaitQueueLock _singleThreadQueue = new SingleThreadWaitQueueLock();

	
	public MediaFilesPlayerOverviewPageFromAlbumViewModel(AlbumDetailPageNavigatedFromAlbumViewModel albumDetailPageNavigatedFromAlbumViewModel, ObservableCollection<AulaMediaResultViewModel> files) : base(files,
		false, true)
	{
		_albumDetailPageNavigatedFromAlbumViewModel = albumDetailPageNavigatedFromAlbumViewModel;
		_album = albumDetailPageNavigatedFromAlbumViewModel.Album;
		// Starts true so the first LoadMore call fetches.
		ShouldLoadMore = true;
	}
	
	public override async Task<List<int>> LoadMore()
	{
		var addMoreIndexes = new List<int>();
		// When the queue lock reports false, the call returns an empty list without fetching.
		if (await _singleThreadQueue.CanContinueAndAwaitLock() == false)
			return addMoreIndexes;

		try
		{
			// Index and Limit are set on the value from Clone, so the detail page's own filter is
			// left unchanged.
			var f = _albumDetailPageNavigatedFromAlbumViewModel.MediaFilter.Clone();
			f.Index = Index;
			f.Limit = Limit;
			var result = (await _galleryServiceManager.GetMediasInAlbumCachedFor15Minutes(f, false))?.MediaList ?? new List<AulaMediaResultViewModel>();
			var resultItems = result.Where(file => DomainService.CanViewMediaInDetailView(file)).ToList();
			if (resultItems.Any() == false)
			{
				ShouldLoadMore = false;
				return addMoreIndexes;
			}

			// All returned files are added, viewable or not, so the next offset skips the whole
			// page. Example: with 24 held, a page of 12 with 3 not viewable gives Index 36.
			result.ForEach(file =>
			{
				AllMediaFiles.Add(file);
			});
			// Only viewable files absent from NotDisabledFiles are appended and notified, so a
			// repeated page adds nothing.
			var extractedItems = resultItems.Except(NotDisabledFiles.Value).ToList();

			if (extractedItems != null && extractedItems.Any())
			{
				NotDisabledFiles.Value.AddRange(extractedItems);
				NotDisabledFiles.Notify(extractedItems);
			}

			ShouldLoadMore = extractedItems?.Any() ?? false;
			addMoreIndexes = GetIndexesOfNewMediaFiles(extractedItems ?? new List<AulaMediaResultViewModel>());
		}
		finally
		{
			// Runs on the early return too, so the lock is freed on every path through the try.
			this._singleThreadQueue.Release();
		}

		return addMoreIndexes;
	}
	
	public override bool CheckIfRightsToDelete(AulaMediaResultViewModel file)
	{
		return file.CurrentUserCanDelete;
	}
	
	public override MediaTaggingPageViewModel GetTagViewModel(bool isMultipleTagging = false)
	{
		return new MediaTaggingPageViewModel(SelectedMedia, _album);
	}
	
	public override string PageTitle => _album.Title?.ToUpper() ?? string.Empty;

	public override bool IsShowInvitee => string.IsNullOrEmpty(ShareWithString) == false;
}
