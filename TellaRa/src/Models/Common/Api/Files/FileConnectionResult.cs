/*
 * Holds a file's name, MIME type, local path and byte length.
 */
using System.IO;

namespace TellaRa.Models.Common.Api.Files
{
    public class FileConnectionResult
    {
        public string FileName { get; set; }
        public string Mime { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// "Photo.JPG" yields ".jpg", with the dot kept; a name without an extension yields "".
        /// </summary>
        public string Extension => Path.GetExtension(FileName).ToLower();
        public long Length { get; set; }
    }
}
