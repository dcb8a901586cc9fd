using System;
using System.Linq;
using TellaRa.ViewModels.Gallery;

namespace TellaRa.Utils.Gallery
{
    public static class GalleryFilterUtils
    {
        /// <summary>
        /// Fjerner alle medier i MediaList, som ikke kan vises af brugeren (IsViewableByCurrentUser == false)
        /// og opdaterer MediaCount så alle unviewable medias trækkes fra.
        /// </summary>
        public static void FilterUnviewableMediasAndUpdateMediaCount(MediaListViewModel mediaListViewModel)
        {
            // Null view model, null list and empty list all return without touching MediaCount, so
            // the count is left as the server sent it.
            if (mediaListViewModel?.MediaList == null || mediaListViewModel.MediaList.Count == 0)
            {
                return;
            }

            // MediaCount is a logical total that can exceed the loaded list, so only removed items
            // are subtracted; e.g. count 40 with 3 removed becomes 37.
            int removedCount = mediaListViewModel.MediaList.RemoveAll(m => !m.IsViewableByCurrentUser);
            // Opdater det logiske totale antal medier, så ikke-viewable medier trækkes fra
            mediaListViewModel.MediaCount = Math.Max(0, mediaListViewModel.MediaCount - removedCount);

            LogUtils.Debug($"[{nameof(GalleryFilterUtils)}] Filtered {removedCount} unviewable medias; remaining {mediaListViewModel.MediaList.Count}");
        }
    }
}
