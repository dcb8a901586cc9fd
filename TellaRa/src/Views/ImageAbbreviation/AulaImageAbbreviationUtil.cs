/*
 * Drives an image view that shows either a picture or initials. SetProfileImageOrInitials first
 * applies the model's background style and scanning status. It then acts on the model's Type: it
 * sets the image, or sets initials and awaits the profile image load, or sets initials alone.
 * Other types get only the style and the status. A wait-queue lock serializes calls on an
 * instance, any exception is logged and swallowed, and the lock is released in finally.
 */
using TellaRa.Enums;
using TellaRa.Utils;
using TellaRa.ViewModels;
using System;
using System.Threading.Tasks;

namespace TellaRa.Views.ImageAbbreviation
{
#nullable enable
    public class AulaImageAbbreviationUtil
    {
        private AulaImageAbbreviationViewInterface? _imageAbbreviationViewInterface;
        private readonly SingleThreadWaitQueueLock _singleThreadWaitQueue = new SingleThreadWaitQueueLock();

        public AulaImageAbbreviationUtil(AulaImageAbbreviationViewInterface? imageAbbreviationViewInterface)
        {
            _imageAbbreviationViewInterface = imageAbbreviationViewInterface;
        }

        public async Task SetProfileImageOrInitials(ImageViewModel model)
        {
            // A false result ends the call before the try block, so Release is not reached for a
            // call that took no lock.
            if (!await _singleThreadWaitQueue.CanContinueAndAwaitLock())
            {
                return;
            }

            // With a null view interface the first call throws, and that error is logged like any
            // other.
            try
            {
                //apply profile view border style
                _imageAbbreviationViewInterface.ApplyBackgroundStyle(model.BackgroundStyle);

                //bind data for scanning status
                _imageAbbreviationViewInterface.BindScanningStatusData(model);

                switch (model.Type)
                {
                    case ImageViewModel.ImageTypeEnum.Image:
                        _imageAbbreviationViewInterface.SetImage(model.ImageObj);
                        break;
                    case ImageViewModel.ImageTypeEnum.Profile:
                        // Initials are set before the awaited load, and the lock stays held until
                        // that load completes.
                        _imageAbbreviationViewInterface.SetInitials(model);

                        //handle loading of image by image view itself
                        await _imageAbbreviationViewInterface.LoadAndSetProfileImage(model);
                        break;
                    case ImageViewModel.ImageTypeEnum.Initial:
                        _imageAbbreviationViewInterface.SetInitials(model);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogUtils.LogExceptionForReport(ex, "exception thrown while setting image, initials or downloading/fetching cached image.");
            }
            finally
            {
                _singleThreadWaitQueue.Release();
            }
        }
    }
}
