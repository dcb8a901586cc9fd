/*
 * Asynchronously rotates a media item by the given degrees using a save path, and returns a
 * string.
 */
using System.Threading.Tasks;
using TellaRa.ViewModels;

namespace TellaRa.Services.CrossPlatform;

public interface ICrossPlatformImageProcessingService
{
    Task<string> Rotate(IMediaFileViewModel media, string savePath, int wantedRotationInDegreess);
}
