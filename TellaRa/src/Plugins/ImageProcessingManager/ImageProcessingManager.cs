/*
 * Applies a requested rotation to an image by writing a rotated copy into a per-call temporary
 * folder and wrapping it in a new AppStorageMediaFileViewModel. On iOS, ImageSharp reads the
 * current EXIF orientation, which is combined with the requested rotation into one total angle.
 * The platform image service then performs that rotation. On other platforms, ImageSharp either
 * rewrites the EXIF orientation tag or, when the image has no EXIF profile, rotates the pixels.
 * The static helpers map EXIF orientation codes to quarter turns, and the temp root is wiped
 * whenever a manager is constructed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.Files;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Files.UploadFileViewModel;
using CommonServiceLocator;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Advanced;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.Processing;

namespace TellaRa.Plugins.ImageProcessingManager
{
    public class ImageProcessingManager
    {
        /// <summary>
        /// Root for all outputs; each rotation gets its own GUID subfolder beneath it.
        /// </summary>
        private string _imageProcessingTempFolder = FilePathUtils.TempPictureFolder + "/ProcessedImages/";

        public ImageProcessingManager()
        {
            // A new instance therefore deletes every file previously written under this root.
            CleanUpTemp();
        }

        public async Task<(bool isModified, AppStorageMediaFileViewModel? mediaFile)> RotateImage(
            IMediaFileViewModel mediaFileViewModel)
        {
            // Returns (false, null) when no rotation is requested or the file manager reports the
            // file can't be rotated; no temp folder is created then.
            if (!ShouldRotate(mediaFileViewModel))
                return (false, null);

            var tmpFilePath = PrepareTmpFilePath(mediaFileViewModel);

            if (ServiceLocator.Current.GetInstance<IDeviceInfo>().Platform == TellaRa.Enums.Platform.iOS)
            {
                // 1 is the EXIF code for normal orientation, kept when the tag is missing or the
                // image fails to load.
                ushort currentOrientation = 1; 
                try
                {
                    using (var media = mediaFileViewModel.GetStream(null))
                    using (var image = await Image.LoadAsync(media))
                    {

                        currentOrientation = image.Metadata?.ExifProfile?.GetValue(ExifTag.Orientation)?.Value ?? (ushort)1;
                    }
                }
                catch (Exception ex)
                {
                  
                }
                var finalOrientationInDegrees = CalculateFinalRotationInDegrees((Orientation)currentOrientation, mediaFileViewModel.ImageRotationModel.Rotation);
                // The path returned by the service, not necessarily the prepared one, is what gets
                // wrapped.
                tmpFilePath = await ServiceLocator.Current
                    .GetInstance<ICrossPlatformImageProcessingService>()
                    .Rotate(mediaFileViewModel, tmpFilePath, finalOrientationInDegrees);
                return (true, new AppStorageMediaFileViewModel(tmpFilePath, mediaFileViewModel));
            }
            
            // Synchronous ImageSharp path for the other platforms, writing straight to
            // tmpFilePath.
            RotateImage(mediaFileViewModel, tmpFilePath);
            return (true, new AppStorageMediaFileViewModel(tmpFilePath, mediaFileViewModel));
        }

        private bool ShouldRotate(IMediaFileViewModel mediaFileViewModel)
        {
            return mediaFileViewModel.ImageRotationModel.Rotation != RotatingEnum.DontRotate &&
                   FileManager.Instance.CanRotate(mediaFileViewModel);
        }

        private void RotateImage(IMediaFileViewModel mediaFileViewModel, string filePath)
        {
            using (var media = mediaFileViewModel.GetStream(null))
            using (var image =  Image.Load(media))
            {
                // With an EXIF profile only the orientation tag changes and the pixels stay as
                // they are; viewers that honour the tag display it rotated.
                if (image.Metadata.ExifProfile != null)
                {
                    RotateByOrientationExif(mediaFileViewModel.ImageRotationModel.Rotation, image);
                }
                else
                {
                    LogUtils.LogMessageForReport("Rotate by Binary", LogLevel.Debug, null, filePath);
                    RotateByBinary(mediaFileViewModel.ImageRotationModel.Rotation, image);
                }

                // The encoder is picked from the extension of filePath, which keeps the source's
                // Name, so the output keeps the source format.
                image.Save(filePath, image.DetectEncoder(filePath));
            }
        }
        
        private static void RotateByOrientationExif(RotatingEnum rotation, Image image)
        {
            // The caller has already checked that ExifProfile is non-null, so SetValue below
            // always has a profile; a missing tag counts as 1.
            var currentOrientation = image.Metadata?.ExifProfile?.GetValue(ExifTag.Orientation)?.Value ?? (ushort)1;
            var newOrientation = CalculateNewStep((Orientation)currentOrientation, rotation);
            image.Metadata.ExifProfile.SetValue(ExifTag.Orientation, (ushort)newOrientation);
        }
        
        private static void RotateByBinary(RotatingEnum rotation, Image image)
        {
            // The enum's numeric value is used as the angle in degrees; nearest-neighbour
            // resampling copies pixels without blending them.
            image.Mutate(x => { x.Rotate((float)rotation, KnownResamplers.NearestNeighbor); });
        }

        public static Orientation CalculateNewStep(Orientation currentOrientation, RotatingEnum rotating)
        {
            // Codes 1, 6, 3, 8 are the unmirrored EXIF orientations in clockwise quarter-turn
            // order and 2, 5, 4, 7 the mirrored ones, so the result stays mirrored or unmirrored
            // as the input was.
            int[] orderFirstRotation = { 1, 6, 3, 8 }; 
            int[] orderSecondRotation = { 2, 5, 4, 7 };
            int[] rotationOrder = orderFirstRotation.Contains((int)currentOrientation) ? orderFirstRotation : orderSecondRotation;
            
            int steps = (int)rotating / 90;
            int currentIndex = Array.IndexOf(rotationOrder, (int)currentOrientation);
            // Example: current 6 (index 1) with a rotation value of 180 gives steps 2 and new
            // index 3, so code 8; the modulo wraps index 3 plus one step back to 0.
            int newIndex = (currentIndex + steps) % 4;
            return (Orientation)rotationOrder[newIndex];
        }
        
        public static int CalculateFinalRotationInDegrees(Orientation currentOrientation, RotatingEnum rotation)
        {
            int[] firstSet = { 1, 6, 3, 8 }; 
            int[] secondSet = { 2, 5, 4, 7 };
            bool isInFirstSet = firstSet.Contains((int)currentOrientation);
            int[] set = isInFirstSet ? firstSet : secondSet;
            int index = Array.IndexOf(set, (int)currentOrientation);
            
            // The code's position in its set gives the degrees already applied. Example: code 6 is
            // index 1, so 90 degrees, and a rotation value of 90 yields (90 + 90) % 360 = 180.
            var correctionRotation = index * 90;
            return ((int)rotation + correctionRotation) % 360;
        }

        private string PrepareTmpFilePath(IMediaFileViewModel mediaFileViewModel)
        {
            var guid = Guid.NewGuid().ToString();
            // A fresh GUID folder per call lets files with the same Name be processed without
            // overwriting each other.
            var tempFolder = Path.Combine(_imageProcessingTempFolder, guid);
            var tmpFilePath = Path.Combine(tempFolder, mediaFileViewModel.Name);

            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            return tmpFilePath;
        }

        public void CleanUpTemp()
        {
            var dirInfo = new DirectoryInfo(_imageProcessingTempFolder);
            if (!dirInfo.Exists)
                return;

            try
            {
                // Recursive delete; any failure is logged rather than thrown, so construction does
                // not fail because of it.
                dirInfo.Delete(true);
            }
            catch (Exception e)
            {
                LogUtils.LogExceptionForReport(
                    e,
                    "Something wrong when trying to cleanup temp images",
                    logLevel: LogLevel.Error);
            }
        }
    }
}
