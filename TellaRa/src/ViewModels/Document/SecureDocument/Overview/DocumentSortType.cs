/*
 * A sort option that keeps its enum value and shows that value's friendly string as its text.
 */
using TellaRa.Enums.Document;

namespace TellaRa.ViewModels.Document.SecureDocument.Overview
{
    public class DocumentSortType : SortControl
    {
        public DocumentSortType(SecureDocumentSortEnum sortType)
        {
            Value = sortType;
            Text = sortType.ToFriendlyString();
        }

        public SecureDocumentSortEnum Value { get; set; }

        /// <summary>
        /// Compares only Value, so two instances of the same sort type are equal; a null argument
        /// throws.
        /// </summary>
        public bool Equals(DocumentSortType other)
        {
            return Value == other.Value;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
