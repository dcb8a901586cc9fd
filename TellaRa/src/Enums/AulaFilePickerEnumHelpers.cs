/*
 * Maps each file-picker option to a display label by translating a resource key. FilesForMedia and
 * Files share the FILES_BROWSING key, so both show the same label.
 */
using System.Collections.Generic;
using I18NPortable;

namespace TellaRa.Enums
{
    public static class AulaFilePickerEnumHelpers
    {
        #region public fields

        /// <summary>
        /// The labels are translated once, when the class is first used, so a language switch after
        /// that point is not seen here. The field is public and writable, so other code can change
        /// the entries.
        /// </summary>
        public static Dictionary<AulaFilePickerEnum, string> MediaTypeDictionary = new Dictionary<AulaFilePickerEnum, string>()
        {
            {AulaFilePickerEnum.FilesForMedia, "FILES_BROWSING".Translate()},
            {AulaFilePickerEnum.Files, "FILES_BROWSING".Translate()},
            {AulaFilePickerEnum.MediaLibrary, "MEDIA_PICKER".Translate()},
            {AulaFilePickerEnum.OneDrive, "LINK_TO_ONE_DRIVE".Translate()},
            {AulaFilePickerEnum.PhotoCamera, "PHOTO_CAPTURE".Translate()},
            {AulaFilePickerEnum.VideoCamera, "VIDEO_CAPTURE".Translate()},
            {AulaFilePickerEnum.AulaGallery, "GALLERY_TITLE".Translate()},
            {AulaFilePickerEnum.DownloadMediaOneDrive, "ONE_DRIVE".Translate()},
            {AulaFilePickerEnum.DownloadMediaGoogleDrive, "GOOGLE_DRIVE".Translate()},
            {AulaFilePickerEnum.AttachFileOneDrive, "ATTACH_FROM_ONE_DRIVE".Translate()},
        };

        #endregion
    }
}
