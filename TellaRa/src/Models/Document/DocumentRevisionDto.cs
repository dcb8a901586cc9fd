/*
 * Models a document's revision history: each DocumentRevisionDto records one change by its
 * ChangeType, author and time, and the profiles it shared with or unshared from;
 * DocumentRevisionPageDto groups them into pages.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums.Document;
using TellaRa.Models.ProfileModels.StubbedUsers;

namespace TellaRa.Models.Document
{
    public class DocumentRevisionDto
    {
        public long Id { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// Nullable, unlike a document's CreatedAt, so a revision may come without a time.
        /// </summary>
        public DateTime? CreatedAt { get; set; }

        public RevisionChangeTypeEnum ChangeType { get; set; }

        public bool IsAvailable { get; set; }

        public List<SimpleInstitutionProfile> SharedWith { get; set; } = new List<SimpleInstitutionProfile>();

        public List<SimpleInstitutionProfile> UnsharedWith { get; set; } = new List<SimpleInstitutionProfile>();

        public string RecipientName { get; set; }
    }

    /// <summary>
    /// One page of a document's revisions and the count of all of them.
    /// </summary>
    public class DocumentRevisionPageDto
    {
        public int TotalCount { get; set; }

        public List<DocumentRevisionDto> DocumentRevisionDtos { get; set; } = new List<DocumentRevisionDto>();
    }
}
