using System;

namespace TellaRa.Enums.Document
{
    /// <summary>
    /// Reads the document type name the server sends with a linked document.
    /// </summary>
    public static class DocumentTypeEnumHelpers
    {
        /// <summary>
        /// The name is matched case-insensitively ("internal" gives Internal); null, numbers and
        /// unknown names give Unknown.
        /// </summary>
        public static DocumentTypeEnum ToDocumentTypeEnum(this string documentType)
        {
            return Enum.TryParse(documentType, true, out DocumentTypeEnum result)
                   && Enum.IsDefined(typeof(DocumentTypeEnum), result)
                   && !int.TryParse(documentType, out _)
                ? result
                : DocumentTypeEnum.Unknown;
        }
    }
}
