using System.Threading.Tasks;
using TellaRa.Plugins.ImageCachingManager;
using TellaRa.Interfaces;
using TellaRa.SQLiteData.Managers;

namespace TellaRa.Droid.Plugins.ImageCachingManager
{
    /// <summary>
    /// A cached image for Android: the image handed to the views is the downloaded file's path,
    /// which Glide loads.
    /// </summary>
    public class AndroidImageCachingObj : ImageCachingObject<string>
    {
        public AndroidImageCachingObj(SQLiteImageCachingManager sqliteImageCachingManager, IFileServiceManager fileServiceManager)
            : base(sqliteImageCachingManager, fileServiceManager)
        {
        }

        protected override Task<string> LoadImage(string localPath) =>
            Task.FromResult(System.IO.File.Exists(localPath) ? localPath : null);
    }
}
