using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.ViewModels;

namespace TellaRa.Services.Singleton
{
    /// <summary>
    /// Which picked files the gallery takes: images, videos and sound by their extension (the same
    /// extensions the cloud storage import sorts into those kinds).
    /// </summary>
    public class FileManager
    {
        private static FileManager _instance;

        public static FileManager Instance => _instance ??= new FileManager();

        private static readonly HashSet<string> ImageExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "bmp", "jpeg", "jpg", "gif", "png"
        };

        private static readonly HashSet<string> VideoExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "3g2", "3gp", "avi", "flv", "h264", "m4v", "mkv", "mov", "mp4", "mpg", "mpeg", "rm", "swf"
        };

        private static readonly HashSet<string> SoundExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "aac", "aif", "cda", "flac", "m4a", "mid", "midi", "mp3", "mpa", "ogg", "wav", "wma", "wpl"
        };

        /// <summary>
        /// The extension with or without its leading dot.
        /// </summary>
        public MediaTypeEnum GetMediaType(string extension)
        {
            var ext = extension?.TrimStart('.') ?? string.Empty;
            if (ImageExtensions.Contains(ext))
            {
                return MediaTypeEnum.Image;
            }

            if (VideoExtensions.Contains(ext))
            {
                return MediaTypeEnum.Video;
            }

            return SoundExtensions.Contains(ext) ? MediaTypeEnum.Sound : MediaTypeEnum.Unknown;
        }

        public bool CheckIfFileIsImage(string extension) => GetMediaType(extension) == MediaTypeEnum.Image;

        public bool CheckIfFileIsMediaFormats(string extension) => GetMediaType(extension) != MediaTypeEnum.Unknown;

        /// <summary>
        /// Only images turn; a GIF would lose its animation, so it does not.
        /// </summary>
        public bool CanRotate(IMediaFileViewModel file)
        {
            var ext = file?.Extension?.TrimStart('.');
            return file != null && CheckIfFileIsImage(ext) && !string.Equals(ext, "gif", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Takes the files the gallery cannot take out of the list and returns a warning naming
        /// them; null when every file was fine.
        /// </summary>
        public ConfirmBoxTexts RemoveUnsupportedFilesAndGetWarning<T>(List<T> files) where T : IMetaDataFileViewModel
        {
            var unsupported = files.Where(file => !CheckIfFileIsMediaFormats(file.Extension)).ToList();
            if (!unsupported.Any())
            {
                return null;
            }

            files.RemoveAll(file => unsupported.Contains(file));
            return new ConfirmBoxTexts
            {
                Title = ConfirmBoxTexts.GenericWarningTitle,
                Description = string.Join("\n", unsupported.Select(file => file.Name)),
                OKBtnTxt = ConfirmBoxTexts.GenericOkBtnTitle,
                ShowConfirmBox = true
            };
        }
    }
}
