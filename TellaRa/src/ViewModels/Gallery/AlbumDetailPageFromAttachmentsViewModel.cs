/*
 * A gallery album view model over a fixed list of attachments that are handed in up front instead
 * of fetched page by page. The constructor stores the list and the permission flags. The paging
 * and refresh overrides do no loading, so the album only ever shows what it was given. The
 * whole-album download link is built from that same list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using I18NPortable;
using Microsoft.Maui.ApplicationModel;

using TellaRa.Utils;
using TellaRa.ViewModels.Files.AulaFileResult;

namespace TellaRa.ViewModels.Gallery
{
    public class AlbumDetailPageFromAttachmentsViewModel : AlbumDetailPageViewModel
    {
        public readonly bool ShouldOnlyAllowToDownloadMedias;

        /// <summary>
        /// Outside unit tests, Attachments is assigned through a main-thread dispatch, so callers
        /// should not count on it being set as soon as the constructor returns.
        /// </summary>
        public AlbumDetailPageFromAttachmentsViewModel(ObservableCollection<AulaMediaResultViewModel> attachments, bool overrideDeletePermission, bool shouldOnlyAllowToDownloadMedias = false, bool isUnitTest = false)
        {
            if (isUnitTest)
            {
                this.Attachments = new RangeObservableCollection<AulaMediaResultViewModel>(attachments);
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    this.Attachments = new MainThreadRangeObservableCollection<AulaMediaResultViewModel>(attachments);
                });
            }

            // Both flags are assigned here because their properties have no setters and cannot
            // change after construction.
            this.OverrideDeletePermission = overrideDeletePermission;
            this.ShouldOnlyAllowToDownloadMedias = shouldOnlyAllowToDownloadMedias;
        }

        /// <summary>
        /// This has no setter and is never assigned, so it is always false.
        /// </summary>
        public override bool IsSelectionMode { get; }
        public override string PageTitle { get { return "ALL_PHOTO_TITLE".Translate().ToUpper(); } }
        public override bool OverrideDeletePermission { get; }

        public override async Task ClearSelectedAndRefreshData(bool forceRefresh = false)
        {
            // Turns paging off and triggers no reload, so the attachments from the constructor
            // stay as they are.
            this.ShouldLoadMore = false;
        }

        public override async Task<List<int>> LoadMore()
        {
            // Returns null rather than an empty list, because there is nothing further to page in.
            return null;
        }

        public override async Task<DownloadLinkForMedias> GetDownloadLinksForEntireAlbum()
        {
            // The link covers every attachment held and uses the label "Unidentified".
            return GenerateDownloadLink("Unidentified", this.Attachments);
        }
    }
}
