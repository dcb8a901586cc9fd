/*
 * Builds the argument set for an SSO widget link from the current profile, the given token, the
 * CSRF token and the current week. When a group is chosen, only Group and the fixed defaults are
 * filled. Otherwise the session id, the lower-cased role, the comma-joined child and institution
 * filters, the week and the CSRF token are set.
 */
using TellaRa.Services.Singleton;

using System.Globalization;
using System.Linq;

using Newtonsoft.Json;

namespace TellaRa.Models.Widgets;

public class SsoWidgetDirectLinkArguments
{
	
	public SsoWidgetDirectLinkArguments(string token)
	{
		if (GroupManager.Instance.ChoosingGroup is null)
		{
			SessionUuid = ProfileManager.Instance.UserId;
			AulaToken = token;
			UserProfile = ProfileManager.Instance.PortalRole.ToString().ToLower();
			ChildFilter = ArrayToString((from child in ProfileManager.Instance.SelectedChildren
										 where !string.IsNullOrEmpty(child.UserId)
										 select child.UserId).ToArray());
			InstitutionFilter = ArrayToString((from inst in ProfileManager.Instance.SelectedInstitutions select inst.InstitutionCode).ToArray());
			// Calendar year plus ISO week number with no zero padding, so week 5 gives "YYYY-W5".
			CurrentWeekNumber = DateTime.Now.Year + "-W" + ISOWeek.GetWeekOfYear(DateTime.Now);
			CsrfpToken = HttpClientManager.Instance.CurrentCsrfpToken;
		}
		
		// Joins with commas and no spaces. An empty array gives an empty string, which is still
		// serialized because it is not null.
		string ArrayToString(string[] array)
		{
			return string.Join(",", array.Select(x => x.ToString()).ToArray());
		}
	}

	public string? SessionUuid { get; set; }
	public string? AulaToken { get; set; }
	public string? UserProfile { get; set; }
	public bool IsMobileApp { get; set; } = true;
	public string? AssuranceLevel { get; set; } = "3";
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string? ChildFilter { get; set; }
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string? InstitutionFilter { get; set; }
	public string? CurrentWeekNumber { get; set; }
	public string? CsrfpToken { get; set; }
	
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public long? Group { get; set; } = GroupManager.Instance.ChoosingGroup?.Id;
}
