/*
 * Carries the query for the secure document list: filter fields, an ordered list of SortingModel
 * entries and Index/Limit paging. GetShareableSecureDocumentsArguments keeps every filter and adds
 * the profiles the documents would be shared with.
 */
using System.Collections.Generic;
using TellaRa.Enums;
using TellaRa.Enums.Document;

namespace TellaRa.Models.Document.Arguments
{
    /// <summary>
    /// Filters, sorting and paging for the secure document list.
    /// </summary>
    public class GetSecureDocumentsArguments
    {
        public long[] FilterInstitutionProfileIds { get; set; }

        public long[] FilterRegardingGroupIds { get; set; }

        public List<long> FilterRegardingStudentIds { get; set; }

        public List<DocumentCategoryEnum> FilterDocumentCategories { get; set; }

        public bool FilterUnread { get; set; }

        public bool FilterLocked { get; set; }

        public bool FilterEditable { get; set; }

        /// <summary>
        /// Nullable, as is DocumentType, so these two can be left unset, unlike the bool filters,
        /// which always carry a value.
        /// </summary>
        public JournalingStatusEnum? FilterJournalingStatus { get; set; }

        public DocumentTypeEnum? DocumentType { get; set; }

        /// <summary>
        /// A list rather than one field, so several SortingModel entries can be given together.
        /// </summary>
        public List<SortingModel> Sortings { get; set; }

        public int Index { get; set; }

        public int Limit { get; set; }
    }

    /// <summary>
    /// The documents that may be shared with the given institution profiles.
    /// </summary>
    public class GetShareableSecureDocumentsArguments : GetSecureDocumentsArguments
    {
        public long[] ShareToInstitutionProfileIds { get; set; }
    }

    public class SortingModel
    {
        public SecureDocumentSortEnum Field { get; set; }

        public SortOrderEnum Order { get; set; }
    }
}
