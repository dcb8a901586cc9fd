/*
 * Pairs the related child profiles with the group search items returned by a child-relations
 * lookup.
 */
using System.Collections.Generic;
using TellaRa.Models.ProfileModels;

namespace TellaRa.Models.Search;

public class ChildRelationsResponse
{
    public List<ChildRelationsProfile> ChildRelationsProfileList { get; set; }

    public List<SearchResultGroupItem> SearchRecipientGroupList { get; set; }
}
