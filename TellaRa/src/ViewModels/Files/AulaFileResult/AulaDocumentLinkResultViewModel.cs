/*
 * A remote attachment that points to a document. It copies the id, title, access flag, type and
 * deleted flag from the DTO's Document part on top of the fields copied by the base constructor.
 */
using TellaRa.Enums.Document;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Utils;
using I18NPortable;
using Newtonsoft.Json;

namespace TellaRa.ViewModels.Files.AulaFileResult
{
    public class AulaDocumentLinkResultViewModel : AulaFileResultViewModel
    {
        public static string CANNOT_ACCESS_TEXT => "DOCUMENTS_ATTACHMENT_CANNOT_ACCESS".Translate();

        /// <summary>
        /// Requires dto.Document to be non-null. AulaFileResultViewModel.Create chooses this type
        /// only in that case.
        /// </summary>
        public AulaDocumentLinkResultViewModel(AulaFileResultDto dto) : base(dto)
        {
            DocumentId = dto.Document.Id;
            Title = dto.Document.Title;
            CanAccess = dto.Document.CanAccess;
            DocumentType = dto.Document.DocumentType.ToDocumentTypeEnum();
            // The base constructor runs first and sets IsDeleted to false. This line then replaces
            // that value with the document's own flag.
            IsDeleted = dto.Document.IsDeleted;
        }

        public long DocumentId { get; set; }
        public string Title { get; set; }
        public bool CanAccess { get; set; }
        public DocumentTypeEnum DocumentType { get; set; }

        /// <summary>
        /// The property has no value, so it is null. GetAccessLabel then returns only the display
        /// name, with no type prefix.
        /// </summary>
        protected override string AccessFileType { get; }
    }
}
