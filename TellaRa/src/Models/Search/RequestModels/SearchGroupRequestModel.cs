/*
 * Holds a group search text with paging, an institution filter and an optional source module,
 * which it exposes as a lowercase name for serialization.
 */
using System;
using Newtonsoft.Json;

namespace TellaRa.Models.Search.RequestModels
{
    public class SearchGroupRequestModel
    {
        /// <summary>
        /// By default this asks for the first 100 results and sets no institution codes and no
        /// module.
        /// </summary>
        public SearchGroupRequestModel(string text, int limit = 100, int offset = 0, string[] institutionCodes = null, SearchRecipientParameters.SearchRecipientModuleEnum? fromModule = null)
        {
            Text = text;
            InstitutionCodes = institutionCodes;
            Limit = limit;
            Offset = offset;
            FromModuleValue = fromModule;
        }

        public string Text { get; set; }

        public string[] InstitutionCodes { get; set; }

        public int Limit { get; set; }

        public int Offset { get; set; }
        public SearchRecipientParameters.SearchRecipientModuleEnum? FromModuleValue { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FromModule
        {
            get
            {
                // No module gives an empty string rather than null, so the ignore-null setting
                // never drops this key.
                if (!FromModuleValue.HasValue)
                {
                    return string.Empty;
                }
                // Uses the enum member's name in lowercase, so Secure_Document becomes
                // secure_document.
                return Enum.GetName(FromModuleValue.Value.GetType(), FromModuleValue.Value).ToLower();
            }
        }
    }
}
