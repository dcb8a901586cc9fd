/*
 * Turns flag-enum search filters into lists of member names for a recipient search. Each method
 * walks every defined member, skips All, and collects the names of the members whose flags are
 * set. A result with no names is returned as null rather than as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TellaRa.Models.Search.RequestModels.SearchRecipientParameters;

namespace TellaRa.DomainService.Search
{
    public class SearchRecipientDomainService
    {
        public static List<string> ConvertSearchRecipientPortalRoleEnumToListString(
            SearchRecipientPortalRoleEnum? portalRole)
        {
            var strings = new List<string>();
            if (!portalRole.HasValue)
            {
                // A missing role filter gives null, the same as a filter that matches no members.
                return null;
            }

            foreach (SearchRecipientPortalRoleEnum enumValue in Enum.GetValues(typeof(SearchRecipientPortalRoleEnum)))
            {
                if (enumValue == SearchRecipientPortalRoleEnum.All)
                {
                    continue;
                }

                // HasFlag also matches a zero-valued member, or any composite member whose bits
                // are all set, so such names would be added too.
                if (portalRole.Value.HasFlag(enumValue))
                {
                    // Role names are lowercased, while doc type names below keep their declared
                    // casing.
                    strings.Add(Enum.GetName(enumValue.GetType(), enumValue).ToLower());
                }
            }

            return strings.Any() ? strings : null;
        }
        
        public static List<string> ConvertSearchRecipientDocTypeEnumToListString(
            SearchRecipientDocTypeEnum docType)
        {
            var strings = new List<string>();
            foreach (SearchRecipientDocTypeEnum enumValue in Enum.GetValues(typeof(SearchRecipientDocTypeEnum)))
            {
                if (enumValue == SearchRecipientDocTypeEnum.All)
                {
                    continue;
                }

                if (docType.HasFlag(enumValue))
                {
                    strings.Add(Enum.GetName(enumValue.GetType(), enumValue));
                }
            }

            return strings.Any() ? strings : null;
        }
    }
}
