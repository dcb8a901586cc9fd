/*
 * Wraps each gallery call of GalleryService in the shared response handling of
 * GenericServiceManager and turns the returned data into view models. Every public method awaits
 * the service call first, passes the response to HandleResponseShowError or
 * HandleResponseIgnoreError (sometimes with a success toast handler), and only then reads
 * response.Data. Calls that change albums or media then publish a change through
 * AlbumMessagingCenter or GalleryMessagingCenter so that open lists can react. Media deletion also
 * removes a cached media response. When data is missing, callers get empty view models, 0, null or
 * the response's Success flag.
 */
using I18NPortable;
using TellaRa.Enums.Gallery;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Gallery;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.Models.Posts.Api;
using TellaRa.Models.Web;
using TellaRa.ServiceManagers.ServiceHandling;
using TellaRa.ServiceManagers.ServiceHandling.ServiceHandler;
using TellaRa.Services.Web;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.Files.AulaFileResult;
using TellaRa.ViewModels.Gallery;
using System.Net;
using TellaRa.Configuration;
using TellaRa.Services.WebUtils;

namespace TellaRa.ServiceManagers;

public class GalleryServiceManager : GenericServiceManager<GalleryService>
{
    public GalleryServiceManager() : base(new GalleryService())
    {
    }

    /// <summary>
    /// Replaces the error text of 404 and 403 responses with the media-not-available message and
    /// leaves other status codes alone. It must run before the response is handled so that the
    /// replaced text is the one used.
    /// </summary>
    private void SetMediaNotAvailableErrorMessage(AulaServiceResponse response)
    {
        if (new List<int>() { (int)HttpStatusCode.NotFound, (int)HttpStatusCode.Forbidden }.Contains(response.Status.HttpCode))
        {
            response.SetManualErrorMessage("GALLERY_MEDIA_NOT_AVAILABLE_DESCRIPTION".Translate());
        }
    }
    
    /// <summary>
    /// Uses the same status check as above with the album-not-found text, because a missing or
    /// forbidden album makes the media list request fail.
    /// </summary>
    private void SetAlbumNotAvailableErrorMessage(AulaServiceResponse response)
    {
        if (new List<int>() { (int)HttpStatusCode.NotFound, (int)HttpStatusCode.Forbidden }.Contains(response.Status.HttpCode))
        {
            response.SetManualErrorMessage("ALBUM_NOT_FOUND_ERROR_MESSAGE".Translate());
        }
    }

    public async Task<MediaListViewModel> GetMediasInAlbum(GetMediaInAlbumFilter galleryViewFilter)
    {
        var response = await Service.GetMediasInAlbum(galleryViewFilter);

        return await HandleMediaResponse(response);
    }

    /// <summary>
    /// Maps the result the same way as GetMediasInAlbum but reads through the service's cached
    /// request, passing forceRefresh on to it.
    /// </summary>
    public async Task<MediaListViewModel> GetMediasInAlbumCachedFor15Minutes(GetMediaInAlbumFilter galleryViewFilter, bool forceRefresh = false)
    {
        var response = await Service.GetMediasInAlbumCached(galleryViewFilter, forceRefresh);

        return await HandleMediaResponse(response);
    }

    /// <summary>
    /// Both media list loaders share this method, so cached and uncached results are mapped
    /// identically.
    /// </summary>
    private async Task<MediaListViewModel> HandleMediaResponse(AulaServiceResponse<MediasInAlbumDto> response)
    {
        // Special handling of "Album does not exist" response:
        SetAlbumNotAvailableErrorMessage(response);

        // Errors are handled before mapping, and mapping still runs afterwards, so a failed call
        // without data returns the empty model built below.
        await HandleResponseShowError(response);

        // This model is returned unchanged when Data is null.
        var mediaListViewModel = new MediaListViewModel();

        if (response.Data != null)
        {
            // A missing album becomes an empty AlbumViewModel, missing results become an empty
            // list, and a missing count becomes -1, which keeps an unknown count apart from zero.
            mediaListViewModel = new MediaListViewModel()
            {
                Album = response.Data.Album != null ? new AlbumViewModel(response.Data.Album) : new AlbumViewModel(),
                MediaList = response?.Data?.Results?.Select(x => new AulaMediaResultViewModel(x)).ToList() ?? new List<AulaMediaResultViewModel>(),
                MediaCount = response?.Data?.MediaCount ?? -1
            };
        }

        return mediaListViewModel;
    }
    
    public async Task<List<AlbumViewModel>> GetAlbums(GalleryViewFilter galleryTableViewFilter, bool forceRefresh = false)
    {
        var albumViewModels = new List<AlbumViewModel>();

        // With neither an institution profile filter nor a group id, no request is sent and an
        // empty list is returned.
        if (galleryTableViewFilter.FilterInstProfileIds.Any() || galleryTableViewFilter.GroupId.HasValue)
        {
            var response = await Service.GetAlbumsCached(galleryTableViewFilter, forceRefresh);

            await HandleResponseShowError(response);

            if (response.Data != null)
            {
                foreach (var album in response.Data)
                {
                    var albumViewModel = new AlbumViewModel(album);
                    albumViewModels.Add(albumViewModel);
                }
            }
        }

        return albumViewModels;
    }

    /// <summary>
    /// Returns the new album id, or 0 when the response carries none.
    /// </summary>
    public async Task<int> CreateAlbum(CreateAlbumParameters albumParameters)
    {
        var response = await Service.CreateAlbum(albumParameters);

        await HandleResponseShowError(response, new SuccessToastServiceHandler(
            "GALLERY_CREATE_ALBUM_SUCCESS_TOAST".Translate()));

        var albumId = 0;

        // The default for the id is 0, so a zero id counts as no album created and sends no
        // notification.
        if (response.Data != default)
        {
            albumId = response.Data;

            AlbumMessagingCenter.NotifyAlbumDidChange(this,
                new AlbumMessagingCenter.AlbumChangeArguments(albumId, DocumentChangeType.Create));
        }

        return albumId;
    }

    public async Task<bool> UpdateAlbum(CreateAlbumParameters albumParameters)
    {
        var response = await Service.UpdateAlbum(albumParameters);

        await HandleResponseShowError(response);
        
        // Data is the server's success flag, and a null response or null Data counts as false. The
        // notification carries AlbumId, or 0 when it has no value.
        if (response?.Data ?? false)
        {
            AlbumMessagingCenter.NotifyAlbumDidChange(this,
                new AlbumMessagingCenter.AlbumChangeArguments(albumParameters.AlbumId.GetValueOrDefault(), DocumentChangeType.Create));
        }

        return response.Success;
    }
    
    public async Task<bool> DeleteAlbum(DeleteAlbumParameters deleteAlbumParameters)
    {
        var response = await Service.DeleteAlbum(deleteAlbumParameters);
        
        await HandleResponseShowError(response, new SuccessToastServiceHandler(
            "SUCCESS_TOAST_ALBUM_DELETE".Translate()));

        if (response?.Data ?? false)
        {
            // Only the first of AlbumIds is placed in the change notification.
            AlbumMessagingCenter.NotifyAlbumDidChange(this,
                new AlbumMessagingCenter.AlbumChangeArguments(deleteAlbumParameters.AlbumIds.First(), DocumentChangeType.Delete));
        }

        return response.Success;
    }
    
    /// <summary>
    /// After a successful delete, removes the cached GET_MEDIA response for albumId and sends all
    /// deleted MediaIds to gallery listeners.
    /// </summary>
    public async Task<bool> DeleteMediaAndClearRelevantCache(DeleteMediaParameters deleteMediaParameters, long? albumId = null)
    {
        var response = await Service.DeleteMedia(deleteMediaParameters);
        await HandleResponseShowError(response, new SuccessToastServiceHandler(
            "SUCCESS_TOAST_MEDIA_DELETE".Translate()));

        if (response?.Data ?? false)
        {
            RequestCachingService.DeleteCachedResponse(Urls.GET_MEDIA, albumId);
            GalleryMessagingCenter.NotifyGalleryListChanged(this, new GalleryMessagingCenter.GalleryDeleteChangeArguments(deleteMediaParameters.MediaIds));
        }

        return response.Success;
    }
    
    public async Task<bool> ReportMedia(ReportApiParameter parameter)
    {
        var response = await Service.ReportMedia(parameter);
        await HandleResponseShowError(response, new SuccessToastServiceHandler(
            "REPORT_SUCCESS_TOAST".Translate()));

        // A reported item is announced through the same delete notification as a removal, carrying
        // only the reported Id.
        if (response.Success)
        {
            GalleryMessagingCenter.NotifyGalleryListChanged(this,
                new GalleryMessagingCenter.GalleryDeleteChangeArguments(new long[] { parameter.Id }));
        }

        return response.Success;
    }

    /// <summary>
    /// Uses the silent handler, so failures are not shown to the user. A 404 or 403 first gets the
    /// media-not-available text, and the method returns null when no data came back.
    /// </summary>
    public async Task<AulaMediaResultViewModel> GetMediaById(long id)
    {
        var response = await Service.GetMediaById(id);
        SetMediaNotAvailableErrorMessage(response);
        await HandleResponseIgnoreError(response);
        return response.Data == null ? null : new AulaMediaResultViewModel(response.Data);
    }
}
