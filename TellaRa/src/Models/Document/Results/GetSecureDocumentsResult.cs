/*
 * The reply to the secure document list query: Documents holds the current page and Filters the
 * values to filter on. Every list starts empty, so a field absent from the reply stays an empty
 * list rather than null.
 */
using System.Collections.Generic;
using TellaRa.Enums.Document;

namespace TellaRa.Models.Document.Results
{
    /// <summary>
    /// One page of secure documents, their total count and the filter values found in all of
    /// them.
    /// </summary>
    public class GetSecureDocumentsResult
    {
        public int TotalCount { get; set; }

        public List<SecureDocumentDto> Documents { get; set; } = new List<SecureDocumentDto>();

        public GetSecureDocumentsFilters Filters { get; set; } = new GetSecureDocumentsFilters();

        public class GetSecureDocumentsFilters
        {
            /// <summary>
            /// Id and name pairs of the profiles the documents concern, for the regarding filter.
            /// </summary>
            public List<GetSecureDocumentsRegardingInstitutionProfile> RegardingInstitutionProfiles { get; set; } = new List<GetSecureDocumentsRegardingInstitutionProfile>();

            public List<DocumentCategoryEnum> DocumentCategoriesEnum { get; set; } = new List<DocumentCategoryEnum>();
        }

        public class GetSecureDocumentsRegardingInstitutionProfile
        {
            public long Id { get; set; }

            public string Name { get; set; }
        }
    }
}
