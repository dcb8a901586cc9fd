/*
 * Describes a message search result for the messages module, adding the matched message, its
 * creator and its recipients to the shared thread fields.
 */
using System.Runtime.CompilerServices;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Messages;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.Search.SearchResultItems.Messages;

namespace TellaRa.Models.Search.SearchResultItems.Messages;
public class SearchResultMessageMessageModuleItem : BaseSearchResultMessageItem {
	public virtual SearchResultMessage SearchMessage { get; set; }
	public MessageParticipantDto[] Recipients { get; set; }
	public MessageParticipantDto Creator { get; set; }
	/// <summary>
	/// Nullable, so an absent count stays null rather than zero.
	/// </summary>
	public long? ExtraRecipientsCount { get; set; }
}
