/*
 * Profile result from global search, adding the profile's relations.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Search;

public class SearchResultProfileItemGlobalSearch : SearchResultProfileItemBase
{
    public List<RelatedProfile> Relations { get; set; }
}
