/*
 * Holds one document-type count from search, and Type is worked out again from Name through
 * GlobalSearchUtils on every read.
 */
using TellaRa.Utils;
using TellaRa.Enums.Search;

namespace TellaRa.Models.Search;

public class SearchResultCountItem {
			public string Name { get; set; }
			public int Count { get; set; }

			public SearchResultItemType Type => GlobalSearchUtils.GenerateSearchResultItemTypeFromString(Name);
		}
