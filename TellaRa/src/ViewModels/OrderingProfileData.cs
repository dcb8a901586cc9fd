/*
 * Delegate that maps recipient profile groups keyed by portal role to another sequence of such
 * groups, for ordering them.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRa.Enums;
using TellaRa.Models.Search;

namespace TellaRa.ViewModels;

public delegate IEnumerable<IGrouping<PortalRole, SearchResultProfileItemFindRecipients>> OrderingProfileData(IEnumerable<IGrouping<PortalRole, SearchResultProfileItemFindRecipients>> profilesData);
