/*
 * Carries a file's name and URL, either set directly or copied from one of two file result types.
 */
using TellaRa.Interfaces;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.ViewModels.Files.AulaFileResult;
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class DownloadFileFromAulaArguments : IHasUrl
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public DownloadFileFromAulaArguments()
        {
        }

        public DownloadFileFromAulaArguments(string name, string url)
        {
            Name = name;
            Url = url;
        }

        public DownloadFileFromAulaArguments(AulaFileResultViewModel fileContent)
        {
            // A null source is tolerated: the instance is still created, with Name and Url left
            // null.
            if (fileContent != null)
            {
                Name = fileContent.Name;
                Url = fileContent.Url;
            }
        }

        public DownloadFileFromAulaArguments(AulaFileContent fileContent)
        {
            // Handles a null source the same way as the view-model overload.
            if (fileContent != null)
            {
                Name = fileContent.Name;
                Url = fileContent.Url;
            }
        }
    }
}
