/*
 * Carries the text and institution codes for a search for documents to associate. ToApiObject
 * sends them with a fixed limit of 100.
 */
namespace TellaRa.Models.Search.RequestModels
{
    public class SearchForAssociateSecureDocumentsParameter
    {
        public string[] InstitutionCodes { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// The default delegate is built with true and three nulls and is not part of the body that
        /// ToApiObject builds.
        /// </summary>
        public SearchRecipientsFilterDelegate FilterDelegate { get; set; } = new SearchRecipientsFilterDelegate(true, null, null, null);

        public SearchForAssociateSecureDocumentsParameter(string text, string[] institutionCodes)
        {
            Text = text;
            InstitutionCodes = institutionCodes;
        }

        public object ToApiObject()
        {
            return new
            {
                limit = 100,
                text = Text,
                institutionCodes = InstitutionCodes
            };
        }
    }
}
