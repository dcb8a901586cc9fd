/*
 * Describes a secure file found by search, with its child and group associations. DocumentType is
 * worked out from the inherited DocType string.
 */
using System;
using System.Collections.Generic;
using TellaRa.Enums.Document;
using TellaRa.Enums.Search;

namespace TellaRa.Models.Search;

public class SearchResultSecureFile : SearchResultItem
{
    public long Id { get; set; }
    public string Category { get; set; }
    public List<SearchResultSecureFileChildAssociation> ChildAssociations { get; set; }
    public List<SearchResultSecureFileGroupAssociation> GroupAssociations { get; set; }
    public DateTime? Created { get; set; }
    public DateTime? Edited { get; set; }
    public string CreatorName { get; set; }
    public string Metada { get; set; }
    public string Title {get; set;}

    /// <summary>
    /// Links a secure file to a group by group id, name and institution code.
    /// </summary>
    public class SearchResultSecureFileGroupAssociation
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string InstituionCode { get; set; }
    }
    
    public DocumentTypeEnum DocumentType => GetDocumentType();

    private DocumentTypeEnum GetDocumentType()
    {
        // Internal and external secure file types map to their document types, and any other doc
        // type gives Unknown.
        return SearchResultType switch
        {
            SearchResultItemType.InternalSecureFile => DocumentTypeEnum.Internal,
            SearchResultItemType.ExternalSecureFile => DocumentTypeEnum.External,
            _ => DocumentTypeEnum.Unknown
        };
    }
}
