using System;
using System.Collections.Generic;
using TellaRa.Enums.Document;
using Newtonsoft.Json;

namespace TellaRa.Models.Document
{
    /// <summary>
    /// A secure document as the overview lists it; the detail calls return its internal or
    /// external subclass with the same fields.
    /// </summary>
    public class SecureDocumentDto : ICanEditDocument
    {
        public long Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string InstitutionCode { get; set; }

        [JsonProperty("documentType")]
        public DocumentTypeEnum DocumentTypeEnum { get; set; }

        /// <summary>
        /// The category as the server sends it; CategoryEnum reads the same text.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Null when the server sends no category.
        /// </summary>
        [JsonIgnore]
        public DocumentCategoryEnum? CategoryEnum => string.IsNullOrEmpty(Category)
            ? null
            : JsonConvert.DeserializeObject<DocumentCategoryEnum>(JsonConvert.ToString(Category));

        public string TemplateTitle { get; set; }

        public string DocumentTemplateTitle { get; set; }

        public SimpleInstitutionProfileDto Creator { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }

        public string UpdatedBy { get; set; }

        public List<SimpleInstitutionProfileDto> AssociatedInstitutionProfiles { get; set; } = new List<SimpleInstitutionProfileDto>();

        public List<SimpleInstitutionProfileDto> SharedWithInstitutionProfiles { get; set; } = new List<SimpleInstitutionProfileDto>();

        public List<SecureDocumentShareWithGroupDto> SharedWithGroups { get; set; } = new List<SecureDocumentShareWithGroupDto>();

        public List<ImplicitSharingProfileDto> ImplicitSharings { get; set; } = new List<ImplicitSharingProfileDto>();

        public bool CanEdit { get; set; }

        public bool CanEditLockedStatus { get; set; }

        public bool IsLocked { get; set; }

        public bool IsSharedWithGuardian { get; set; }

        public bool IsShareable { get; set; }

        public List<long> ShareableGuardianIds { get; set; } = new List<long>();

        public bool HasMedia { get; set; }

        public JournalingStatusEnum? JournalingStatus { get; set; }

        public int? Version { get; set; }
    }

    /// <summary>
    /// Details of a document written in the app: its HTML content and its attachments.
    /// </summary>
    public class InternalSecureDocumentDetailsDto : SecureDocumentDto
    {
        public SecureDocumentContentDto Content { get; set; }

        public List<Common.Api.Files.Result.AulaFileResultDto> Attachments { get; set; } = new List<Common.Api.Files.Result.AulaFileResultDto>();
    }

    /// <summary>
    /// Details of an uploaded (external) document: a single attached file.
    /// </summary>
    public class ExternalSecureDocumentDetailsDto : SecureDocumentDto
    {
        public Common.Api.Files.Result.AulaFileResultDto Attachment { get; set; }
    }

    public class SecureDocumentContentDto
    {
        public string Html { get; set; }
    }
}
