/*
 * A wrapper around one secure-document search result that builds its display strings from
 * translated labels and the result's fields. Each Get* method rebuilds the matching plain property
 * with the search text marked in a "strong" tag by HtmlUtils.HighlightedString.
 */
using System;
using System.Linq;

using I18NPortable;

using TellaRa.Models.Search;
using TellaRa.Utils;

namespace TellaRa.ViewModels.GlobalSearch.Items
{
    public class SearchResultSecureDocumentViewModel
    {
        public SearchResultSecureFile SearchItem { get; private set; }

        public SearchResultSecureDocumentViewModel(SearchResultSecureFile searchItem)
        {
            this.SearchItem = searchItem;
        }

        public string Title { get { return this.SearchItem.Title; } }
        public string Category { get { return "DOCUMENTS_SHARED_OVERVIEW_TABLE_CATEGORY".Translate() + ": " + this.SearchItem.Category; } }
        public string UpdatedBy { get { return "SEARCH_CREATOR_BY_LABEL".Translate() + " " + this.SearchItem.CreatorName; } }
        /// <summary>
        /// Edited is passed straight to DateUtils here, while GetUpdatedAt returns an empty string
        /// when it has no value.
        /// </summary>
        public string UpdatedAt { get { return DateUtils.GetLongDate(this.SearchItem.Edited); } }
        public string UpdatedByUserAndTime { get { return this.UpdatedBy + " " + this.UpdatedAt; } }
        public string AssociationString
        {
            get
            {
                // If ChildAssociations is null the result is empty, whatever the groups hold. Null
                // GroupAssociations are treated as empty; for example, children "A" and "B" with
                // null groups give "A, B".
                var childNames = this.SearchItem.ChildAssociations?.Select(x => x.DisplayName);
                var groupNames = this.SearchItem.GroupAssociations?.Select(x => x.Name);
                return childNames != null ? String.Join(", ", childNames.Concat(groupNames ?? Enumerable.Empty<string>())) : String.Empty;
            }
        }

        public string GetTitle(string searchText) { return HtmlUtils.HighlightedString(this.SearchItem.Title, searchText, "strong"); }
        /// <summary>
        /// Only the category value is highlighted, not the translated label in front of it.
        /// </summary>
        public string GetCategory(string searchText) { return "DOCUMENTS_SHARED_OVERVIEW_TABLE_CATEGORY".Translate() + ": " + HtmlUtils.HighlightedString(this.SearchItem.Category, searchText, "strong"); }
        public string GetUpdatedBy(string searchText) { return "SEARCH_CREATOR_BY_LABEL".Translate() + " " + HtmlUtils.HighlightedString(this.SearchItem.CreatorName, searchText, "strong"); }
        public string GetUpdatedAt(string searchText) { return this.SearchItem.Edited.HasValue ? HtmlUtils.HighlightedString(DateUtils.GetLongDate(this.SearchItem.Edited.Value), searchText, "strong") : string.Empty; }
        /// <summary>
        /// When Edited is null, GetUpdatedAt is empty and the result ends with a trailing space.
        /// </summary>
        public string GetUpdatedByUserAndTime(string searchText) { return GetUpdatedBy(searchText) + " " + GetUpdatedAt(searchText); }
        public string GetAssociationString(string searchText)
        {
            // Unlike AssociationString, a null in either list gives an empty string here. The
            // joined names are highlighted as one string, so a match can span the ", " separator.
            if (this.SearchItem.ChildAssociations == null || this.SearchItem.GroupAssociations == null)
            {
                return string.Empty;
            }
            return HtmlUtils.HighlightedString(String.Join(", ", this.SearchItem.ChildAssociations.Select(x => x.DisplayName).Concat(this.SearchItem.GroupAssociations.Select(x => x.Name))), searchText, "strong");
        }
    }
}
