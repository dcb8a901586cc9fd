/*
 * Wraps messages-module search results, and TotalHits is taken from the response rather than
 * counted from Results.
 */
using System.Runtime.CompilerServices;
using TellaRa.Models.MessageThreads;
using TellaRa.Enums.Gallery;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Messages;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.Models.Search.SearchResultItems.Messages;

namespace TellaRa.Models.Search.SearchResultItems.Messages;
public class SearchResultMessagesResponse {
			public int TotalHits { get; set; }
			public System.Collections.Generic.List<SearchResultMessageMessageModuleItem> Results {get;set;}
		}
