/*
 * Calls the album endpoints. Reads go either straight through Get or through
 * GetAndCacheRequestAndQuery with GalleryCachingTime, and writes go through Post or SimplePost.
 * The cached and uncached media reads share one URL and one filter type, so a caller chooses
 * between a fresh answer and a kept one by which method it calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Gallery;
using TellaRa.Models.Gallery.GalleryParameters;
using TellaRa.Models.Posts.Api;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    /// <summary>
    /// Albums and their media. Album lists and album pages are kept for 15 minutes, per query.
    /// </summary>
    public class GalleryService : RequestCachingService
    {
        /// <summary>
        /// Passed to each cached read, so changing it changes how long both album lists and album
        /// pages are kept.
        /// </summary>
        private static readonly TimeSpan GalleryCachingTime = TimeSpan.FromMinutes(15);

        public async Task<AulaServiceResponse<MediasInAlbumDto>> GetMediasInAlbum(GetMediaInAlbumFilter filter)
        {
            // Does not go through the caching call that the method below uses.
            return await Get<MediasInAlbumDto>(Urls.GET_MEDIA, filter);
        }

        public async Task<AulaServiceResponse<MediasInAlbumDto>> GetMediasInAlbumCached(GetMediaInAlbumFilter filter, bool forceRefresh = false)
        {
            // forceRefresh is passed through, so a caller can skip a kept answer for the same
            // filter.
            return await GetAndCacheRequestAndQuery<MediasInAlbumDto>(Urls.GET_MEDIA, GalleryCachingTime, filter, forceRefresh: forceRefresh);
        }

        public async Task<AulaServiceResponse<List<AlbumDto>>> GetAlbumsCached(GalleryViewFilter filter, bool forceRefresh = false)
        {
            return await GetAndCacheRequestAndQuery<List<AlbumDto>>(Urls.GET_ALBUM, GalleryCachingTime, filter, forceRefresh: forceRefresh);
        }

        /// <summary>
        /// The server answers with the new album's id.
        /// </summary>
        public async Task<AulaServiceResponse<int>> CreateAlbum(CreateAlbumParameters parameters)
        {
            return await Post<int>(Urls.CREATE_ALBUM, parameters);
        }

        /// <summary>
        /// Takes the same parameter type as CreateAlbum but reads no id back, only the success that
        /// SimplePost reports.
        /// </summary>
        public async Task<AulaServiceResponse<bool>> UpdateAlbum(CreateAlbumParameters parameters)
        {
            return await SimplePost(Urls.UPDATE_ALBUM, parameters);
        }

        public async Task<AulaServiceResponse<bool>> DeleteAlbum(DeleteAlbumParameters parameters)
        {
            // None of the writes in this class touch the cached reads above.
            return await SimplePost(Urls.DELETE_ALBUM, parameters);
        }

        public async Task<AulaServiceResponse<bool>> DeleteMedia(DeleteMediaParameters parameters)
        {
            return await SimplePost(Urls.DELETE_MEDIA, parameters);
        }

        public async Task<AulaServiceResponse<bool>> ReportMedia(ReportApiParameter parameter)
        {
            return await SimplePost(Urls.REPORT_MEDIA, parameter);
        }

        public async Task<AulaServiceResponse<AulaGalleryMediaFileResultDto>> GetMediaById(long id)
        {
            return await Get<AulaGalleryMediaFileResultDto>(Urls.GET_MEDIA_BY_ID, new { id });
        }
    }
}
