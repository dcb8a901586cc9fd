/*
 * Holds the thread part of a message search result: id, subject, sensitivity, forwarding flag and
 * thread type. Its Id feeds ThreadIdForDraft on BaseSearchResultMessageItem.
 */
using System.Runtime.CompilerServices;
using TellaRa.Enums.Calendar;
using TellaRa.Enums;
using TellaRa.Models.Calendar;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.MessageThreads.Argument;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Models.Search;
using TellaRa.Mapper;
using Newtonsoft.Json;

namespace TellaRa.Models.Search.SearchResultItems.Messages;
public class SearchResultMessageThreadItem {
			public long Id { get; set; }
			public string Subject { get; set; }
			public SensitivityLevel SensitivityLevel { get; set; }
			public bool IsForwarded { get; set; }
			public ThreadType ThreadType { get; set; }
		}
