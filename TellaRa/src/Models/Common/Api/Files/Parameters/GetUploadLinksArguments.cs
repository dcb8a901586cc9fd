/*
 * Holds an institution code and the names to request upload links for, and turns them into an
 * anonymous object for the API.
 */
using Newtonsoft.Json;

namespace TellaRa.Models.Common.Api.Files.Parameters
{
    public class GetUploadLinksArguments
    {
        [JsonProperty("upload_names")]
        public readonly string[] UploadNames;
        public readonly string InstitutionCode;

        /// <summary>
        /// Called with no names, params makes UploadNames an empty array, not null.
        /// </summary>
        public GetUploadLinksArguments(string institutionCode, params string[] uploadNames)
        {
            InstitutionCode = institutionCode;
            UploadNames = uploadNames;
        }

        public object ToApiObject()
        {
            return new
            {
                upload_names = UploadNames,
                institutionCode = InstitutionCode
            };
        }
    }
}
