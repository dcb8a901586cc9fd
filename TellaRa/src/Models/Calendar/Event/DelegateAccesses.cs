/*
 * Groups an owner profile id with its list of delegated profile entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace TellaRa.Models.Calendar.Event;

public class DelegateAccesses
{
    public long OwnerInstProfileId { get; set; }

    public List<DelegateAccessesItem> DelegatedInstProfiles { get; set; }
}
