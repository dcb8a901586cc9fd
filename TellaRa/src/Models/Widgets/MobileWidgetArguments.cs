/*
 * Arguments for a mobile widget, serialized with null fields left out. When a group is being
 * chosen, only Group is set. Otherwise the filters hold the selected institutions' codes and the
 * selected children's non-empty user ids, and Group stays null and is omitted.
 */
using TellaRa.Services.Singleton;

using System.Linq;

using Newtonsoft.Json;

namespace TellaRa.Models.Widgets;

public class MobileWidgetArguments
{
	public MobileWidgetArguments()
	{
		if (GroupManager.Instance.ChoosingGroup is null)
		{
			InstitutionFilter = (from inst in ProfileManager.Instance.SelectedInstitutions select inst.InstitutionCode).ToArray();
			ChildFilter = (from child in ProfileManager.Instance.SelectedChildren
						   where !string.IsNullOrEmpty(child.UserId)
						   select child.UserId).ToArray();
		}
	}

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public long? Group { get; set; } = GroupManager.Instance.ChoosingGroup?.Id;

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string[]? InstitutionFilter { get; set; }

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string[]? ChildFilter { get; set; }	
}
