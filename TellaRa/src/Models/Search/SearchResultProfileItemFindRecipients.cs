/*
 * Profile result from recipient search, adding related profiles and group homes.
 */
using System.Collections.Generic;

namespace TellaRa.Models.Search;

public class SearchResultProfileItemFindRecipients : SearchResultProfileItemBase
{
    public List<RelatedProfile> RelatedProfiles { get; set; }
    public List<SearchGroupHome> GroupHomes { get; set; }
}
