/*
 * Holds a single message inside a search result: its rich text body, sender, type, read state and
 * send time.
 */
using System;
using System.Runtime.CompilerServices;
using TellaRa.Enums.Calendar;
using TellaRa.Models.Calendar;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Models.Search.SearchResultItems;
using TellaRa.Models.MessageThreads;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Enums.Document;

namespace TellaRa.Models.Search.SearchResultItems.Messages;
public class SearchResultMessage {
			public string Id { get; set; }
			public RichTextWrapperDto Text { get; set; }
			/// <summary>
			/// Nullable, so a message without a send time keeps null.
			/// </summary>
			public DateTime? SendDateTime { get; set; }
			public string SenderEmail { get; set; }
			public string SenderDisplayName { get; set; }
			public string MessageType { get; set; }
			public bool Unread { get; set; }
		}
